namespace Melmedex.Asm.Services.DataTransferObjects.Connections
{
    /// <summary>
    /// Formulation of a general joint: which of its degrees of freedom are free.
    /// </summary>
    public class GeneralJointData
    {
        /// <summary>
        /// Behaviour of one translational degree of freedom.
        /// </summary>
        public enum TranslationalDOFBehavior
        {
            Fixed,
            Free
        }

        /// <summary>
        /// Behaviour of the three rotations together: none, one axis, or all three.
        /// </summary>
        public enum RotationalDOFBehavior
        {
            Fixed,
            FreeX,
            FreeY,
            FreeZ,
            Free
        }

        public TranslationalDOFBehavior TranslationX { get; set; }

        public TranslationalDOFBehavior TranslationY { get; set; }

        public TranslationalDOFBehavior TranslationZ { get; set; }

        public RotationalDOFBehavior Rotation { get; set; }
    }
}
