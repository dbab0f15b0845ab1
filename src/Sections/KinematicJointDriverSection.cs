using Melmedex.Asm.Services.SolverRepManagement;
using Melmedex.Asm.Services.SolverRepManagement.Sections;

namespace Melmedex.Asm.Services.Kinematic.Sections
{
    /// <summary>
    /// This class represents the the Kinematic joint driver section
    /// responsible for Id management.
    /// </summary>
    [SectionDescriptor(StepDependent = false, Name = "JointDriver", Label = "Joint Driver",
      Description = "")]
    public class KinematicJointDriverSection : Section
    {
        /// <summary>
        /// Holds the last joint-driver id handed out; 0 means none has been issued.
        /// </summary>
        protected uint Id;

        /// <summary>
        /// Constructor.
        /// </summary>
        public KinematicJointDriverSection(SolverRepManager solverRepMgr)
          : base(solverRepMgr)
        {
            // Starts the count at zero so the first NextId returns 1.
            Clean();
        }

        /// <summary>
        /// Resets the joint driver section.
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
