namespace Melmedex.Asm.Services.SolverRepManagement.Sections
{
    /// <summary>
    /// Section of the reference frames; hands out frame ids 1, 2, 3, … after each clean.
    /// </summary>
    public class ReferenceFrameSection : Section
    {
        /// <summary>
        /// The last id handed out; 0 when none.
        /// </summary>
        protected uint Id;

        public ReferenceFrameSection(SolverRepManager solverRepManager) : base(solverRepManager)
        {
        }

        /// <summary>
        /// The next frame id.
        /// </summary>
        public uint NextId { get { Id += 1; return Id; } }

        public override void Clean()
        {
            Id = 0;
        }
    }
}
