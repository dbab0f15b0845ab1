namespace Melmedex.Asm.Services.SolverRepManagement.Sections
{
    /// <summary>
    /// Section of the start of preprocessing.
    /// </summary>
    public class StartSection : Section
    {
        public StartSection(SolverRepManager solverRepManager) : base(solverRepManager)
        {
        }
    }
}
