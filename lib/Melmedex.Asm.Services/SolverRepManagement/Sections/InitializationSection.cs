namespace Melmedex.Asm.Services.SolverRepManagement.Sections
{
    /// <summary>
    /// Section of the initialization (script preamble).
    /// </summary>
    public class InitializationSection : Section
    {
        public InitializationSection(SolverRepManager solverRepManager) : base(solverRepManager)
        {
        }
    }
}
