namespace Melmedex.Libraries.MathObjects
{
    /// <summary>A vector in 3D space.</summary>
    public class Vector3D
    {
        /// <summary>Creates a vector from its components.</summary>
        public Vector3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>Creates a vector from three values {x, y, z}.</summary>
        public Vector3D(double[] v)
            : this(v[0], v[1], v[2])
        {
        }

        /// <summary>X component.</summary>
        public double X { get; set; }

        /// <summary>Y component.</summary>
        public double Y { get; set; }

        /// <summary>Z component.</summary>
        public double Z { get; set; }

        /// <summary>Component by index: 0 = X, 1 = Y, 2 = Z.</summary>
        public double this[int i]
        {
            get { return i == 0 ? X : (i == 1 ? Y : Z); }
        }

        /// <summary>Negated vector.</summary>
        public static Vector3D operator -(Vector3D v)
        {
            return new Vector3D(-v.X, -v.Y, -v.Z);
        }
    }
}
