using System.Collections.Generic;

namespace Melmedex.Asm.Services.DataTransferObjects.Common
{
    /// <summary>
    /// A function made of expressions.
    /// </summary>
    public class FunctionData
    {
        public List<FunctionExpressionData> Expressions { get; set; } = new List<FunctionExpressionData>();
    }
}
