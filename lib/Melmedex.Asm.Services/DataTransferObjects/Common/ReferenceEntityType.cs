namespace Melmedex.Asm.Services.DataTransferObjects.Common
{
    /// <summary>
    /// What a reference points at; only topology (a part's body) can become a solver body.
    /// </summary>
    public enum ReferenceEntityType
    {
        Topology,
        Geometry
    }
}
