/*
 * Closes the preprocessing stage, reacting only to EndPreprocessingSection. In a script, it
 * appends an event named "End" that fires once the time measure exceeds 1.0, matching the 1.0 step
 * end time the header writes. In live mode, it gathers the Size of every body rep, reduces them to
 * one model size and hands that to the solver. It then signals that configuration initialisation
 * is complete.
 */
using Melmedex.Asm.Services.DataTransferObjects;
using Melmedex.Asm.Services.Kinematic.SolverReps;
using Melmedex.Asm.Services.SolverRepManagement;
using Melmedex.Asm.Services.SolverRepManagement.Interfaces;
using Melmedex.Asm.Services.SolverRepManagement.Sections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Melmedex.Asm.Services.Kinematic.CommandGenerators
{
    /// <summary>
    /// Command generator for KinematicFooterCommandGenerator, to write out the solver commands for the section
    /// </summary>
    public class KinematicFooterCommandGenerator : IGenerateSectionHeaderFooter, IExecuteLiveHeaderFooterCommands
    {
        /// <summary>
        /// Must be assigned before ExecuteLiveCommand runs on an EndPreprocessingSection. Otherwise
        /// reading it throws a NullReferenceException.
        /// </summary>
        public SolverRepManager SolverRepManager { get; set; }

        private readonly IProvideKinematicSolver _iProvideKinematicSolver;

        public KinematicFooterCommandGenerator(IProvideKinematicSolver iProvideKinematicSolver)
        {
            _iProvideKinematicSolver = iProvideKinematicSolver;
        }

        /// <summary>
        /// Writes the footer of the section to writer.
        /// </summary>
        public void Generate(Section section, TextWriter command)
        {
            // Every other section type, including the start section it is also registered on,
            // produces no footer text.
            if (section is EndPreprocessingSection)
            {
                command.WriteLine("\n# Events");
                command.WriteLine("retVal = system.FindOrCreateInternalMeasure(CS_Measure.E_MeasureType.E_Time)");
                // Takes the item at index 2 of the value returned by the previous line as the time
                // measure.
                command.WriteLine("timeMeasure = retVal[2]");
                command.WriteLine("condition = CS_Condition(CS_Condition.E_ConditionType.E_GreaterThan, timeMeasure, 1.0)");
                command.WriteLine("event = CS_EventConditionInterpolation(CS_Event.E_EventDiscontinuityType.E_End, condition)");
                command.WriteLine("event.Name = \"End\"");
                command.WriteLine("environment.AddEvent(event)");
                command.WriteLine("\n");
            }
        }

        /// <summary>
        /// Calls the respective solver API functions that mimic the operations in the script file.
        /// </summary>
        public void ExecuteLiveCommand(Section section)
        {
            if (section is EndPreprocessingSection)
            {
                // Becomes null when no PhysicsOptionData exists, and that null is passed on
                // unchanged.
                PhysicsOptionData schemeData = SolverRepManager.GetDTO<PhysicsOptionData>().FirstOrDefault();
                List<double> bodySizes = new List<double>();
                foreach (ISolverRep solverRep in SolverRepManager.GetSolverReps(schemeData))
                {
                    if(solverRep is KinematicBodyRep)
                    {
                        // Zero or tiny sizes are ignored by CalculateModelSize, so they do not
                        // affect the mean.
                        bodySizes.Add((solverRep as KinematicBodyRep)?.Size ?? 0.0);
                    }
                }

                var modelSize = KinematicBodyCommandGenerator.CalculateModelSize(bodySizes);
                // The model size is set before initialisation is declared complete. This order
                // keeps the size part of the configuration.
                _iProvideKinematicSolver.SetModelSize(modelSize);
                _iProvideKinematicSolver.ConfigurationInitialisationComplete();
            }
        }
    }
}
