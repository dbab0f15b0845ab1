using Melmedex.Asm.Services.Core.Interfaces;
using Melmedex.Asm.Services.SolverRepManagement.SolverReps;
using Melmedex.Asm.Services.SolverRepManagement.Utilities;
using Melmedex.Libraries.MathObjects;

namespace Melmedex.Asm.Services.Kinematic.SolverReps
{
    /// <summary>
    /// Solver record for a motion driver on a joint, found by the joint's script name.
    /// </summary>
    public class KinematicJointDriverRep: SolverRep
    {
        public KinematicJointDriverRep()
        { }

        /// <summary>
        /// This property returns the scripting name of the joint to which this driver is attached to.
        /// </summary>
        public string JointScriptName { get; set; }
        /// <summary>
        /// This property returns the magntiude of the driver.
        /// </summary>
        public double Magnitude { get; set; }
        /// <summary>
        /// This property returns the excitation type( ie. position, velocity, acceleration) of the driver.
        /// </summary>
        public string ExcitationType { get; set; }
    }

    /// <summary>
    /// Id and script name come from the same solver rep id.
    /// </summary>
    public static class RbdJointDriverRepExtensions
    {
        public static uint GetJointDriverId(this KinematicJointDriverRep jointDriverRep)
        {
            return ProvideSolverRepIdImplementation.GetSolverRepId(jointDriverRep);
        }

        public static string GetJointDriverScriptName(this KinematicJointDriverRep jointDriverRep)
        {
            // Example: rep id 3 gives "jointDriver3".
            return "jointDriver" + ProvideSolverRepIdImplementation.GetSolverRepId(jointDriverRep);
        }
    }
}
