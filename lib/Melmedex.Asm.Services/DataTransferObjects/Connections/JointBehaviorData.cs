namespace Melmedex.Asm.Services.DataTransferObjects.Connections
{
    /// <summary>
    /// The behaviour of a joint: its type and, for a general joint, its formulation.
    /// </summary>
    public class JointBehaviorData
    {
        public JointType JointType { get; set; }

        /// <summary>
        /// A GeneralJointData for a general joint; otherwise null.
        /// </summary>
        public object JointFormulation { get; set; }
    }
}
