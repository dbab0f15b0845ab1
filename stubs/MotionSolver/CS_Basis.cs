// Stand-in for the outside motion solver library, which cannot be had here.
// Only the members the kinematic module calls exist; the kinematics are done for real.

using System;
using Melmedex.Libraries.MathObjects;

namespace Ans.MotionSolver.MSolverLib.CSMotion
{
    /// <summary>
    /// The orientation of a frame. Matrix has the frame's axes as ROWS. Once the basis belongs to
    /// a CS_BodyCoordinateSystem it follows that frame: Matrix and GlobalQuaternion give its current
    /// global orientation, and Matrix can no longer be set.
    /// </summary>
    public class CS_Basis
    {
        private double[,] _matrix = { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };

        /// <summary>The frame's axes as rows (3x3).</summary>
        public double[,] Matrix
        {
            get
            {
                if (Owner == null)
                {
                    return (double[,])_matrix.Clone();
                }
                RotationMatrix r = Owner.GlobalPose.GetRotationMatrix();
                // Axes are the columns of R; return them as rows (the transpose).
                double[,] rows = new double[3, 3];
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        rows[i, j] = r[3 * j + i];
                    }
                }
                return rows;
            }
            set
            {
                if (Owner != null)
                {
                    throw new InvalidOperationException("The basis of a body coordinate system is fixed to its body.");
                }
                if (value == null || value.GetLength(0) != 3 || value.GetLength(1) != 3)
                {
                    throw new ArgumentException("A 3x3 matrix is needed.", nameof(value));
                }
                _matrix = (double[,])value.Clone();
            }
        }

        /// <summary>{w, x, y, z} of the current global orientation; R(q) has the frame's axes as columns.</summary>
        public double[] GlobalQuaternion
        {
            get
            {
                Quaternion q = AxesAsColumns().ToQuaternion();
                return new double[] { q.W, q.X, q.Y, q.Z };
            }
        }

        /// <summary>The frame this basis belongs to, if any.</summary>
        internal CS_BodyCoordinateSystem Owner { get; set; }

        /// <summary>The orientation with the axes as columns (global).</summary>
        internal RotationMatrix AxesAsColumns()
        {
            if (Owner != null)
            {
                return Owner.GlobalPose.GetRotationMatrix();
            }
            return new RotationMatrix(new double[]
            {
                _matrix[0, 0], _matrix[1, 0], _matrix[2, 0],
                _matrix[0, 1], _matrix[1, 1], _matrix[2, 1],
                _matrix[0, 2], _matrix[1, 2], _matrix[2, 2],
            });
        }
    }
}
