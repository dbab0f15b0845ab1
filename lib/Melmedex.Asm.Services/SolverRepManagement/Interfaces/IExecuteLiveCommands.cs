using Melmedex.Asm.Services.Core.Interfaces;
using Melmedex.Asm.Services.SolverRepManagement.Sections;

namespace Melmedex.Asm.Services.SolverRepManagement.Interfaces
{
    /// <summary>
    /// Creates one rep of a section directly in the solver.
    /// </summary>
    public interface IExecuteLiveCommands
    {
        void ExecuteLiveCommand(Section section, ISolverRep solverRep);
    }
}
