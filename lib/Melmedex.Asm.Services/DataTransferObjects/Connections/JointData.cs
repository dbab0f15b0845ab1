using Melmedex.Asm.Services.DataTransferObjects.Common;

namespace Melmedex.Asm.Services.DataTransferObjects.Connections
{
    /// <summary>
    /// A joint between base parts (Location1, or ground when IsGrounded) and mobile parts (Location2).
    /// </summary>
    public class JointData
    {
        public uint Id { get; set; }

        public JointBehaviorData JointBehaviorData { get; set; }

        public LocationData Location1 { get; set; }

        public LocationData Location2 { get; set; }

        public bool IsGrounded { get; set; }

        /// <summary>
        /// The joint's frame, given in global components.
        /// </summary>
        public ReferenceFrameData BaseReferenceFrame { get; set; }

        /// <summary>
        /// The host's interactive control of the joint; null when it has none.
        /// </summary>
        public object InteractiveJointCtrl { get; set; }
    }
}
