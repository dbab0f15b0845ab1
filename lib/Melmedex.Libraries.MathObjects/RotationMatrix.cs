namespace Melmedex.Libraries.MathObjects
{
    /// <summary>A 3x3 rotation matrix acting on column vectors, stored row-major.</summary>
    public class RotationMatrix
    {
        private readonly double[] m = new double[9];

        /// <summary>Creates the matrix whose columns are the axes x, y and z.</summary>
        public RotationMatrix(Vector3D x, Vector3D y, Vector3D z)
        {
            for (int r = 0; r < 3; r++)
            {
                m[3 * r] = x[r];
                m[3 * r + 1] = y[r];
                m[3 * r + 2] = z[r];
            }
        }

        /// <summary>Creates the matrix from nine values, row-major.</summary>
        public RotationMatrix(double[] m)
        {
            for (int i = 0; i < 9; i++)
            {
                this.m[i] = m[i];
            }
        }

        /// <summary>Element by row-major index 0..8.</summary>
        public double this[int i]
        {
            get { return m[i]; }
        }

        /// <summary>Returns the transpose (the inverse of a rotation).</summary>
        public RotationMatrix GetTranspose()
        {
            return new RotationMatrix(new double[] { m[0], m[3], m[6], m[1], m[4], m[7], m[2], m[5], m[8] });
        }

        /// <summary>Matrix times column vector.</summary>
        public static Vector3D operator *(RotationMatrix m, Vector3D v)
        {
            return new Vector3D(
                m[0] * v.X + m[1] * v.Y + m[2] * v.Z,
                m[3] * v.X + m[4] * v.Y + m[5] * v.Z,
                m[6] * v.X + m[7] * v.Y + m[8] * v.Z);
        }

        /// <summary>The unit quaternion q with R(q) equal to this matrix.</summary>
        public Quaternion ToQuaternion()
        {
            return new TransformMatrix(m).MatrixToQuaternion();
        }
    }
}
