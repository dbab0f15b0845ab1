using System;
using System.Collections.Generic;
using Melmedex.Asm.Services.Core.Interfaces;
using Melmedex.Asm.Services.SolverRepManagement.Interfaces;

namespace Melmedex.Asm.Services.SolverRepManagement.Sections
{
    /// <summary>
    /// Describes one section of the tree: its type, its command generators and its children.
    /// </summary>
    public class SectionNodeDescriptor
    {
        private readonly Type _sectionType;
        private readonly List<SectionNodeDescriptor> _children = new List<SectionNodeDescriptor>();
        private Type _repType;
        private IGenerateSolverCommands _commandGenerator;
        private IExecuteLiveCommands _liveCommandGenerator;
        private IGenerateSectionHeaderFooter _headerGenerator;
        private IGenerateSectionHeaderFooter _footerGenerator;

        internal SectionNodeDescriptor(Type sectionType, bool stepDependent)
        {
            _sectionType = sectionType;
            StepDependent = stepDependent;
        }

        public bool StepDependent { get; }

        /// <summary>
        /// Whether the section is shown to the user.
        /// </summary>
        public bool Exposure { get; set; } = true;

        /// <summary>
        /// Adds a child section of type T and returns its descriptor.
        /// </summary>
        public SectionNodeDescriptor AddChild<T>(bool stepDependent = true) where T : Section
        {
            var child = new SectionNodeDescriptor(typeof(T), stepDependent);
            _children.Add(child);
            return child;
        }

        /// <summary>
        /// The section handles reps of type TRep: script writes their commands, live (if given)
        /// creates them in the solver.
        /// </summary>
        public void RegisterCommandGenerator<TRep>(IGenerateSolverCommands script, IExecuteLiveCommands live = null) where TRep : ISolverRep
        {
            _repType = typeof(TRep);
            _commandGenerator = script;
            _liveCommandGenerator = live;
        }

        public void RegisterHeaderCommandGenerator(IGenerateSectionHeaderFooter header)
        {
            _headerGenerator = header;
        }

        public void RegisterFooterCommandGenerator(IGenerateSectionHeaderFooter footer)
        {
            _footerGenerator = footer;
        }

        /// <summary>
        /// Creates the section and its children for the manager, and hands the manager to the
        /// generators.
        /// </summary>
        internal Section CreateSection(SolverRepManager manager)
        {
            var section = (Section)Activator.CreateInstance(_sectionType, manager);
            section.RepType = _repType;
            section.CommandGenerator = _commandGenerator;
            section.LiveCommandGenerator = _liveCommandGenerator;
            section.HeaderGenerator = _headerGenerator;
            section.FooterGenerator = _footerGenerator;

            if (_commandGenerator != null)
                _commandGenerator.CurrentSolverRepManager = manager;
            if (_headerGenerator != null)
                _headerGenerator.SolverRepManager = manager;
            if (_footerGenerator != null)
                _footerGenerator.SolverRepManager = manager;

            foreach (SectionNodeDescriptor child in _children)
                section.Sections.Add(child.CreateSection(manager));

            return section;
        }
    }
}
