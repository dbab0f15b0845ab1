using Melmedex.Asm.Services.SolverRepManagement;
using Melmedex.Asm.Services.SolverRepManagement.Sections;

namespace Melmedex.Asm.Services.Kinematic.Sections
{
    /// <summary>
    /// This class reprsents the body section of the Kinematic Solver
    /// responsible for Id management.
    /// </summary>
    [SectionDescriptor(StepDependent = false, Name = "Body", Label = "Body",
      Description = "")]
    public class KinematicBodySection : Section
    {
        /// <summary>
        /// Holds the last id handed out; 0 means none has been issued yet.
        /// </summary>
        protected uint Id;

        /// <summary>
        /// Constructor.
        /// </summary>
        public KinematicBodySection(SolverRepManager solverRepMgr)
          : base(solverRepMgr)
        {
            // Starts the count at zero so the first NextId returns 1.
            Clean();
        }

        /// <summary>
        /// Resets the body section.
        /// </summary>
        public override void Clean()
        {
            Id = 0;
        }

        /// <summary>
        /// Returns the Id of next valid section.
        /// </summary>
        /// <returns>int. NextId</returns>
        public uint NextId { get { Id += 1; return Id; } }
    }
}
