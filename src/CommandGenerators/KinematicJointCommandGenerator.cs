/*
 * Turns each KinematicJointRep into a joint between two coordinate systems. The script path
 * chooses a script class from the joint type, builds the joint from the base and mobile frame
 * variables, names it and adds it to `system`. The live path passes both frames' solver ids and
 * six free-axis flags to the provider, then stores the returned id. Coordinate system reps must be
 * processed first on either path: their script variables or solver ids must already exist.
 */
using Melmedex.Asm.Services.Core.Interfaces;
using Melmedex.Asm.Services.DataTransferObjects.Connections;
using Melmedex.Asm.Services.Kinematic.SolverReps;
using Melmedex.Asm.Services.SolverRepManagement;
using Melmedex.Asm.Services.SolverRepManagement.Interfaces;
using Melmedex.Asm.Services.SolverRepManagement.Sections;
using System.IO;

namespace Melmedex.Asm.Services.Kinematic.CommandGenerators
{
    /// <summary>
    /// Command generator for KinematicJointSection, to write out the solver commands for the section
    /// </summary>
    public class KinematicJointCommandGenerator : IGenerateSolverCommands, IExecuteLiveCommands
    {
        public SolverRepManager CurrentSolverRepManager { get; set; }

        private readonly IProvideKinematicSolver _iProvideKinematicSolver;

        public KinematicJointCommandGenerator(IProvideKinematicSolver iProvideKinematicSolver)
        {
            _iProvideKinematicSolver = iProvideKinematicSolver;
        }

        public void Generate(Section section, ISolverRep iSolverRep, TextWriter command)
        {
            if (!(iSolverRep is KinematicJointRep jointRep)) { return; }

            string scriptName = jointRep.GetJointScriptName();
            
            // Only Fixed, Revolute and Cylindrical joints use the four-argument constructor with
            // parent and child masks. Every other type uses the two-frame form below.
            if (jointRep.JointType == JointType.Fixed ||
                jointRep.JointType == JointType.Revolute ||
                jointRep.JointType == JointType.Cylindrical)
            {
                // `parentMask` and `childMask` are shared script variables, rewritten with the
                // same values before each such joint.
                command.WriteLine("parentMask = 0b000100");
                command.WriteLine("childMask = 0b100000");
                command.WriteLine($"{scriptName} = {GenerateRbdJointClassName(jointRep.JointType)}({jointRep.BaseCoordSysScriptName}, parentMask, {jointRep.MobileCoordSysScriptName}, childMask)");

            }
            else
            {
                command.WriteLine($"{scriptName} = {GenerateRbdJointClassName(jointRep.JointType)}({jointRep.BaseCoordSysScriptName}, {jointRep.MobileCoordSysScriptName})");

            }

            // The name is written inside single quotes as a Python string literal.
            command.WriteLine($"{scriptName}.Name = '{jointRep.SolverJointName}'");
            command.WriteLine($"system.AddJoint({scriptName})");
            command.WriteLine("\n");

        }
        /// <summary>
        /// Any type not listed maps to an empty string, so the constructor call is written with no
        /// class name.
        /// </summary>
        private static string GenerateRbdJointClassName(JointType jointType)
        {
            switch (jointType)
            {
                case JointType.Bushing:
                    return "CS_BushingJoint";
                case JointType.Cylindrical:
                    return "CS_CylindricalJoint";
                case JointType.Fixed:
                    return "CS_FixedJoint";
                case JointType.General:
                    return "CS_GeneralJoint";
                case JointType.Revolute:
                    return "CS_RevoluteJoint";
                case JointType.Planar:
                    return "CS_PlanarJoint";
                case JointType.Slot:
                    return "CS_SlotJoint";
                case JointType.Spherical:
                    return "CS_SphericalJoint";
                case JointType.Translational:
                    return "CS_TranslationalJoint";
                case JointType.Universal:
                    return "CS_UniversalJoint";
                default:
                    return string.Empty;
            }
        }

        public void ExecuteLiveCommand(Section section, ISolverRep iSolverRep)
        {
            if (!(iSolverRep is KinematicJointRep jointRep)) { return; }

            // Reads SolverId from both frame reps, so a joint whose BaseCoordSysRep or
            // MobileCoordSysRep is null throws here.
            jointRep.SolverId = _iProvideKinematicSolver.GenerateJoint(jointRep.SolverJointName, jointRep.JointType,
                jointRep.BaseCoordSysRep.SolverId, jointRep.MobileCoordSysRep.SolverId,
                jointRep.FreeX, jointRep.FreeY, jointRep.FreeZ, jointRep.FreeRX, jointRep.FreeRY, jointRep.FreeRZ, jointRep.ParentObjectId);
        }
    }
    
}
