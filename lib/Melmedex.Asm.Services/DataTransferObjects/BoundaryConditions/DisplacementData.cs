using Melmedex.Asm.Services.DataTransferObjects.Common;

namespace Melmedex.Asm.Services.DataTransferObjects.BoundaryConditions
{
    /// <summary>
    /// A prescribed displacement of the referenced part, by components or by a vector.
    /// </summary>
    public class DisplacementData
    {
        public uint Id { get; set; }

        public ReferenceFrameData ReferenceFrame { get; set; }

        /// <summary>
        /// When true, the frame's origin is moved to OriginatingPoint.
        /// </summary>
        public bool AppliedRemotely { get; set; }

        public PointData OriginatingPoint { get; set; }

        public LocationData Location { get; set; }

        public DisplacementType Specify { get; set; }

        public ExpressionData TranslationX { get; set; }

        public ExpressionData TranslationY { get; set; }

        public ExpressionData TranslationZ { get; set; }

        public ExpressionData RotationX { get; set; }

        public ExpressionData RotationY { get; set; }

        public ExpressionData RotationZ { get; set; }

        /// <summary>
        /// The vector, when Specify is Vector.
        /// </summary>
        public VectorData Vector { get; set; }

        /// <summary>
        /// True when the vector is a rotation rather than a translation.
        /// </summary>
        public bool IsAngular { get; set; }
    }
}
