namespace Melmedex.Asm.Services.DataTransferObjects.Common
{
    /// <summary>
    /// How a vector is given.
    /// </summary>
    public enum VectorDefineBy
    {
        Component,
        Vector
    }
}
