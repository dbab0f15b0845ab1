// Stand-in for the outside motion solver library, which cannot be had here.
// Only the members the kinematic module calls exist; the kinematics are done for real.

namespace Ans.MotionSolver.MSolverLib.CSMotion
{
    /// <summary>
    /// Drives one free dof of a joint: a fixed-value driver sets the joint's free dof number
    /// components[0] (its index among that joint's free dofs) to its table's value.
    /// </summary>
    public class CS_Driver
    {
        public enum E_MotionType
        {
            EMT_FixedValue
        }

        private readonly CS_Joint _joint;
        private readonly int _dofIndex;
        private CS_Measure _inputMeasure;
        private CS_PolynomialTable _table;

        public CS_Driver(CS_Joint joint, int[] components, E_MotionType type)
        {
            _joint = joint;
            _dofIndex = components[0];
        }

        public void SetInputMeasure(CS_Measure measure)
        {
            _inputMeasure = measure;
        }

        public void SetTable(CS_PolynomialTable table)
        {
            _table = table;
        }

        internal CS_Joint Joint
        {
            get { return _joint; }
        }

        internal int DofIndex
        {
            get { return _dofIndex; }
        }

        internal CS_PolynomialTable Table
        {
            get { return _table; }
        }
    }
}
