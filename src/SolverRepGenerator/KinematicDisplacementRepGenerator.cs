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
    /// representation for the provided DisplacementData input.
    /// </summary>
    public class KinematicDisplacementRepGenerator : IGenerateSolverRep
    {
        /// <summary>
        /// The solver representation manager.
        /// </summary>
        public KinematicSolverRepManager CurrentSolverRepManager { get; private set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public KinematicDisplacementRepGenerator(KinematicSolverRepManager solverRepMgr)
        {
            CurrentSolverRepManager = solverRepMgr;
        }

        /// <summary>
        /// Generate a solver representation for the provided DisplacementData input.
        /// </summary>
        /// <param name="obj">The DisplacementData.</param>
        public void Generate(object obj)
        {
            // Input that is not DisplacementData is ignored without error.
            DisplacementData displacement = obj as DisplacementData;
            if (displacement == null)
                return;

            ReferenceFrameData referenceFrameData = displacement.ReferenceFrame;
            Point3D refFramePoint = new Point3D(referenceFrameData.OriginX, referenceFrameData.OriginY,
              referenceFrameData.OriginZ);
            // A remotely applied displacement keeps the frame axes but moves the origin to the
            // originating point, whose X, Y and Z must all have values.
            if (displacement.AppliedRemotely)
                refFramePoint = new Point3D(displacement.OriginatingPoint.X.Value,
                                            displacement.OriginatingPoint.Y.Value, displacement.OriginatingPoint.Z.Value);

            // Only the first referenced part is driven. With no references this is null and the
            // lookup below throws.
            ReferenceData mobilePart = displacement.Location.References.FirstOrDefault();

            // Bodies are matched here by ReferenceId, not PartId as in the contact and joint
            // generators.
            KinematicBodyRep mobileSolverRep = CurrentSolverRepManager.GetSolverReps<KinematicBodyRepGenerator>()
              .First(kinematicBodyRep => (kinematicBodyRep as KinematicBodyRep).ReferenceId == mobilePart.ReferenceId) as KinematicBodyRep;

            // Local Reference frame
            Vector3D xAxis = new Vector3D(referenceFrameData.XAxis);
            Vector3D yAxis = new Vector3D(referenceFrameData.YAxis);
            Vector3D zAxis = new Vector3D(referenceFrameData.ZAxis);

            //  RefFrame Reps
            KinematicCoordinateSystemRep coordinateSystemRep1 = GeneratorUtilities.CreateAndAddReferenceFrameRepToDTO(referenceFrameData, null, refFramePoint, xAxis, yAxis,
              zAxis, CurrentSolverRepManager);
            // The first frame has no body and the second sits on the driven body, so the joint
            // ties that body to ground at the same point and axes.
            KinematicCoordinateSystemRep coordinateSystemRep2 = GeneratorUtilities.CreateAndAddReferenceFrameRepToDTO(referenceFrameData, mobileSolverRep, refFramePoint, xAxis, yAxis,
              zAxis, CurrentSolverRepManager);

            // Translational degrees of freedom.
            bool xFree = IsDofFreeOrNonZero(displacement, "Translation X");
            // Each degree of freedom is checked on its own, so a displacement may free some axes
            // and fix the rest.
            bool yFree = IsDofFreeOrNonZero(displacement, "Translation Y");
            bool zFree = IsDofFreeOrNonZero(displacement, "Translation Z");

            // Rotational degrees of freedom.
            bool rotationXFree = IsDofFreeOrNonZero(displacement, "Rotation X");
            bool rotationYFree = IsDofFreeOrNonZero(displacement, "Rotation Y");
            bool rotationZFree = IsDofFreeOrNonZero(displacement, "Rotation Z");

            // The joint id is the plain displacement id, because this generator makes one joint
            // per displacement.
            GeneratorUtilities.CreateAndAddJointRepToDTO(displacement, JointType.General, coordinateSystemRep1, coordinateSystemRep2, CurrentSolverRepManager, xFree, yFree, zFree, rotationXFree, rotationYFree, rotationZFree, (displacement.Id.ToString()));

        }

        /// <summary>
        /// Check whether a given vector component is zero or not.
        /// </summary>
        /// <param name="displacement">The Displacement data.</param>
        /// <param name="dofName">The name of the vector component to check.</param>
        /// <returns>bool. IsDofFreeOrNonZero.</returns>
        public bool IsDofFreeOrNonZero(DisplacementData displacement, string dofName)
        {
            // For component input, a degree of freedom counts as free when it is marked free or
            // its value is nonzero.
            if (displacement.Specify == DisplacementType.Components)
            {
                bool freeComponents = GeneratorUtilities.IsTranslationRotationFree(displacement, dofName);
                bool nonZeroComponents = !GeneratorUtilities.IsTranslationRotationZero(displacement, dofName);

                return freeComponents || nonZeroComponents;
            }
            // For vector input, only a nonzero vector frees anything, and then only the kind that
            // matches IsAngular: nonzero translation frees X, Y and Z, nonzero rotation frees the
            // three rotations.
            if (GeneratorUtilities.IsVectorNonZero(displacement.Vector))
            {
                if (dofName == "Translation X" || dofName == "Translation Y" || dofName == "Translation Z")
                {
                    if (!displacement.IsAngular)
                        return true;
                }

                if (dofName == "Rotation X" || dofName == "Rotation Y" || dofName == "Rotation Z")
                {
                    if (displacement.IsAngular)
                        return true;
                }
            }
            // A zero vector, or a name that matches no degree of freedom, leaves it
            // constrained.
            return false;
        }

        /// <summary>
        ///  Get the solver representation handled by this generator.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ISolverRep> GetSolverReps()
        {
            IEnumerable<ISolverRep> jointSolverReps = CurrentSolverRepManager.GeneratedSolverRepsByDTO<DisplacementData>().OfType<KinematicJointRep>()
                .Cast<ISolverRep>();
            IEnumerable<ISolverRep> referenceFrameSolverReps = CurrentSolverRepManager.GeneratedSolverRepsByDTO<ReferenceFrameData>().OfType<KinematicCoordinateSystemRep>()
                .Cast<ISolverRep>();
            return referenceFrameSolverReps.Union(jointSolverReps);
        }
    }
}
