namespace Melmedex.Asm.Services.DataTransferObjects.Connections
{
    /// <summary>
    /// The kinds of contact; only bonded contacts hold parts together kinematically.
    /// </summary>
    public enum ContactType
    {
        Bonded,
        Frictionless
    }
}
