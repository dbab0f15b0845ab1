using System;

namespace Melmedex.Libraries.MathObjects
{
    /// <summary>Tolerant comparison of doubles.</summary>
    public static class DoubleComparator
    {
        /// <summary>True when |a - b| &lt;= 1e-10.</summary>
        public static bool Equals(double a, double b)
        {
            return Equals(a, b, 1e-10);
        }

        /// <summary>True when |a - b| &lt;= tolerance.</summary>
        public static bool Equals(double a, double b, double tolerance)
        {
            return Math.Abs(a - b) <= tolerance;
        }
    }
}
