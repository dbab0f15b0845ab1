// Stand-in for the outside motion solver library, which cannot be had here.
// Only the members the kinematic module calls exist; the kinematics are done for real.

using Melmedex.Libraries.MathObjects;

namespace Ans.MotionSolver.MSolverLib.CSMotion
{
    /// <summary>
    /// The orientation of a frame: Matrix has the frame's axes as ROWS (global, at creation);
    /// GlobalQuaternion follows the frame as its body moves.
    /// </summary>
    public class CS_Basis
    {
        /// <summary>The frame's axes as rows (3x3), as given at creation.</summary>
        public double[,] Matrix { get; set; } = { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };

        /// <summary>{w, x, y, z} of the current global orientation; R(q) has the frame's axes as columns.</summary>
        public double[] GlobalQuaternion
        {
            get
            {
                Quaternion q = Owner.GlobalPose.GetRotationMatrix().ToQuaternion();
                return new double[] { q.W, q.X, q.Y, q.Z };
            }
        }

        /// <summary>The frame this basis belongs to.</summary>
        internal CS_BodyCoordinateSystem Owner { get; set; }

        /// <summary>The orientation given by Matrix, with the axes as columns.</summary>
        internal RotationMatrix AxesAsColumns()
        {
            return new RotationMatrix(new double[]
            {
                Matrix[0, 0], Matrix[1, 0], Matrix[2, 0],
                Matrix[0, 1], Matrix[1, 1], Matrix[2, 1],
                Matrix[0, 2], Matrix[1, 2], Matrix[2, 2],
            });
        }
    }
}
