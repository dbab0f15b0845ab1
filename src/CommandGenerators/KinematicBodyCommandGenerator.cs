/*
 * Turns each KinematicBodyRep into a rigid body in one of two ways. The script path writes lines
 * that create, name, place and weigh a body variable and add it to `system`. The live path calls
 * the kinematic solver provider and stores the returned id on the rep. The coordinate system
 * generator later reads that id through the rep's BodyRep. A static helper condenses all body
 * sizes into one model size, which the footer generator passes to the solver.
 */
using Melmedex.Asm.Services.Core.Interfaces;
using Melmedex.Asm.Services.DataTransferObjects;
using Melmedex.Asm.Services.Kinematic.SolverReps;
using Melmedex.Asm.Services.SolverRepManagement;
using Melmedex.Asm.Services.SolverRepManagement.Interfaces;
using Melmedex.Asm.Services.SolverRepManagement.Sections;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Melmedex.Asm.Services.Kinematic.CommandGenerators
{
    /// <summary>
    /// Command generator for KinematicBodySection, to write out the solver commands for the section
    /// </summary>
    public class KinematicBodyCommandGenerator : IGenerateSolverCommands, IExecuteLiveCommands
    {
        public SolverRepManager CurrentSolverRepManager { get; set; }
        
        /// <summary>
        /// Used only by the live path. The script path writes text and never touches the solver.
        /// </summary>
        private readonly IProvideKinematicSolver _iProvideKinematicSolver;

        public KinematicBodyCommandGenerator(IProvideKinematicSolver iProvideKinematicSolver)
        {
            _iProvideKinematicSolver = iProvideKinematicSolver;
        }

        public void Generate(Section section, ISolverRep iSolverRep, TextWriter command)
        {
            // Reps of any other type are skipped silently, so nothing is written for them.
            if (!(iSolverRep is KinematicBodyRep bodyRep)) { return; }

            command.WriteLine($"{bodyRep.GetBodyScriptName()} = CS_Body()");
            // The `:d` format writes the id as a plain integer, so id 7 gives the name 'Body7'.
            command.WriteLine($"{bodyRep.GetBodyScriptName()}.Name = 'Body{bodyRep.GetBodyId():d}'");
            command.WriteLine($"{bodyRep.GetBodyScriptName()}.BodyType = CS_Body.E_BodyType.E_Rigid");
            // InvariantCulture keeps '.' as the decimal separator on any machine locale. E15 keeps
            // 16 significant digits, so 0.5 is written as 5.000000000000000E-001. The three centre
            // of mass values come first, then the nine orientation entries in index order 0 to 8.
            command.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}.SetCenterOfMassAndOrientationMatrix(" +
                      "{1:E15},{2:E15},{3:E15}," +
                      "{4:E15},{5:E15},{6:E15}," +
                      "{7:E15},{8:E15},{9:E15}," +
                      "{10:E15},{11:E15},{12:E15})",
                      bodyRep.GetBodyScriptName(),
                      bodyRep.CenterOfMass[0],
                      bodyRep.CenterOfMass[1],
                      bodyRep.CenterOfMass[2],
                      bodyRep.OrientationMatrix[0],
                      bodyRep.OrientationMatrix[1],
                      bodyRep.OrientationMatrix[2],
                      bodyRep.OrientationMatrix[3],
                      bodyRep.OrientationMatrix[4],
                      bodyRep.OrientationMatrix[5],
                      bodyRep.OrientationMatrix[6],
                      bodyRep.OrientationMatrix[7],
                      bodyRep.OrientationMatrix[8]));
            // Only the diagonal moments Ixx, Iyy and Izz come from the rep. The last three
            // arguments are always written as literal zeros.
            command.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}.SetMassAndInertia({1:E15},{2:E15},{3:E15},{4:E15},0.0,0.0,0.0)", bodyRep.GetBodyScriptName(), bodyRep.Mass, bodyRep.Ixx, bodyRep.Iyy, bodyRep.Izz));
            command.WriteLine($"system.AddBody({bodyRep.GetBodyScriptName()})");
            // Writing "\n" through WriteLine emits two line breaks, which leaves a blank gap
            // before the next block.
            command.WriteLine("\n");
        }
        
        public void ExecuteLiveCommand(Section section, ISolverRep iSolverRep)
        {
            if (!(iSolverRep is KinematicBodyRep bodyRep)) { return; }

            // Same data as the script path plus ReferenceId. The returned SolverId must be set
            // before coordinate systems on this body are created live.
            bodyRep.SolverId = _iProvideKinematicSolver.GenerateBody($"Body{bodyRep.GetBodyId()}", bodyRep.Mass,
                bodyRep.CenterOfMass, bodyRep.OrientationMatrix, bodyRep.Ixx, bodyRep.Iyy, bodyRep.Izz,
                bodyRep.ReferenceId);
        }

        /// <summary>
        /// Returns the geometric mean of the usable sizes. For sizes 2 and 8, the logs sum to ln
        /// 16, their mean is ln 4, and the result is 4.
        /// </summary>
        public static double CalculateModelSize(List<double> bodySizes)
        {
            double modelSize = 0.0;
            double sum = 0;
            int n = 0;

            foreach (double size in bodySizes)
            {
                // Zero, negative and near-zero sizes are skipped because their logarithm is
                // undefined or meaningless.
                if (size > 1.0E-10)
                {
                    sum += Math.Log(size);
                    n++;
                }
            }

            if (n > 0)
            {
                sum /= n;
                modelSize = Math.Exp(sum);
            }

            // If no size passed the filter, including an empty list, modelSize is still 0 here and
            // falls back to 1.0.
            if (Math.Abs(modelSize) < 1.0E-10)
            {
                modelSize = 1.0;
            }

            return modelSize;
        }
    }
    
}
