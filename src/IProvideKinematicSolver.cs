using Melmedex.Asm.Services.DataTransferObjects.Connections;
using Melmedex.Core.Units;
using Melmedex.Libraries.MathObjects;

namespace Melmedex.Asm.Services.Kinematic
{
    /// <summary>
    /// Provide kinematic solver interface.
    /// </summary>
    public interface IProvideKinematicSolver
    {
        /// <summary>
        /// Initialize the specific solver for kinematic configuration.
        /// </summary>
        /// <param name="outputDir">The output directory.</param>
        void ConfigurationInitialisation(string outputDir);

        /// <summary>
        /// Signals that the configuration generation where solverReps data is transfered
        /// to the solver is being completed.
        /// </summary>
        void ConfigurationInitialisationComplete();

        /// <summary>
        /// Create a body.
        /// </summary>
        /// <param name="name">Body name.</param>
        /// <param name="mass">Body mass.</param>
        /// <param name="centerOfMass">Body center of mass.</param>
        /// <param name="orientationMatrix">3D rotation matrix.</param>
        /// <param name="ixx">Moment of inertia over X axis.</param>
        /// <param name="iyy">Moment of inertia over Y axis.</param>
        /// <param name="izz">Moment of inertia over Z axis.</param>
        /// <param name="referenceId">Body reference id.</param>
        /// <returns>0 on success.</returns>
        int GenerateBody(string name, double mass, Point3D centerOfMass, RotationMatrix orientationMatrix, double ixx, double iyy, double izz, ulong referenceId);

        /// <summary>
        /// Create a coordinate system.
        /// </summary>
        /// <param name="orientationMatrix">3x3 matrix that represents the orientation component of a 4x4 homogenous transformation matrix.</param>
        /// <param name="bodySolverId">Rbd body script name.</param>
        /// <param name="origin">3D cartesian coordinates: X, Y and Z point. Usually represents the position component of a 4x4 homogenous transformation matrix.</param>
        /// <returns>0 for success, -1 for failure.</returns>
        int GenerateCoordinateSytem(double[,] orientationMatrix, int bodySolverId, double[] origin);

        /// <summary>
        /// Create a joint.
        /// </summary>
        /// <param name="name">Joint name.</param>
        /// <param name="jointType">Joint type.</param>
        /// <param name="baseCoordSysRepSolverId">Base coordinate system rep solver id.</param>
        /// <param name="mobileCoordSysRepSolverId">Mobile coordinate system rep solver id.</param>
        /// <param name="freeX">X translational degree of freedom: 1 to let it be free, 0 otherwise.</param>
        /// <param name="freeY">Y translational degree of freedom: 1 to let it be free, 0 otherwise.</param>
        /// <param name="freeZ">Z translational degree of freedom: 1 to let it be free, 0 otherwise.</param>
        /// <param name="freeRX">X rotational degree of freedom: 1 to let it be free, 0 otherwise.</param>
        /// <param name="freeRY">Y rotational degree of freedom: 1 to let it be free, 0 otherwise.</param>
        /// <param name="freeRZ">Z rotational degree of freedom: 1 to let it be free, 0 otherwise.</param>
        /// <param name="jointId">Joint identifier.</param>
        /// <returns>0 for success, -1 for failure.</returns>
        int GenerateJoint(
            string name,
            JointType jointType,
            int baseCoordSysRepSolverId,
            int mobileCoordSysRepSolverId,
            int freeX,
            int freeY,
            int freeZ,
            int freeRX,
            int freeRY,
            int freeRZ,
            string jointId);

        /// <summary>
        /// Add a rotation to the joint.
        /// </summary>
        /// <param name="jointId">Joint id.</param>
        /// <param name="angle">Value of rotation to add.</param>
        /// <param name="dofIndex">Option translational degree of freedom index: 0 for X, 1 for Y and 2 for Z.</param>
        /// <returns>True if there is any failure setting the translation, false otherwise.</returns>
        bool ApplyJointRotation(string jointId, Quantity angle, int dofIndex);

        /// <summary>
        /// Add a rotation to the joint.
        /// </summary>
        /// <param name="jointId">Joint id.</param>
        /// <param name="angleX">Value of rotation to add over Ox.</param>
        /// <param name="angleY">Value of rotation to add over Oy.</param>
        /// <param name="angleZ">Value of rotation to add over Oz.</param>
        /// <param name="dofIndexX">Option translational degree of freedom index handled on joint.</param>
        /// <returns>True if there is any failure setting the translation, false otherwise.</returns>
        bool ApplyJointRotation(string jointId, Quantity angleX, Quantity angleY, Quantity angleZ, int dofIndexX);

        /// <summary>
        /// Add a translation to the joint.
        /// </summary>
        /// <param name="jointId">Joint id.</param>
        /// <param name="translation">Value of translation to add.</param>
        /// <param name="dofIndex">Option translational degree of freedom index: 0 for X, 1 for Y and 2 for Z.</param>
        /// <returns>True if there is any failure setting the translation, false otherwise.</returns>
        bool ApplyJointTranslation(string jointId, Quantity translation, int dofIndex);

        /// <summary>
        /// Signals that the configuration generation where solverReps data is transfered
        /// to the solver is being completed.
        /// </summary>
        void ConfigurationComplete();

        /// <summary>
        /// Retrieve the location of a joint.
        /// </summary>
        /// <param name="jointId">Joint identifier.</param>
        /// <returns>3D cartesian coordinates: X, Y and Z point.</returns>
        Point3D GetSolverJointLocation(string jointId);

        /// <summary>
        /// Gets a point expressed in a reference frame.
        /// The reference frame is expressed by the roll, pitch and yaw angles with respect to the global cartesian system.
        /// </summary>
        /// <param name="jointId">Joint identifier.</param>
        /// <returns>[X, Y, Z] array orthogonal coordinates.</returns>
        double[] GetSolverJointRotation(string jointId);

        /// <summary>
        /// Get RBD solver body transform.
        /// </summary>
        /// <param name="bodyReferenceId">Solver rep body reference id.</param>
        /// <returns>RBD solver body transform; Null when body not found.</returns>
        Transform4x4 GetRbdSolverBodyTransform(ulong bodyReferenceId);

        /// <summary>
        /// Set model size.
        /// </summary>
        /// <param name="size">The model size.</param>
        void SetModelSize(double size);
    }
}
