using System.Collections.Generic;

namespace Melmedex.Asm.Services.DataTransferObjects.Common
{
    /// <summary>
    /// One expression of a function, over its domains.
    /// </summary>
    public class FunctionExpressionData
    {
        public List<DomainData> Domains { get; set; } = new List<DomainData>();
    }
}
