using Melmedex.Asm.Services.SolverRepManagement;
using Melmedex.Asm.Services.SolverRepManagement.Sections;

namespace Melmedex.Asm.Services.Kinematic.Sections
{
    /// <summary>
    /// This class reprsents the inertia load section of the Kinematic Solver
    /// responsible for Id management.
    /// </summary>
    [SectionDescriptor(StepDependent = false, Name = "Inertia Load", Label = "Inertia Load",
      Description = "")]
    public class KinematicInertiaLoadSection : Section
    {
        /// <summary>
        /// Holds the last inertia-load id handed out; 0 means none has been issued.
        /// </summary>
        protected uint Id;

        /// <summary>
        /// Constructor.
        /// </summary>
        public KinematicInertiaLoadSection(SolverRepManager solverRepMgr)
          : base(solverRepMgr)
        {
            // Starts the count at zero so the first NextId returns 1.
            Clean();
        }

        /// <summary>
        /// Resets the inertia load section.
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
