namespace Melmedex.Asm.Services.Kinematic.SolverReps
{
    using System.Linq;
    using Melmedex.Asm.Services.Core.Interfaces;
    using Melmedex.Asm.Services.DataTransferObjects.Connections;
    using Melmedex.Asm.Services.Kinematic.Sections;
    using Melmedex.Asm.Services.SolverRepManagement;
    using Melmedex.Asm.Services.SolverRepManagement.SolverReps;
    using Melmedex.Asm.Services.SolverRepManagement.Utilities;
    using Melmedex.Libraries.MathObjects;
    
    /// <summary>
    /// Solver record for a joint between a base and a mobile frame; new instances are Fixed joints
    /// with an empty solver name.
    /// </summary>
    public class KinematicJointRep : SolverRep
    {
        public KinematicJointRep()
        {
            JointType = JointType.Fixed;
            SolverJointName = string.Empty;
        }

        /// <summary>
        /// This property returns the type of the RBD joint.
        /// </summary>
        public JointType JointType { get; set; }
        /// <summary>
        /// This property returns the scripting name of the base frame
        /// </summary>
        public string BaseCoordSysScriptName { get; set; }
        /// <summary>
        /// This property returns the scripting name of the mobile frame
        /// </summary>
        public string MobileCoordSysScriptName { get; set; }
        /// <summary>
        /// This property returns the name of the joint as used by the RBD solver.
        /// </summary>
        public string SolverJointName { get; set; }
        /// <summary>
        /// This property returns the base coordinate system of the joint.
        /// </summary>
        public KinematicCoordinateSystemRep BaseCoordSysRep { get; set; }
        /// <summary>
        /// This property returns the mobile coordinate system of the joint.
        /// </summary>
        public KinematicCoordinateSystemRep MobileCoordSysRep { get; set; }

        // Fields in joint section (for translational, universal and generaljoints)

        /// <summary>
        /// This property indicates whether the X translational DOF of the joint is free.
        /// </summary>
        public int FreeX { get; set; }
        /// <summary>
        /// This property indicates whether the Y translational DOF of the joint is free.
        /// </summary>
        public int FreeY { get; set; }
        /// <summary>
        /// This property indicates whether the Z translational DOF of the joint is free.
        /// </summary>
        public int FreeZ { get; set; }
        /// <summary>
        /// This property indicates whether the X rotational DOF of the joint is free.
        /// </summary>
        public int FreeRX { get; set; }
        /// <summary>
        /// This property indicates whether the Y rotational DOF of the joint is free.
        /// </summary>
        public int FreeRY { get; set; }
        /// <summary>
        /// This property indicates whether the Z rotational DOF of the joint is free.
        /// </summary>
        public int FreeRZ { get; set; }

        /// <summary>
        /// This property returns SvWR ID of the RBD joint from the solver.
        /// </summary>
        public int SolverId { get; set; }

        /// <summary>
        /// SVWR Id of the ContactData or JointData parent for this joint.
        /// </summary>
        public string ParentObjectId { get; set; }

        /// <summary>
        /// Helper method to find the solver Id.
        /// </summary>
        /// <param name="solverRepManager">SolverRepManager.</param>
        /// <param name="joint">confcomp.</param>
        /// <returns>Solver Id.</returns>
        public static int FindSolverId(SolverRepManager solverRepManager, JointData joint)
        {
            // Takes the first joint rep made for this joint; any more are ignored.
            ISolverRep solverRep =
                solverRepManager.GetSolverReps(joint).Where(x => x is KinematicJointRep).FirstOrDefault();

            // -1 means no joint rep has been made for this joint yet.
            if (solverRep == null)
            {
                return -1;
            }

            return (solverRep as KinematicJointRep).SolverId;
        }
    }
    public static class KinematicJointRepExtensions
    {
        public static uint GetJointId(this KinematicJointRep jointRep)
        {
            return ProvideSolverRepIdImplementation.GetSolverRepId(jointRep);
        }

        public static string GetJointScriptName(this KinematicJointRep jointRep)
        {
            // Example: a Revolute joint with rep id 5 gives "revoluteJoint5"; an unlisted type
            // gives only the number.
            return GenerateRbdJointScriptName(jointRep.JointType) + ProvideSolverRepIdImplementation.GetSolverRepId(jointRep);
        }

        private static string GenerateRbdJointScriptName(JointType jointType)
        {
            switch (jointType)
            {
                case JointType.Bushing:
                    {
                        return "bushingJoint";
                    }
                case JointType.Cylindrical:
                    {
                        return "cylindricalJoint";
                    }
                case JointType.Fixed:
                    {
                        return "fixedJoint";
                    }
                case JointType.General:
                    {
                        return "generalJoint";
                    }
                case JointType.Revolute:
                    {
                        return "revoluteJoint";
                    }
                case JointType.Planar:
                    {
                        return "planarJoint";
                    }
                case JointType.Slot:
                    {
                        return "slotJoint";
                    }
                case JointType.Spherical:
                    {
                        return "sphericalJoint";
                    }
                case JointType.Translational:
                    {
                        return "translationalJoint";
                    }
                case JointType.Universal:
                    {
                        return "universalJoint";
                    }
                // Unlisted joint types add no prefix, so their names can clash with other reps'
                // bare numbers.
                default:
                    {
                        return string.Empty;
                    }
            }
        }
    }
}
