namespace Melmedex.Libraries.MathObjects
{
    /// <summary>A quaternion (w, x, y, z).</summary>
    public class Quaternion
    {
        /// <summary>Creates a quaternion from w, x, y, z.</summary>
        public Quaternion(double w, double x, double y, double z)
        {
            W = w;
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>Creates a quaternion from {w, x, y, z}.</summary>
        public Quaternion(double[] q)
            : this(q[0], q[1], q[2], q[3])
        {
        }

        /// <summary>Scalar part.</summary>
        public double W { get; }

        /// <summary>X of the vector part.</summary>
        public double X { get; }

        /// <summary>Y of the vector part.</summary>
        public double Y { get; }

        /// <summary>Z of the vector part.</summary>
        public double Z { get; }

        /// <summary>Returns this⁻¹·b, whose matrix is R(this)ᵀ·R(b).</summary>
        public Quaternion QuaternionDifference(Quaternion b)
        {
            double n = W * W + X * X + Y * Y + Z * Z;
            double s = n > 0.0 ? 1.0 / n : 1.0;
            double aw = W * s, ax = -X * s, ay = -Y * s, az = -Z * s;
            return new Quaternion(
                aw * b.W - ax * b.X - ay * b.Y - az * b.Z,
                aw * b.X + ax * b.W + ay * b.Z - az * b.Y,
                aw * b.Y - ax * b.Z + ay * b.W + az * b.X,
                aw * b.Z + ax * b.Y - ay * b.X + az * b.W);
        }

        /// <summary>The rotation matrix R(q) by the unit-quaternion formula, not normalised (zero gives identity).</summary>
        public TransformMatrix QuaternionToTransformMatrix()
        {
            double w = W, x = X, y = Y, z = Z;
            return new TransformMatrix(
                1 - 2 * (y * y + z * z), 2 * (x * y - w * z), 2 * (x * z + w * y),
                2 * (x * y + w * z), 1 - 2 * (x * x + z * z), 2 * (y * z - w * x),
                2 * (x * z - w * y), 2 * (y * z + w * x), 1 - 2 * (x * x + y * y));
        }
    }
}
