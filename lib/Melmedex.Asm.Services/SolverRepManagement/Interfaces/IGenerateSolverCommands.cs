using System.IO;
using Melmedex.Asm.Services.Core.Interfaces;
using Melmedex.Asm.Services.SolverRepManagement.Sections;

namespace Melmedex.Asm.Services.SolverRepManagement.Interfaces
{
    /// <summary>
    /// Writes the solver script commands of one rep of a section.
    /// </summary>
    public interface IGenerateSolverCommands
    {
        SolverRepManager CurrentSolverRepManager { get; set; }

        void Generate(Section section, ISolverRep solverRep, TextWriter writer);
    }
}
