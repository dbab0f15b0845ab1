namespace Melmedex.Asm.Services.DataTransferObjects.Common
{
    /// <summary>
    /// A value with its unit name, as stored in a DTO.
    /// </summary>
    public class QuantityData
    {
        public double Value { get; set; }

        public string Unit { get; set; }
    }
}
