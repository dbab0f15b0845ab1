using Melmedex.Asm.Services.DataTransferObjects.Common;

namespace Melmedex.Asm.Services.DataTransferObjects.BoundaryConditions
{
    /// <summary>
    /// A fixed support holding the referenced parts to ground.
    /// </summary>
    public class SupportData
    {
        public uint Id { get; set; }

        public LocationData Location { get; set; }
    }
}
