using System;
using System.Collections.Generic;
using System.IO;
using Melmedex.Asm.Services.Core.Interfaces;
using Melmedex.Asm.Services.SolverRepManagement.Interfaces;

namespace Melmedex.Asm.Services.SolverRepManagement.Sections
{
    /// <summary>
    /// A node of the solver section tree. It handles the reps of one registered type with its
    /// command generators, and has child sections.
    /// </summary>
    public class Section
    {
        public Section(SolverRepManager solverRepManager)
        {
            SolverRepManager = solverRepManager;
        }

        /// <summary>
        /// The manager the section was created for.
        /// </summary>
        public SolverRepManager SolverRepManager { get; }

        /// <summary>
        /// The child sections, in order.
        /// </summary>
        public List<Section> Sections { get; } = new List<Section>();

        // Set by the section tree descriptor when it creates the section.
        internal Type RepType { get; set; }
        internal IGenerateSolverCommands CommandGenerator { get; set; }
        internal IExecuteLiveCommands LiveCommandGenerator { get; set; }
        internal IGenerateSectionHeaderFooter HeaderGenerator { get; set; }
        internal IGenerateSectionHeaderFooter FooterGenerator { get; set; }

        /// <summary>
        /// Resets the section's own state; the base has none.
        /// </summary>
        public virtual void Clean()
        {
        }

        /// <summary>
        /// Creates in the solver each rep of the registered type, in order, then runs the live
        /// footer if there is one.
        /// </summary>
        public void ExecuteLiveCommands(IEnumerable<ISolverRep> solverReps)
        {
            if (LiveCommandGenerator != null)
            {
                foreach (ISolverRep solverRep in solverReps)
                {
                    if (RepType.IsInstanceOfType(solverRep))
                        LiveCommandGenerator.ExecuteLiveCommand(this, solverRep);
                }
            }

            if (FooterGenerator is IExecuteLiveHeaderFooterCommands liveFooter)
                liveFooter.ExecuteLiveCommand(this);
        }

        /// <summary>
        /// Writes the header, one block per rep of the registered type, then the footer.
        /// </summary>
        public void GenerateCommands(IEnumerable<ISolverRep> solverReps, TextWriter writer)
        {
            HeaderGenerator?.Generate(this, writer);

            if (CommandGenerator != null)
            {
                foreach (ISolverRep solverRep in solverReps)
                {
                    if (RepType.IsInstanceOfType(solverRep))
                        CommandGenerator.Generate(this, solverRep, writer);
                }
            }

            FooterGenerator?.Generate(this, writer);
        }
    }
}
