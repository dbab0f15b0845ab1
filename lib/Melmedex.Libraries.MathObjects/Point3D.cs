namespace Melmedex.Libraries.MathObjects
{
    /// <summary>A point in 3D space.</summary>
    public class Point3D
    {
        /// <summary>Creates the origin.</summary>
        public Point3D()
        {
        }

        /// <summary>Creates a point from its coordinates.</summary>
        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>X coordinate.</summary>
        public double X { get; set; }

        /// <summary>Y coordinate.</summary>
        public double Y { get; set; }

        /// <summary>Z coordinate.</summary>
        public double Z { get; set; }

        /// <summary>Coordinate by index: 0 = X, 1 = Y, 2 = Z.</summary>
        public double this[int i]
        {
            get { return i == 0 ? X : (i == 1 ? Y : Z); }
        }

        /// <summary>Returns {X, Y, Z}.</summary>
        public double[] ToArray()
        {
            return new double[] { X, Y, Z };
        }

        /// <summary>Componentwise difference a - b.</summary>
        public static Point3D operator -(Point3D a, Point3D b)
        {
            return new Point3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }
    }
}
