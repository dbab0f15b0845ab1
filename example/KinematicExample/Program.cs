/*
 * Drives the kinematic manager on the three-part example assembly: creation, SI unit setup and
 * interactive-joint initialisation, one move per joint, then printing of part transforms and joint
 * increments before the session is closed. The full-solve script is then written from the same
 * assembly DTOs by a separately built rep manager; the container is the only state the two halves
 * share.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Melmedex.Asm.Services.DataTransferObjects;
using Melmedex.Asm.Services.Kinematic;
using Melmedex.Asm.Services.Kinematic.Sections;
using Melmedex.Libraries.MathObjects;

namespace KinematicExample
{
    /// <summary>
    /// The host's part, short: drives the kinematic module on a small assembly and writes the
    /// full-solve input script of the same assembly.
    /// </summary>
    public static class Program
    {
        public const string ScriptFileName = "kinematic_input.py";

        public static int Main(string[] args)
        {
            // Exactly one argument is accepted; any other count prints the usage line and returns
            // exit code 1 before anything is created.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: KinematicExample <output folder>");
                return 1;
            }
            string outputDir = Path.GetFullPath(args[0]);
            Directory.CreateDirectory(outputDir);
            // Invariant culture makes the F4 formatting below, and other culture-sensitive
            // formatting on this thread, use '.' as decimal separator.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

            PhysicsDataContainer assembly = AssemblyBuilder.Build();
            KinematicSolverManager manager = KinematicSolverManager.Instance();
            manager.CreateSolverRepManager(assembly);
            manager.InitializeSolverRepManager("SI", "SI");
            manager.InteractiveJointConfigurationInitialisation(outputDir);

            string revolute = AssemblyBuilder.RevoluteJointId.ToString();
            string translational = AssemblyBuilder.TranslationalJointId.ToString();
            // "Rotation Z" and "Translation X" are the only free dofs DegreeOfFreedomUtility lists
            // for revolute and translational joints; a false result is only reported and the run
            // goes on.
            bool turned = manager.ApplyJointRotation(revolute, 30, "degree", "Rotation Z");
            Console.WriteLine(turned ? "The arm turned by 30 degrees." : "The solver refused to turn the arm: this machine has no solver access key.");
            bool moved = manager.ApplyJointTranslation(translational, 50, "mm", "Translation X");
            Console.WriteLine(moved ? "The slider moved by 50 mm." : "The solver refused to move the slider: this machine has no solver access key.");

            foreach (KeyValuePair<ulong, Transform4x4> part in manager.GetPartTransforms())
            {
                RotationMatrix r = part.Value.GetRotationMatrix();
                Vector3D t = part.Value.GetTranslationVector();
                Console.WriteLine($"Part reference {part.Key}: rotation [{string.Join(", ", Enumerable.Range(0, 9).Select(i => r[i].ToString("F4")))}], translation ({t.X:F4}, {t.Y:F4}, {t.Z:F4})");
            }
            PrintIncrements(manager, revolute, turned);
            PrintIncrements(manager, translational, moved);

            manager.ConfigurationComplete();
            manager.ClearInitializations();

            string scriptPath = Path.Combine(outputDir, ScriptFileName);
            // Disposing the writer flushes the script to disk before its path is printed.
            using (StreamWriter writer = File.CreateText(scriptPath))
            {
                WriteSolverInputScript(assembly, writer);
            }
            Console.WriteLine($"Full-solve input script written to {scriptPath}");
            return 0;
        }

        /// <summary>
        /// Writes the full-solve solver input script of the assembly.
        /// </summary>
        public static void WriteSolverInputScript(PhysicsDataContainer assembly, TextWriter writer)
        {
            // Set up in this order: container, unit systems, generators, sections; only after that
            // are reps generated from the DTOs and commands written.
            var repManager = new KinematicSolverRepManager();
            repManager.InitializePhysicsDataContainer(assembly);
            repManager.UserUnitSystem = "SI";
            repManager.SolverUnitSystem = "SI";
            repManager.InitializeSolverRepGeneratorsAndDependecies();
            KinematicSectionsDefinition.CreateTreeSectionsDefinition(false, new RbdSolverProvider()).CreateSections(repManager);
            // Only physics options, contacts, joints and constraints are passed; for the example
            // assembly that is one physics option, no contacts, joints 40 and 50, and support 30.
            var dtos = new List<object>();
            dtos.AddRange(assembly.PhysicsOptions.Values);
            dtos.AddRange(assembly.Contacts.Values);
            dtos.AddRange(assembly.Joints.Values);
            dtos.AddRange(assembly.Constraints.Values);
            repManager.GenerateSolverRep(dtos);
            repManager.GenerateCommands(writer);
        }

        private static void PrintIncrements(KinematicSolverManager manager, string jointId, bool solveSuccessful)
        {
            var increments = manager.GetIncrementsDict(jointId, solveSuccessful);
            Console.WriteLine($"Joint {jointId} increments: {string.Join(", ", increments.Select(i => $"{i.Key} = {i.Value:F4}"))}");
        }
    }
}
