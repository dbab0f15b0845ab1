using System.Linq;
using Melmedex.Asm.Services.DataTransferObjects;
using Melmedex.Asm.Services.DataTransferObjects.Common;
using Melmedex.Asm.Services.DataTransferObjects.Proxies.Kinematic;

namespace Melmedex.Asm.Services.SolverRepManagement.Utilities
{
    /// <summary>
    /// Look-ups in a manager's DTOs.
    /// </summary>
    public static class GeneralUtilities
    {
        /// <summary>
        /// The global reference frame; null when there is none.
        /// </summary>
        public static ReferenceFrameData GetGlobalReferenceFrame(SolverRepManager solverRepManager)
        {
            return solverRepManager.GetDTO<ReferenceFrameData>().FirstOrDefault(frame => frame.IsGlobal);
        }

        /// <summary>
        /// The density (kg/m³) of the material assigned to the reference; 0 when none is.
        /// </summary>
        public static double GetRefDensity(SolverRepManager solverRepManager, ulong referenceId)
        {
            MaterialAssignmentData material = solverRepManager.DtoScope.MaterialAssignments.Values
                .FirstOrDefault(m => m.Location.References.Any(r => r.ReferenceId == referenceId));
            return material == null ? 0.0 : material.Density;
        }

        /// <summary>
        /// The 4x4 model transform of the referenced part, from its body proxy.
        /// </summary>
        public static double[,] GetPartTransform(SolverRepManager solverRepManager, ReferenceData reference)
        {
            return solverRepManager.DtoScope.KinematicBodies[reference.ReferenceId].PartTransform;
        }
    }
}
