namespace Melmedex.Asm.Services.DataTransferObjects.Common
{
    /// <summary>
    /// A reference to an entity of a part.
    /// </summary>
    public class ReferenceData
    {
        public ulong ReferenceId { get; set; }

        public uint PartId { get; set; }

        /// <summary>
        /// Centroid of the referenced entity.
        /// </summary>
        public PointData Centroid { get; set; }

        public ReferenceEntityType EntityType { get; set; }
    }
}
