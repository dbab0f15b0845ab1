using Melmedex.Asm.Services.SolverRepManagement;
using Melmedex.Asm.Services.SolverRepManagement.Sections;

namespace Melmedex.Asm.Services.Kinematic.Sections
{
    /// <summary>
    /// Class encompassing all the solver commands relevant to Kinematic joints
    /// </summary>
    [SectionDescriptor(StepDependent = false, Name = "Joint", Label = "Joint", Description = "")]
    public class KinematicJointSection : Section
    {
        /// <summary>
        /// Last joint number handed out; zero means none has been issued since the last clean.
        /// </summary>
        protected uint Id;

        public KinematicJointSection(SolverRepManager solverRepMgr) : base(solverRepMgr)
        {
            Clean();
        }

        /// <summary>
        /// Cleaning the section
        /// </summary>
        public override void Clean()
        {
            Id = 0;
        }

        /// <summary>
        /// Counter for the joints in a model
        /// </summary>
        public uint NextId
        {
            get
            {
                // Pre-increment, so after a clean the first id returned is 1 and zero is never
                // returned as a joint number.
                ++Id;
                return Id;
            }
        }
    }
}
