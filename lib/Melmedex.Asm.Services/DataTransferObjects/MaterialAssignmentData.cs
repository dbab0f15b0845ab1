using Melmedex.Asm.Services.DataTransferObjects.Common;

namespace Melmedex.Asm.Services.DataTransferObjects
{
    /// <summary>
    /// A material density given to the referenced entities.
    /// </summary>
    public class MaterialAssignmentData
    {
        public LocationData Location { get; set; }

        /// <summary>
        /// Density in kg/m³.
        /// </summary>
        public double Density { get; set; }
    }
}
