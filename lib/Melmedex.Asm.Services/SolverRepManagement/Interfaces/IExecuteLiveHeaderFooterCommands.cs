using Melmedex.Asm.Services.SolverRepManagement.Sections;

namespace Melmedex.Asm.Services.SolverRepManagement.Interfaces
{
    /// <summary>
    /// Runs a section's footer directly in the solver.
    /// </summary>
    public interface IExecuteLiveHeaderFooterCommands
    {
        void ExecuteLiveCommand(Section section);
    }
}
