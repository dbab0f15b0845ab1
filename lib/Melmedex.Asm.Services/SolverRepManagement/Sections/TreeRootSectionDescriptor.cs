using System.Collections.Generic;

namespace Melmedex.Asm.Services.SolverRepManagement.Sections
{
    /// <summary>
    /// The definition of a section tree, from which a manager's sections are created.
    /// </summary>
    public class TreeRootSectionDescriptor
    {
        private readonly List<SectionNodeDescriptor> _children = new List<SectionNodeDescriptor>();

        /// <summary>
        /// Adds a root section of type T and returns its descriptor.
        /// </summary>
        public SectionNodeDescriptor AddChild<T>(bool stepDependent = true) where T : Section
        {
            var child = new SectionNodeDescriptor(typeof(T), stepDependent);
            _children.Add(child);
            return child;
        }

        /// <summary>
        /// Replaces the manager's root sections with new sections built from this tree, and
        /// hands the manager to every registered generator.
        /// </summary>
        public void CreateSections(SolverRepManager manager)
        {
            manager.RootSections.Clear();
            foreach (SectionNodeDescriptor child in _children)
                manager.RootSections.Add(child.CreateSection(manager));
        }
    }
}
