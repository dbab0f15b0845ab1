// Stand-in for the outside motion solver library, which cannot be had here.
// Only the members the kinematic module calls exist; the kinematics are done for real.

namespace Ans.MotionSolver.MSolverLib.CSMotion
{
    /// <summary>Status returned by the solver calls.</summary>
    public enum E_MS_Status
    {
        EMS_Success,
        EMS_Failure
    }
}
