namespace Melmedex.Asm.Services.SolverRepManagement.Sections
{
    /// <summary>
    /// Marks a section whose commands are made in bulk, not live one rep at a time.
    /// </summary>
    public interface IGenerateBulkCommands
    {
    }
}
