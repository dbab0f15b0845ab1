// Stand-in for the outside motion solver library, which cannot be had here.
// Only the members the kinematic module calls exist; the kinematics are done for real.

using System.Linq;
using Melmedex.Libraries.MathObjects;

namespace Ans.MotionSolver.MSolverLib.CSMotion
{
    /// <summary>
    /// A frame fixed to a body. It is given in global terms at creation; its placement relative to
    /// the body's pose at that moment is kept, so it moves with the body from then on.
    /// </summary>
    public class CS_BodyCoordinateSystem
    {
        public enum E_BodyCoordinateSystemType
        {
            EBCST_InertiaAxes
        }

        private readonly Transform4x4 _local;

        /// <summary>
        /// Creates the frame on the body at <paramref name="globalOrigin"/> with the axes in the rows of
        /// <paramref name="basis"/>.Matrix (both global), and registers it in the default environment
        /// with the next frame id (from 1).
        /// </summary>
        public CS_BodyCoordinateSystem(CS_Body body, E_BodyCoordinateSystemType type, double[] globalOrigin, CS_Basis basis)
        {
            Body = body;
            Transform4x4 global = new Transform4x4(basis.AxesAsColumns(), new Point3D(globalOrigin[0], globalOrigin[1], globalOrigin[2]));
            _local = body.Pose.Inverse() * global;
            basis.Owner = this;
            Basis = basis;
            Id = CS_Environment.GetDefault().RegisterFrame(this);
        }

        /// <summary>The inertia frame of a body: the body pose itself (id 0, not registered).</summary>
        internal CS_BodyCoordinateSystem(CS_Body body)
        {
            Body = body;
            _local = new Transform4x4(new RotationMatrix(new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 }), new Point3D(0, 0, 0));
            Basis = new CS_Basis { Owner = this };
            Id = 0;
        }

        public int Id { get; private set; }

        /// <summary>The body the frame is fixed to.</summary>
        public CS_Body Body { get; private set; }

        /// <summary>The frame's orientation; its GlobalQuaternion is the current global one.</summary>
        public CS_Basis Basis { get; private set; }

        /// <summary>The frame with this id in the default environment, or null.</summary>
        public static CS_BodyCoordinateSystem Find(int id)
        {
            return CS_Environment.GetDefault().Frames.FirstOrDefault(f => f.Id == id);
        }

        /// <summary>The current global origin {x, y, z}.</summary>
        public double[] GetGlobalCoordinates()
        {
            Vector3D t = GlobalPose.GetTranslationVector();
            return new double[] { t.X, t.Y, t.Z };
        }

        /// <summary>Placement relative to the body's pose.</summary>
        internal Transform4x4 Local
        {
            get { return _local; }
        }

        /// <summary>Current global pose = body pose · local placement.</summary>
        internal Transform4x4 GlobalPose
        {
            get { return Body.Pose * _local; }
        }
    }
}
