namespace Melmedex.Asm.Services.DataTransferObjects.BoundaryConditions
{
    /// <summary>
    /// How a displacement is given.
    /// </summary>
    public enum DisplacementType
    {
        Components,
        Vector
    }
}
