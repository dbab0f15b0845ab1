namespace Melmedex.Asm.Services.SolverRepManagement.Sections
{
    /// <summary>
    /// Section of preprocessing, parent of the model sections.
    /// </summary>
    public class PreprocessingSection : Section
    {
        public PreprocessingSection(SolverRepManager solverRepManager) : base(solverRepManager)
        {
        }
    }
}
