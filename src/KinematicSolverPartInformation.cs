/*
 * Records a part's starting pose in the solver and maps a later solver transform back into a part
 * transform. CreateKinematicSolverPartInformation builds the initial transform from the reference
 * centroid and its principal inertia axes, and the model transform from the part transform of the
 * reference. GetPartTransform compares a new solver transform with that initial pose and reapplies
 * the resulting motion to the model transform.
 */
using Melmedex.Core.Units;
using System.Linq;
using Melmedex.Libraries.MathObjects;
using Melmedex.Asm.Services.DataTransferObjects.Common;
using Melmedex.Asm.Services.SolverRepManagement;
using Melmedex.Asm.Services.SolverRepManagement.Utilities;
using Melmedex.Asm.Services.Kinematic.Utilities;
using Ans.MotionSolver.MSolverLib.CSMotion;

namespace Melmedex.Asm.Services.Kinematic
{
    public class KinematicSolverPartInformation
    {
        private readonly ulong _referenceId;
        private readonly ulong _partId;
        /// <summary>
        /// Pose at the centroid, oriented along the principal inertia axes; GetPartTransform
        /// measures motion relative to it.
        /// </summary>
        private readonly Transform4x4 _initialTransform;
        /// <summary>
        /// Part transform captured at creation; it is the first transform applied in
        /// GetPartTransform.
        /// </summary>
        private readonly Transform4x4 _modelTransform;

        public Transform4x4 InitialTransform
        {
            get { return _initialTransform; }
        }

        public ulong ReferenceId
        {
            get { return _referenceId; }
        }

        public ulong PartId
        {
            get { return _partId; }
        }

        #region Constructors

        public KinematicSolverPartInformation(ulong referenceId, ulong partId, Transform4x4 initialTransform, Transform4x4 modelTransform)
        {
            _referenceId = referenceId;
            _partId = partId;
            _initialTransform = initialTransform;
            _modelTransform = modelTransform;
        }

        #endregion

        #region Methods

        public static KinematicSolverPartInformation CreateKinematicSolverPartInformation(ReferenceData refData, SolverRepManager solverRepMgr)
        {
            PointData centroid = refData.Centroid;

            Quantity[] principalMomentsOfInertia;
            Vector3D xAxis;
            Vector3D yAxis;
            Vector3D zAxis;
            // The three axes returned here fix the orientation of the initial transform.
            KinematicsUtilities.CalculatePrincipalMomentsOfInertia(solverRepMgr, refData, out principalMomentsOfInertia, out xAxis, out yAxis, out zAxis);

            // The principal axes form a rotation matrix, which is then turned into the quaternion
            // of the initial pose.
            var rotationMatrix = new Melmedex.Libraries.MathObjects.TransformMatrix(xAxis.X, xAxis.Y, xAxis.Z, yAxis.X, yAxis.Y, yAxis.Z, zAxis.X, zAxis.Y, zAxis.Z);
            Quaternion quaternion = rotationMatrix.MatrixToQuaternion();

            double[,] partTransform = GeneralUtilities.GetPartTransform(solverRepMgr, refData);

            // The centroid supplies the translation of the initial transform.
            Vector3D translation = new Vector3D(centroid.X.Value, centroid.Y.Value, centroid.Z.Value);

            return new KinematicSolverPartInformation(refData.ReferenceId, refData.PartId,
                new Transform4x4(translation, quaternion),
                new Transform4x4(partTransform));
        }

        public Transform4x4 GetPartTransform(Transform4x4 newBodySolverTransform)
        {
            //retrieve translation and quaternion
            Vector3D translation;
            Quaternion rotation;

            newBodySolverTransform.RetrieveQuaternionAndTranslation(out translation, out rotation);

            //rebuild body solver transform without rotation with inverted rotation matrix
            //this is due to the fact that the rotation matrix that the body solver returns is inverted
            //this also apparently happens with vectors 
            Transform4x4 invertedRotationTrans = new Transform4x4(translation, rotation) {RotationMatrix = newBodySolverTransform.GetRotationMatrix().GetTranspose()};
            
            // Motion of the solver body relative to its initial pose.
            Transform4x4 diffTransform = _initialTransform.Inverse() * invertedRotationTrans;

            // Shifts by the negated initial centroid translation, so the rotation below acts about
            // the centroid.
            Transform4x4 nullCOMTransTransform = new Transform4x4(-_initialTransform.GetTranslationVector(), new Quaternion(0, 0, 0, 0));
            
            //free the rotation from the difference transform
            Transform4x4 inverseDiffTransRot = new Transform4x4(diffTransform.Inverse().GetRotationMatrix(), new Point3D(0, 0, 0)); 

            // Read right to left: the model transform, the shift by the negated centroid, the
            // inverse of the relative rotation, then the new solver translation.
            Transform4x4 solverTransform = new Transform4x4(translation, new Quaternion(0, 0, 0, 0)) * inverseDiffTransRot * nullCOMTransTransform * _modelTransform;

            return solverTransform;
        }
        #endregion
    }
}
