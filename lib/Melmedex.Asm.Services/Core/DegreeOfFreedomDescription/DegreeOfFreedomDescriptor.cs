using System.Collections.Generic;

namespace Melmedex.Asm.Services.Core.DegreeOfFreedomDescription
{
    /// <summary>
    /// A node of a degree-of-freedom tree: a named group, or a single dof such as "Rotation Z".
    /// </summary>
    public class DegreeOfFreedomDescriptor
    {
        public string EngineeringName { get; set; }

        public List<DegreeOfFreedomDescriptor> DegreesOfFreedom { get; set; } = new List<DegreeOfFreedomDescriptor>();
    }
}
