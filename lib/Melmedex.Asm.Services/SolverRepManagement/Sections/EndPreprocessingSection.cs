namespace Melmedex.Asm.Services.SolverRepManagement.Sections
{
    /// <summary>
    /// Section of the end of preprocessing.
    /// </summary>
    public class EndPreprocessingSection : Section
    {
        public EndPreprocessingSection(SolverRepManager solverRepManager) : base(solverRepManager)
        {
        }
    }
}
