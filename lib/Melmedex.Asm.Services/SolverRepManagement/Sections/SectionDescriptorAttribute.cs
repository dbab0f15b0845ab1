/*
 * Attribute for classes only, carrying a section's step dependence, name, label and description as
 * settable metadata.
 */
using System;

namespace Melmedex.Asm.Services.SolverRepManagement.Sections
{
    /// <summary>
    /// Describes a section class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SectionDescriptorAttribute : Attribute
    {
        /// <summary>
        /// Defaults to false, unlike the stepDependent argument of AddChild, which defaults to
        /// true.
        /// </summary>
        public bool StepDependent { get; set; }

        public string Name { get; set; }

        public string Label { get; set; }

        public string Description { get; set; }
    }
}
