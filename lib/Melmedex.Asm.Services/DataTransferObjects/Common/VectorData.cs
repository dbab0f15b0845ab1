namespace Melmedex.Asm.Services.DataTransferObjects.Common
{
    /// <summary>
    /// A vector value with its magnitude.
    /// </summary>
    public class VectorData
    {
        public VectorDefineBy DefineBy { get; set; }

        public ExpressionData Magnitude { get; set; }
    }
}
