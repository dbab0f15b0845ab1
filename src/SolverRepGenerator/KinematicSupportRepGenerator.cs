/*
 * Fixes each part of a support to the ground. For every part in the support's location, Generate
 * finds its body rep and adds two coordinate system reps at the global frame's origin and axes.
 * The first has no body and the second is on that part's body, and a fixed joint joins the two.
 * Body reps must already be in the shared manager, and GetSolverReps reads the joint and frame
 * reps back from it.
 */
using Melmedex.Asm.Services.DataTransferObjects.BoundaryConditions;
using Melmedex.Asm.Services.DataTransferObjects.Common;
using Melmedex.Asm.Services.DataTransferObjects.Connections;
using Melmedex.Asm.Services.Kinematic.SolverReps;
using Melmedex.Asm.Services.SolverRepManagement.Utilities;
using Melmedex.Libraries.MathObjects;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Asm.Services.SolverRepManagement;
using Melmedex.Asm.Services.Core.Interfaces;

namespace Melmedex.Asm.Services.Kinematic.SolverRepGenerator
{
    /// <summary>
    /// Kinematic implementation of the IGenerateSolverRep interface that generates a solver
    /// representation for the provided SupportData.
    /// </summary>
    public class KinematicSupportRepGenerator : IGenerateSolverRep
    {
        /// <summary>
        /// The solver representation manager.
        /// </summary>
        public KinematicSolverRepManager CurrentSolverRepManager { get; private set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public KinematicSupportRepGenerator(KinematicSolverRepManager solverRepMgr)
        {
            // Both the lookups and the new reps go through this manager.
            CurrentSolverRepManager = solverRepMgr;
        }

        /// <summary>
        /// Generate a solver representation for the provided SupportData.
        /// </summary>
        /// <param name="obj">The SupportData data.</param>
        public void Generate(object obj)
        {
            var support = obj as SupportData;
            // Anything other than SupportData is ignored without error.
            if (support == null)
            {
                return;
            }

            // First throws when the manager holds no frame marked global.
            var globalRefFrame = CurrentSolverRepManager.GetDTO<ReferenceFrameData>().First(x => x.IsGlobal);
            List<ReferenceData> mobileParts = support.Location.References;

            int index = 0;
            // An empty reference list adds nothing, not even frames.
            foreach (var mobilePart in mobileParts)
            {
                // Bodies are matched here by reference id rather than part id, and First throws
                // when none matches.
                KinematicBodyRep mobileSolverRep = CurrentSolverRepManager.GetSolverReps<KinematicBodyRepGenerator>()
                .First(kinematicBodyRep => (kinematicBodyRep as KinematicBodyRep).ReferenceId == mobilePart.ReferenceId) as KinematicBodyRep;

                // The global origin and axes are the same for every part, so each part's two
                // frames sit at the same place.
                Point3D refFramePoint = new Point3D(globalRefFrame.OriginX, globalRefFrame.OriginY, globalRefFrame.OriginZ);
                Vector3D xAxis = new Vector3D(globalRefFrame.XAxis);
                Vector3D yAxis = new Vector3D(globalRefFrame.YAxis);
                Vector3D zAxis = new Vector3D(globalRefFrame.ZAxis);

                //  Global RefFrame Reps
                KinematicCoordinateSystemRep coordinateSystemRep1 =
                  GeneratorUtilities.CreateAndAddReferenceFrameRepToDTO(globalRefFrame, null, refFramePoint, xAxis,
                                                                        yAxis, zAxis, CurrentSolverRepManager);
                KinematicCoordinateSystemRep coordinateSystemRep2 =
                  GeneratorUtilities.CreateAndAddReferenceFrameRepToDTO(globalRefFrame, mobileSolverRep, refFramePoint,
                                                                        xAxis, yAxis, zAxis, CurrentSolverRepManager);

                // With support id 3 and three parts, the joints get ids 3, 3:2 and 3:3.
                string jointId = (support.Id.ToString());
                index++;
                if (index > 1)
                {
                    jointId = (support.Id + ":" + index);
                }

                // Every part gets a fixed joint, whatever else the support data holds.
                JointType type = JointType.Fixed;

                // Create and add the joint rep to the dto
                GeneratorUtilities.CreateAndAddJointRepToDTO(support, type, coordinateSystemRep1, coordinateSystemRep2, CurrentSolverRepManager, jointId);
            }
        }

        /// <summary>
        ///  Get the solver representation handled by this generator.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ISolverRep> GetSolverReps()
        {
            // Union puts the frame reps first and drops any rep that appears in both sequences.
            IEnumerable<ISolverRep> jointSolverReps = CurrentSolverRepManager.GeneratedSolverRepsByDTO<SupportData>().OfType<KinematicJointRep>()
                .Cast<ISolverRep>();
            IEnumerable<ISolverRep> referenceFrameSolverReps = CurrentSolverRepManager.GeneratedSolverRepsByDTO<ReferenceFrameData>().OfType<KinematicCoordinateSystemRep>()
                .Cast<ISolverRep>();
            return referenceFrameSolverReps.Union(jointSolverReps);
        }
    }
}
