// Stand-in for the outside motion solver library, which cannot be had here.
// Only the members the kinematic module calls exist; the kinematics are done for real.

namespace Ans.MotionSolver.MSolverLib.CSMotion
{
    /// <summary>A system measure; the stand-in knows only the time measure (one per system).</summary>
    public class CS_Measure
    {
        public enum E_MeasureType
        {
            EMT_Time
        }

        internal CS_Measure()
        {
        }
    }
}
