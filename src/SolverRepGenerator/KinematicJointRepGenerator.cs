/*
 * Turns a joint definition into kinematic solver reps: one joint rep per pair of base and mobile
 * part, each with its own two coordinate system reps. Generate works out which translations and
 * rotations are free and chooses the base parts, using a single body-less entry when the joint is
 * grounded. It then hands each pair, with a numbered id, to GenerateRepsForJoint. That method
 * finds the body reps in the shared manager, places both frames on the joint's base reference
 * frame and adds the joint. GetSolverReps reads the joint and frame reps back from the manager.
 */
using System.Collections.Generic;
using System.Linq;
using Melmedex.Asm.Services.DataTransferObjects.Common;
using Melmedex.Asm.Services.DataTransferObjects.Connections;
using Melmedex.Asm.Services.Kinematic.SolverReps;
using Melmedex.Asm.Services.SolverRepManagement.Utilities;
using Melmedex.Libraries.MathObjects;
using Melmedex.Asm.Services.Core.Interfaces;

namespace Melmedex.Asm.Services.Kinematic.SolverRepGenerator
{
    /// <summary>
    /// Kinematic implementation of the IGenerateSolverRep interface that generates a solver
    /// representation for the provided JointData.
    /// </summary>
    public class KinematicJointRepGenerator : IGenerateSolverRep
    {
        /// <summary>
        /// The solver representation manager.
        /// </summary>
        public KinematicSolverRepManager CurrentSolverRepManager { get; private set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public KinematicJointRepGenerator(KinematicSolverRepManager solverRepMgr)
        {
            // All lookups and new reps go through this manager, and the body reps must be in it
            // before Generate runs.
            CurrentSolverRepManager = solverRepMgr;
        }

        /// <summary>
        /// Generate a solver representation for the provided JointData.
        /// </summary>
        /// <param name="obj">The JointData.</param>
        public void Generate(object obj)
        {
            var jointData = obj as JointData;
            if (jointData == null)
                return;

            JointBehaviorData jointBehaviorData = jointData.JointBehaviorData;
            if (jointBehaviorData == null)
                return;

            // All six degrees of freedom start free and stay free unless the joint is General with
            // a GeneralJointData formulation.
            bool freeRotationX = true;
            bool freeRotationY = true;
            bool freeRotationZ = true;

            // freeRotationY is still true here, so all three translations also start free.
            bool freeX = freeRotationY;
            bool freeY = freeX;
            bool freeZ = freeX;
            if (jointBehaviorData.JointType == JointType.General)
            {
                // If the formulation is not GeneralJointData, the cast yields null and the
                // defaults remain.
                var generalJointData = jointBehaviorData.JointFormulation as GeneralJointData;
                if (generalJointData != null)
                {
                    freeX = generalJointData.TranslationX == GeneralJointData.TranslationalDOFBehavior.Free;
                    freeY = generalJointData.TranslationY == GeneralJointData.TranslationalDOFBehavior.Free;
                    freeZ = generalJointData.TranslationZ == GeneralJointData.TranslationalDOFBehavior.Free;

                    // One Rotation setting covers all three axes: Free frees each axis, while
                    // FreeX, FreeY or FreeZ frees only its own. For example, FreeY gives X false,
                    // Y true and Z false, and any other value leaves all three constrained.
                    freeRotationX = generalJointData.Rotation == GeneralJointData.RotationalDOFBehavior.FreeX ||
                               generalJointData.Rotation == GeneralJointData.RotationalDOFBehavior.Free;
                    freeRotationY = generalJointData.Rotation == GeneralJointData.RotationalDOFBehavior.FreeY ||
                               generalJointData.Rotation == GeneralJointData.RotationalDOFBehavior.Free;
                    freeRotationZ = generalJointData.Rotation == GeneralJointData.RotationalDOFBehavior.FreeZ ||
                               generalJointData.Rotation == GeneralJointData.RotationalDOFBehavior.Free;
                }
            }

            // A grounded joint uses one null entry as its base, so the outer loop still runs once
            // and the base part id stays -1, which later leaves the first frame without a body.
            List<ReferenceData> baseParts = new List<ReferenceData>();
            // If ground is set to true, then base part is a global
            if (!jointData.IsGrounded)
            {
                baseParts = jointData.Location1.References;
            }
            else
            {
                // Add a placeholder so this executes at least once 
                baseParts.Add(null);
            }

            // Mobile parts always come from the second location, whether or not the joint is
            // grounded.
            var mobileParts = jointData.Location2.References;

            // Spans both loops and is never reset.
            int index = 0;
            foreach (ReferenceData basePart in baseParts)
            {
                // -1 tells GenerateRepsForJoint that there is no base body.
                long basePartId = -1;
                if (basePart != null)
                {
                    basePartId = basePart.PartId;
                }

                foreach (ReferenceData mobilePart in mobileParts)
                {
                    // One joint is made for every base and mobile pair; each extra pair gets a
                    // numbered id, for example 8, 8:2, 8:3 for joint id 8, so the ids stay distinct.
                    index++;
                    string jointId = index > 1 ? jointData.Id + ":" + index : jointData.Id.ToString();
                    // The degree of freedom flags are the same for every pair; only the parts and
                    // the id change.
                    GenerateRepsForJoint(jointData, basePartId, mobilePart.PartId, freeX, freeY, freeZ, freeRotationX, freeRotationY, freeRotationZ, jointId);
                }
            }
        }

        /// <summary>
        /// Both frames take their origin and axes from the joint's base reference frame. The first
        /// belongs to the base body, or to none when grounded, and the second to the mobile body.
        /// </summary>
        private void GenerateRepsForJoint(JointData joint, long basePartId, long mobilePartId, bool freeX, bool freeY, bool freeZ,
            bool freeRX, bool freeRY, bool freeRZ, string jointId)
        {
            var jointBehaviorData = joint.JointBehaviorData;
            if (jointBehaviorData == null)
                return;

            ReferenceFrameData refFrameData = joint.BaseReferenceFrame;
            KinematicBodyRep baseSolverRep = null;

            // First throws when no body rep has the part id, so a missing body rep ends Generate
            // with an exception.
            if (basePartId != -1)
            {
                ISolverRep tempbaseSolverRep = CurrentSolverRepManager.GetSolverReps<KinematicBodyRepGenerator>()
                .First(kinematicBodyRep => (long)(kinematicBodyRep as KinematicBodyRep).PartId == basePartId);

                if (tempbaseSolverRep != null)
                {
                    baseSolverRep = tempbaseSolverRep as KinematicBodyRep;
                }
            }
            // Create and add the RefFrame dto rep
            KinematicCoordinateSystemRep coordinateSystemRep1 = GeneratorUtilities.CreateAndAddReferenceFrameRepToDTO(refFrameData, baseSolverRep, new Point3D(refFrameData.OriginX, refFrameData.OriginY, refFrameData.OriginZ),
                new Vector3D(refFrameData.XAxis), new Vector3D(refFrameData.YAxis), new Vector3D(refFrameData.ZAxis), CurrentSolverRepManager);

            KinematicBodyRep mobileSolverRep = null;
            // The mobile part uses the same lookup and throws in the same way when no body rep
            // matches.
            var tempMobileSolver = CurrentSolverRepManager.GetSolverReps<KinematicBodyRepGenerator>()
                .First(kinematicBodyRep => (long)(kinematicBodyRep as KinematicBodyRep).PartId == mobilePartId);

            if (tempMobileSolver != null)
            {
                mobileSolverRep = tempMobileSolver as KinematicBodyRep;
            }

            // Create and add the Second refFrame dto rep
            KinematicCoordinateSystemRep coordinateSystemRep2 = GeneratorUtilities.CreateAndAddReferenceFrameRepToDTO(refFrameData, mobileSolverRep, new Point3D(refFrameData.OriginX, refFrameData.OriginY, refFrameData.OriginZ),
                new Vector3D(refFrameData.XAxis), new Vector3D(refFrameData.YAxis), new Vector3D(refFrameData.ZAxis), CurrentSolverRepManager);

            // Create and add the joint rep to the dto
            GeneratorUtilities.CreateAndAddJointRepToDTO(joint, jointBehaviorData.JointType, coordinateSystemRep1, coordinateSystemRep2, CurrentSolverRepManager, freeX, freeY, freeZ, freeRX, freeRY, freeRZ, jointId);
        }

        /// <summary>
        ///  Get the solver representation handled by this generator.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ISolverRep> GetSolverReps()
        {
            // Union puts the frame reps first and drops any rep that appears in both sequences.
            IEnumerable<ISolverRep> jointSolverReps = CurrentSolverRepManager.GeneratedSolverRepsByDTO<JointData>().OfType<KinematicJointRep>()
                .Cast<ISolverRep>();
            IEnumerable<ISolverRep> referenceFrameSolverReps = CurrentSolverRepManager.GeneratedSolverRepsByDTO<ReferenceFrameData>().OfType<KinematicCoordinateSystemRep>()
                .Cast<ISolverRep>();
            return referenceFrameSolverReps.Union(jointSolverReps);
        }
    }
}
