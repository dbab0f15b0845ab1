/*
 * Writes one AddConstantGravity line per KinematicInertiaLoadRep, using its three acceleration
 * components. It has no live path, so only the full solve definition registers it.
 */
using Melmedex.Asm.Services.Core.Interfaces;
using Melmedex.Asm.Services.Kinematic.SolverReps;
using Melmedex.Asm.Services.SolverRepManagement;
using Melmedex.Asm.Services.SolverRepManagement.Interfaces;
using Melmedex.Asm.Services.SolverRepManagement.Sections;
using System.Globalization;
using System.IO;

namespace Melmedex.Asm.Services.Kinematic.CommandGenerators
{
    /// <summary>
    /// Command generator for KinematicInertiaLoadSection, to write out the solver commands for the section
    /// </summary>
    public class KinematicInertiaLoadCommandGenerator : IGenerateSolverCommands
    {
        public SolverRepManager CurrentSolverRepManager { get; set; }
        
        public void Generate(Section section, ISolverRep iSolverRep, TextWriter command)
        {
            if (!(iSolverRep is KinematicInertiaLoadRep rep)) { return; }

            // The embedded "\n" plus WriteLine's own terminator leaves a blank line after each
            // gravity command.
            command.WriteLine(string.Format(CultureInfo.InvariantCulture, "environment.AddConstantGravity({0:E15},{1:E15},{2:E15})\n", rep.Acceleration[0], rep.Acceleration[1], rep.Acceleration[2]));
        }
    }
}
