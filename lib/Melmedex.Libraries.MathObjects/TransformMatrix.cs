/*
 * A 3x3 matrix held as a flat nine-element row-major array, with element (r, c) at index 3r + c,
 * which every constructor and method reads through. It turns a rotation matrix into a unit
 * quaternion or into the angles a, b, c of Rx(a)·Ry(b)·Rz(c). It also rebuilds a full tensor from
 * principal values and axes, and diagonalises a symmetric matrix by Jacobi plane rotations. Each
 * constructor copies its input, so later changes to the caller's array leave the matrix unchanged.
 */
using System;

namespace Melmedex.Libraries.MathObjects
{
    /// <summary>A general 3x3 matrix acting on column vectors, stored row-major.</summary>
    public class TransformMatrix
    {
        private readonly double[] m = new double[9];

        /// <summary>Creates the matrix from nine values, row-major.</summary>
        public TransformMatrix(double a, double b, double c, double d, double e, double f, double g, double h, double i)
            : this(new double[] { a, b, c, d, e, f, g, h, i })
        {
        }

        /// <summary>Creates the matrix from nine values, row-major.</summary>
        public TransformMatrix(double[] m)
        {
            // Reads exactly the first nine entries: a shorter array throws
            // IndexOutOfRangeException and any extra entries are ignored.
            for (int i = 0; i < 9; i++)
            {
                this.m[i] = m[i];
            }
        }

        /// <summary>Creates the matrix from a 3x3 array.</summary>
        public TransformMatrix(double[,] m)
        {
            for (int r = 0; r < 3; r++)
            {
                for (int c = 0; c < 3; c++)
                {
                    // Maps (r, c) to 3r + c, e.g. (1, 2) goes to index 5.
                    this.m[3 * r + c] = m[r, c];
                }
            }
        }

        /// <summary>Element at (row, col).</summary>
        public double Position(int row, int col)
        {
            return m[3 * row + col];
        }

        /// <summary>Column col as a vector.</summary>
        public Vector3D GetColumn(int col)
        {
            return new Vector3D(m[col], m[3 + col], m[6 + col]);
        }

        /// <summary>The unit quaternion q with R(q) equal to this rotation matrix.</summary>
        public Quaternion MatrixToQuaternion()
        {
            double m00 = m[0], m01 = m[1], m02 = m[2];
            double m10 = m[3], m11 = m[4], m12 = m[5];
            double m20 = m[6], m21 = m[7], m22 = m[8];
            double trace = m00 + m11 + m22;
            double w, x, y, z, s;
            // Each branch divides by s, so the branch is picked to keep the square-root argument
            // large. For the identity, trace 3 gives s = 4, w = 1 and x = y = z = 0.
            if (trace > 0.0)
            {
                s = 2.0 * Math.Sqrt(trace + 1.0);
                w = 0.25 * s;
                x = (m21 - m12) / s;
                y = (m02 - m20) / s;
                z = (m10 - m01) / s;
            }
            else if (m00 >= m11 && m00 >= m22)
            {
                s = 2.0 * Math.Sqrt(1.0 + m00 - m11 - m22);
                w = (m21 - m12) / s;
                x = 0.25 * s;
                y = (m01 + m10) / s;
                z = (m02 + m20) / s;
            }
            else if (m11 >= m22)
            {
                s = 2.0 * Math.Sqrt(1.0 + m11 - m00 - m22);
                w = (m02 - m20) / s;
                x = (m01 + m10) / s;
                y = 0.25 * s;
                z = (m12 + m21) / s;
            }
            else
            {
                s = 2.0 * Math.Sqrt(1.0 + m22 - m00 - m11);
                w = (m10 - m01) / s;
                x = (m02 + m20) / s;
                y = (m12 + m21) / s;
                z = 0.25 * s;
            }

            // Renormalises to absorb rounding and input that is not quite orthonormal.
            double n = Math.Sqrt(w * w + x * x + y * y + z * z);
            return new Quaternion(w / n, x / n, y / n, z / n);
        }

        /// <summary>Angles (a, b, c) in radians with this = Rx(a)·Ry(b)·Rz(c).</summary>
        public double[] MatrixToMelmedexEulerAngle()
        {
            // For Rx·Ry·Rz the (0, 2) entry is sin b. The clamp stops rounding past ±1 from making
            // Asin return NaN.
            double sb = Math.Max(-1.0, Math.Min(1.0, m[2]));
            double b = Math.Asin(sb);
            double a, c;
            // m[0] = cos b·cos c and m[1] = -cos b·sin c, so this norm is |cos b|. Asin keeps b
            // within ±90°, which makes cos b ≥ 0 and lets the Atan2 calls below recover a and c
            // without a sign flip.
            if (Math.Sqrt(m[0] * m[0] + m[1] * m[1]) > 1e-10)
            {
                a = Math.Atan2(-m[5], m[8]);
                c = Math.Atan2(-m[1], m[0]);
            }
            else
            {
                // Gimbal case (b = ±90°): only a ± c is defined; take c = 0.
                a = Math.Atan2(sb * m[3], m[4]);
                c = 0.0;
            }

            return new double[] { a, b, c };
        }

        /// <summary>With this matrix A (principal axes as rows), returns Aᵀ·diag(d)·A row-major.</summary>
        public double[] RotateDiagonalTensorToFullTensorArray(double[] d)
        {
            double[] result = new double[9];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    double sum = 0.0;
                    for (int k = 0; k < 3; k++)
                    {
                        // Sums A[k,i]·d[k]·A[k,j] over k, so the rows of this matrix act as the
                        // axes. With A the identity and d = (1, 2, 3), the result is diag(1, 2,
                        // 3). d needs at least three entries.
                        sum += m[3 * k + i] * d[k] * m[3 * k + j];
                    }

                    result[3 * i + j] = sum;
                }
            }

            return result;
        }

        /// <summary>
        /// Cyclic Jacobi eigen-decomposition of this symmetric matrix: values is the diagonal matrix of
        /// eigenvalues, vectors holds the eigenvectors as columns (a proper rotation, unsorted).
        /// </summary>
        public void Jacob3(out TransformMatrix values, out TransformMatrix vectors)
        {
            double[,] a = new double[3, 3];
            double[,] v = new double[3, 3];
            for (int r = 0; r < 3; r++)
            {
                for (int c = 0; c < 3; c++)
                {
                    a[r, c] = m[3 * r + c];
                }

                // v starts as the identity and collects every plane rotation applied.
                v[r, r] = 1.0;
            }

            // Runs at most 50 sweeps. Only the upper triangle is summed, which relies on the input
            // being symmetric.
            for (int sweep = 0; sweep < 50; sweep++)
            {
                double off = Math.Abs(a[0, 1]) + Math.Abs(a[0, 2]) + Math.Abs(a[1, 2]);
                double diag = Math.Abs(a[0, 0]) + Math.Abs(a[1, 1]) + Math.Abs(a[2, 2]);
                if (off == 0.0 || off <= 1e-15 * diag)
                {
                    break;
                }

                for (int p = 0; p < 2; p++)
                {
                    for (int q = p + 1; q < 3; q++)
                    {
                        // Skipping a zero pivot avoids dividing by zero in theta.
                        if (a[p, q] == 0.0)
                        {
                            continue;
                        }

                        double theta = (a[q, q] - a[p, p]) / (2.0 * a[p, q]);
                        // t is the tangent of the rotation angle, with |angle| ≤ 45°. For equal
                        // diagonal entries theta is 0, so t = 1 and cs = sn = 1/√2.
                        double t = Math.Sign(theta) == 0 ? 1.0 : Math.Sign(theta) / (Math.Abs(theta) + Math.Sqrt(theta * theta + 1.0));
                        double cs = 1.0 / Math.Sqrt(t * t + 1.0);
                        double sn = t * cs;

                        // a = Jᵀ a J and v = v J with J the plane rotation in (p, q).
                        for (int k = 0; k < 3; k++)
                        {
                            double akp = a[k, p], akq = a[k, q];
                            a[k, p] = cs * akp - sn * akq;
                            a[k, q] = sn * akp + cs * akq;
                        }

                        for (int k = 0; k < 3; k++)
                        {
                            double apk = a[p, k], aqk = a[q, k];
                            a[p, k] = cs * apk - sn * aqk;
                            a[q, k] = sn * apk + cs * aqk;
                        }

                        // Sets the pair to exactly zero instead of keeping the rounding residue of
                        // the updates.
                        a[p, q] = 0.0;
                        a[q, p] = 0.0;

                        // v becomes v·J, so its columns stay the eigenvectors of the current a.
                        for (int k = 0; k < 3; k++)
                        {
                            double vkp = v[k, p], vkq = v[k, q];
                            v[k, p] = cs * vkp - sn * vkq;
                            v[k, q] = sn * vkp + cs * vkq;
                        }
                    }
                }
            }

            // The diagonal order matches the columns of vectors; the values are not sorted.
            values = new TransformMatrix(a[0, 0], 0, 0, 0, a[1, 1], 0, 0, 0, a[2, 2]);
            vectors = new TransformMatrix(v);
        }
    }
}
