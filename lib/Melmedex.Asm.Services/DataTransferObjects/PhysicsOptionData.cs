using Melmedex.Asm.Services.DataTransferObjects.Common;

namespace Melmedex.Asm.Services.DataTransferObjects
{
    /// <summary>
    /// The physics option; its location references the parts that take part in the analysis.
    /// </summary>
    public class PhysicsOptionData
    {
        public LocationData Location { get; set; }
    }
}
