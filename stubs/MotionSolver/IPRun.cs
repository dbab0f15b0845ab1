// Stand-in for the outside motion solver library, which cannot be had here.
// Only the members the kinematic module calls exist; the kinematics are done for real.

namespace Ans.MotionSolver.MSolverLib.CSMotion
{
    /// <summary>Start-up of the solver: a fresh default environment and its log file.</summary>
    public static class IPRun
    {
        /// <summary>
        /// Starts a fresh default environment (ground only, no joints, no drivers, id counters reset)
        /// and writes a line to <paramref name="logFile"/>. The two flags are not used by the stand-in.
        /// Fails when the log file cannot be written.
        /// </summary>
        public static E_MS_Status MotionSolverInitialize(string logFile, bool flag1, bool flag2)
        {
            CS_Environment env = CS_Environment.StartNewDefault();
            env.LogFile = logFile;
            return env.TryLog("MotionSolverInitialize: new environment (stand-in motion solver)")
                ? E_MS_Status.EMS_Success
                : E_MS_Status.EMS_Failure;
        }

        /// <summary>Sets the default environment's log file and writes a line to it; fails when it cannot be written.</summary>
        public static E_MS_Status SetLogFileName(string fileName)
        {
            CS_Environment env = CS_Environment.GetDefault();
            env.LogFile = fileName;
            return env.TryLog("SetLogFileName: " + fileName)
                ? E_MS_Status.EMS_Success
                : E_MS_Status.EMS_Failure;
        }
    }
}
