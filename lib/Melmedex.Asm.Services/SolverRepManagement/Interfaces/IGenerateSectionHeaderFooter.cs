using System.IO;
using Melmedex.Asm.Services.SolverRepManagement.Sections;

namespace Melmedex.Asm.Services.SolverRepManagement.Interfaces
{
    /// <summary>
    /// Writes the header or footer of a section.
    /// </summary>
    public interface IGenerateSectionHeaderFooter
    {
        SolverRepManager SolverRepManager { get; set; }

        void Generate(Section section, TextWriter writer);
    }
}
