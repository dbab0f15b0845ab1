namespace Melmedex.Asm.Services.DataTransferObjects.Common
{
    /// <summary>
    /// A value given either as a constant quantity or by a function.
    /// </summary>
    public class ExpressionData
    {
        public QuantityData Quantity { get; set; }

        /// <summary>
        /// The function, or null for a constant.
        /// </summary>
        public FunctionData Function { get; set; }
    }
}
