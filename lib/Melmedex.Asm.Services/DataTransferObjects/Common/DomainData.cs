namespace Melmedex.Asm.Services.DataTransferObjects.Common
{
    /// <summary>
    /// The domain of an expression, named by its field variable (for example "Free").
    /// </summary>
    public class DomainData
    {
        public string FieldVariable { get; set; }
    }
}
