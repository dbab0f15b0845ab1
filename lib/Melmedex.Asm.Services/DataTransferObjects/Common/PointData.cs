namespace Melmedex.Asm.Services.DataTransferObjects.Common
{
    /// <summary>
    /// A point given by three coordinates.
    /// </summary>
    public class PointData
    {
        public QuantityData X { get; set; }

        public QuantityData Y { get; set; }

        public QuantityData Z { get; set; }
    }
}
