using System;
using Melmedex.Asm.Services.Core.DegreeOfFreedomDescription;
using Melmedex.Asm.Services.DataTransferObjects.Connections;

namespace Melmedex.Asm.Services.SolverRepManagement
{
    /// <summary>
    /// The free degrees of freedom of each joint type.
    /// </summary>
    public class DegreeOfFreedomUtility
    {
        /// <summary>
        /// A tree whose root is named after the joint type and whose children are its free dofs,
        /// in the order Translation X, Y, Z, Rotation X, Y, Z. Fixed and General have none (a
        /// general joint's dofs come from its own formulation).
        /// </summary>
        public DegreeOfFreedomDescriptor GetDegreeOfFreedomDescriptorFromJointType(JointType jointType)
        {
            var root = new DegreeOfFreedomDescriptor { EngineeringName = jointType.ToString() };
            foreach (string name in FreeDofNames(jointType))
                root.DegreesOfFreedom.Add(new DegreeOfFreedomDescriptor { EngineeringName = name });
            return root;
        }

        private static string[] FreeDofNames(JointType jointType)
        {
            switch (jointType)
            {
                case JointType.Revolute:
                    return new[] { "Rotation Z" };
                case JointType.Cylindrical:
                    return new[] { "Translation Z", "Rotation Z" };
                case JointType.Translational:
                    return new[] { "Translation X" };
                case JointType.Slot:
                    return new[] { "Translation X", "Rotation X", "Rotation Y", "Rotation Z" };
                case JointType.Universal:
                    return new[] { "Rotation X", "Rotation Z" };
                case JointType.Spherical:
                    return new[] { "Rotation X", "Rotation Y", "Rotation Z" };
                case JointType.Planar:
                    return new[] { "Translation X", "Translation Y", "Rotation Z" };
                case JointType.Bushing:
                    return new[] { "Translation X", "Translation Y", "Translation Z", "Rotation X", "Rotation Y", "Rotation Z" };
                default:
                    return Array.Empty<string>();
            }
        }
    }
}
