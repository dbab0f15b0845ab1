namespace Melmedex.Libraries.MathObjects
{
    /// <summary>A rigid transform [R t; 0 1] with p' = R·p + t.</summary>
    public class Transform4x4
    {
        private readonly double[] t;

        /// <summary>Creates the transform with translation t and rotation R(q) (zero quaternion gives identity).</summary>
        public Transform4x4(Vector3D t, Quaternion q)
        {
            TransformMatrix r = q.QuaternionToTransformMatrix();
            double[] m = new double[9];
            for (int i = 0; i < 9; i++)
            {
                m[i] = r.Position(i / 3, i % 3);
            }

            RotationMatrix = new RotationMatrix(m);
            this.t = new double[] { t.X, t.Y, t.Z };
        }

        /// <summary>Creates the transform with rotation r and translation t.</summary>
        public Transform4x4(RotationMatrix r, Point3D t)
        {
            RotationMatrix = r;
            this.t = new double[] { t.X, t.Y, t.Z };
        }

        /// <summary>Creates the transform from a 4x4 array (last row ignored).</summary>
        public Transform4x4(double[,] m)
        {
            RotationMatrix = new RotationMatrix(new double[]
            {
                m[0, 0], m[0, 1], m[0, 2],
                m[1, 0], m[1, 1], m[1, 2],
                m[2, 0], m[2, 1], m[2, 2],
            });
            t = new double[] { m[0, 3], m[1, 3], m[2, 3] };
        }

        /// <summary>The rotation part R; setting it replaces R only.</summary>
        public RotationMatrix RotationMatrix { get; set; }

        /// <summary>Returns the rotation part R.</summary>
        public RotationMatrix GetRotationMatrix()
        {
            return RotationMatrix;
        }

        /// <summary>Returns the translation part t.</summary>
        public Vector3D GetTranslationVector()
        {
            return new Vector3D(t[0], t[1], t[2]);
        }

        /// <summary>Returns the inverse [Rᵀ, -Rᵀt].</summary>
        public Transform4x4 Inverse()
        {
            RotationMatrix rt = RotationMatrix.GetTranspose();
            Vector3D ti = -(rt * GetTranslationVector());
            return new Transform4x4(rt, new Point3D(ti.X, ti.Y, ti.Z));
        }

        /// <summary>Matrix product a·b (b applied first).</summary>
        public static Transform4x4 operator *(Transform4x4 a, Transform4x4 b)
        {
            RotationMatrix ra = a.RotationMatrix, rb = b.RotationMatrix;
            double[] r = new double[9];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    r[3 * i + j] = ra[3 * i] * rb[j] + ra[3 * i + 1] * rb[3 + j] + ra[3 * i + 2] * rb[6 + j];
                }
            }

            Vector3D rt = ra * b.GetTranslationVector();
            return new Transform4x4(new RotationMatrix(r), new Point3D(rt.X + a.t[0], rt.Y + a.t[1], rt.Z + a.t[2]));
        }

        /// <summary>Returns the translation and the quaternion of R.</summary>
        public void RetrieveQuaternionAndTranslation(out Vector3D translation, out Quaternion rotation)
        {
            translation = GetTranslationVector();
            rotation = RotationMatrix.ToQuaternion();
        }
    }
}
