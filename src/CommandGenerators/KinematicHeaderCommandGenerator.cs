/*
 * Writes the script text that opens sections. For the five kinematic section types, it writes a
 * Python comment heading. For the initialization section, it writes the whole script preamble:
 * imports, loading the solver library, creating the `environment`, `system` and `ground`
 * variables, and a single load step with time stepping settings. Every later line from the other
 * generators relies on `environment` and `system` existing, so the initialization header must come
 * first in the script. The class keeps no state, so one instance can be shared across sections.
 */
using System;
using Melmedex.Asm.Services.Kinematic.Sections;
using Melmedex.Asm.Services.SolverRepManagement;
using Melmedex.Asm.Services.SolverRepManagement.Interfaces;
using Melmedex.Asm.Services.SolverRepManagement.Sections;
using System.IO;

namespace Melmedex.Asm.Services.Kinematic.CommandGenerators
{
    /// <summary>
    /// Command generator for KinematicHeaderCommandGenerator, to write out the solver commands for the section
    /// </summary>
    public class KinematicHeaderCommandGenerator : IGenerateSectionHeaderFooter
    {
        public SolverRepManager SolverRepManager { get; set; }

        /// <summary>
        /// Writes the header of the section to writer.
        /// </summary>
        public void Generate(Section section, TextWriter command)
        {
            // Section types not matched below fall through and write nothing.
            switch (section)
            {
                case KinematicBodySection _:
                    command.WriteLine("\n# Define Bodies");
                    return;
                case KinematicCoordinateSystemSection _:
                    command.WriteLine("\n# Define Coordinate Systems");
                    return;
                case KinematicJointSection _:
                    command.WriteLine("\n# Define Joints");
                    return;
                case KinematicInertiaLoadSection _:
                    command.WriteLine("\n# Define Inertia Loads");
                    return;
                case KinematicJointDriverSection _:
                    command.WriteLine("\n# Define Joint Drivers");
                    return;
                // Only this case writes executable script. The cases above write comments only.
                case InitializationSection _:
                    {
                        string version = "19.1";
                        command.WriteLine($"# RBD input python script written by Workbench Study version {version}");
                        // The format overload uses the current culture, so the timestamp text
                        // depends on the machine's locale and clock.
                        command.WriteLine("# Writing time: {0}", DateTime.Now);

                        command.WriteLine("\n");
                        command.WriteLine("import sys");
                        command.WriteLine("from System import Array");
                        command.WriteLine("import clr");
                        command.WriteLine("import os");
                        command.WriteLine("\n");
                        command.WriteLine("clr.AddReference('Ans.Utilities')");
                        command.WriteLine("import Melmedex");
                        command.WriteLine("\n");
                        command.WriteLine(
                                "ver=Melmedex.Utilities.ApplicationConfiguration.DefaultConfiguration.VersionInfo.VersionString");
                        // Reads an environment variable whose name is 'AWP_ROOT' followed by the
                        // version string read on the line above.
                        command.WriteLine("awp_root=os.getenv('AWP_ROOT'+ver)");
                        // In C#, "\\" becomes a single backslash, so the script receives
                        // r'\aisol\bin\winx64' appended to that root.
                        command.WriteLine("sys.path.Add(awp_root+r'\\aisol\\bin\\winx64')");
                        command.WriteLine("clr.AddReference('Ans.MotionSolver.MSolverLib.CSMotion')");
                        // The wildcard import provides the CS_ names, such as CS_Body and
                        // CS_Basis, used by the other generators.
                        command.WriteLine("from Ans.MotionSolver.MSolverLib.CSMotion import *");

                        command.WriteLine("\n");
                        command.WriteLine("# Initialise environment and system");
                        command.WriteLine("environment = CS_Environment.GetDefault()");
                        command.WriteLine("system = environment.System");
                        command.WriteLine("environment.SwitchToTransientDynamicsAnalysis()");

                        command.WriteLine("\n");
                        // Binds the first body in the system to `ground`.
                        command.WriteLine("ground = system.Bodies[0]");
                        command.WriteLine("\n");
                        command.WriteLine("environment.SetNumberOfLoadSteps(1)");
                        // A step end time of 1.0 pairs with the footer's event, which ends the run
                        // when time exceeds 1.0.
                        command.WriteLine("environment.SetStepEndTime(1.0, 0)");
                        command.WriteLine("environment.SetInitialTimeStep(0.01, 0)");
                        command.WriteLine("environment.SetMaxTimeStep(0.05, 0)");
                        command.WriteLine("environment.SetMinTimeStep(1e-007, 0)");
                        command.WriteLine("environment.SetTimeStepFactor(2.0, 0)");
                        // Python's True is written literally because the output is a Python
                        // script, not C#.
                        command.WriteLine("environment.SetTimeStepControl(True, 0)");
                        command.WriteLine("\n");

                        return;
                    }
            }
        }
    }
}
