using Melmedex.Asm.Services.DataTransferObjects.Common;

namespace Melmedex.Asm.Services.DataTransferObjects.Proxies.Kinematic
{
    /// <summary>
    /// Geometric properties of a part's body, found by its reference id.
    /// </summary>
    public class KinematicBodyData
    {
        /// <summary>
        /// Volume in m³.
        /// </summary>
        public QuantityData Volume { get; set; }

        /// <summary>
        /// Corners of the bounding box (x, y, z).
        /// </summary>
        public double[] BoxMin { get; set; }

        public double[] BoxMax { get; set; }

        /// <summary>
        /// Principal moments of inertia per unit density, about PrincipleXAxis/Y/Z.
        /// </summary>
        public QuantityData MomentOfInertiaX { get; set; }

        public QuantityData MomentOfInertiaY { get; set; }

        public QuantityData MomentOfInertiaZ { get; set; }

        /// <summary>
        /// Principal axes of inertia, in global components.
        /// </summary>
        public double[] PrincipleXAxis { get; set; }

        public double[] PrincipleYAxis { get; set; }

        public double[] PrincipleZAxis { get; set; }

        /// <summary>
        /// The part's 4x4 model transform [R t; 0 1].
        /// </summary>
        public double[,] PartTransform { get; set; }
    }
}
