// Stand-in for the outside motion solver library, which cannot be had here.
// Only the members the kinematic module calls exist; the kinematics are done for real.

namespace Ans.MotionSolver.MSolverLib.CSMotion
{
    /// <summary>A polynomial of time: value(t) = c0 + c1·t + c2·t² + …</summary>
    public class CS_PolynomialTable
    {
        private double[] _coefficients;

        /// <summary>
        /// Sets the coefficients c0, c1, … (a single coefficient is a constant). The two integers
        /// are not used by the stand-in.
        /// </summary>
        public void Initialize(int n1, int n2, double[] coefficients)
        {
            _coefficients = (double[])coefficients.Clone();
        }

        /// <summary>The polynomial's value at time t.</summary>
        internal double ValueAt(double t)
        {
            double value = 0.0;
            for (int k = _coefficients.Length - 1; k >= 0; k--)
            {
                value = value * t + _coefficients[k];
            }
            return value;
        }
    }
}
