using System;
using Melmedex.Asm.Services.DataTransferObjects.Common;
using Melmedex.Asm.Services.Kinematic.SolverReps;
using Melmedex.Asm.Services.SolverRepManagement;
using Melmedex.Asm.Services.SolverRepManagement.Sections;
using Melmedex.Asm.Services.SolverRepManagement.Utilities;
using System.Linq;

namespace Melmedex.Asm.Services.Kinematic.Sections
{
    /// <summary>
    /// This class represents the Kinematic Reference Frame Section.
    /// where all the available Kinematic Reference Frames are identified.
    /// </summary>
    [SectionDescriptor(Name = "ReferenceFrame", Label = "Local Coordinate Systems", StepDependent = false, Description = "")]
    public class KinematicCoordinateSystemSection : ReferenceFrameSection
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public KinematicCoordinateSystemSection(SolverRepManager solverRepMgr) : base(solverRepMgr) { }

        /// <summary>
        /// Reset the section.
        /// </summary>
        public override void Clean()
        {
            Id = 0;
        }

        /// <summary>
        /// Get The ReferenceFrame Id from the given Reference frame
        /// </summary>
        /// <param name="solverRepManager">The solver rep manager.</param>
        /// <param name="referenceFrame">The Reference frame data.</param>
        /// <returns>The Reference frame Id</returns>
        public static uint GetReferenceFrameId(SolverRepManager solverRepManager, ReferenceFrameData referenceFrame)
        {
            // The global frame always gets id 0, whether or not a coordinate-system rep exists for
            // it.
            if (referenceFrame.Equals(GeneralUtilities.GetGlobalReferenceFrame(solverRepManager)))
            {
                return 0;
            }
            // Any other frame must already have a coordinate-system rep, or First throws. With
            // several reps for one frame, the first rep's id is used.
            var refFrame = ProvideSolverRepImplementation.GetSolverReps<KinematicCoordinateSystemRep>(solverRepManager, referenceFrame).First<KinematicCoordinateSystemRep>();
            return refFrame.GetFrameId();
        }
    }
}
