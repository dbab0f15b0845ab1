namespace Melmedex.Asm.Services.DataTransferObjects.Common
{
    /// <summary>
    /// A coordinate frame: origin and the three axes, in global components.
    /// </summary>
    public class ReferenceFrameData
    {
        public double OriginX { get; set; }

        public double OriginY { get; set; }

        public double OriginZ { get; set; }

        public double[] XAxis { get; set; }

        public double[] YAxis { get; set; }

        public double[] ZAxis { get; set; }

        /// <summary>
        /// True for the global frame of the assembly.
        /// </summary>
        public bool IsGlobal { get; set; }
    }
}
