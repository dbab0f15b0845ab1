using Melmedex.Asm.Services.Core.Interfaces;
using Melmedex.Asm.Services.DataTransferObjects.Connections;
using Melmedex.Asm.Services.SolverRepManagement.SolverReps;
using Melmedex.Asm.Services.SolverRepManagement.Utilities;
using Melmedex.Libraries.MathObjects;

namespace Melmedex.Asm.Services.Kinematic.SolverReps
{
    /// <summary>
    /// Solver record for a reference frame; new instances are global and not attached to any body.
    /// </summary>
    public class KinematicCoordinateSystemRep : SolverRep
    {
        public KinematicCoordinateSystemRep()
        {
            // Global stays the frame type unless a caller sets another one.
            FrameType = CoordinateSystemType.Global;
            BodyRep = null;
        }
        /// <summary>
        /// This property specifies whether the frame uses Global , Local, Global_Offset or Local_Offset axis vectors
        /// </summary>
        public CoordinateSystemType FrameType { get; set; }

        /// <summary>
        /// This property returns the x-Axis of the coordinate system.
        /// </summary>
        public Vector3D Xaxis { get; set; }
        /// <summary>
        /// This property returns the y-Axis of the coordinate system.
        /// </summary>
        public Vector3D Yaxis { get; set; }
        /// <summary>
        /// This property returns the z-Axis of the coordinate system.
        /// </summary>
        public Vector3D Zaxis { get; set; }

        /// <summary>
        /// This property returns the 3-component vector that declares the origin point of the reference frame.
        /// </summary>
        public double[] Origin { get; set; }

        /// <summary>
        /// This property returns the name of the body to which this coordinate system should be attached to.
        /// </summary>
        public string BodyScriptName { get; set; }

        /// <summary>
        /// Only applicable for Primitive Joint Coordinate Systems
        /// </summary>
        public KinematicBodyRep BodyRep { get; set; }

        /// <summary>
        /// This property returns the SvWR ID of the solver object .
        /// </summary>
        public int SolverId { get; set; }

    }
    /// <summary>
    /// Id and script name come from the same solver rep id, so they always match.
    /// </summary>
    public static class KinematicCoordinateSystemRepExtensions
    {
        public static uint GetFrameId(this KinematicCoordinateSystemRep referenceFrameRep)
        {
            return ProvideSolverRepIdImplementation.GetSolverRepId(referenceFrameRep);
        }

        public static string GetCoordSysScriptName(this KinematicCoordinateSystemRep refFrameRep)
        {
            // Example: rep id 12 gives "coordSys12"; joints refer to frames by this name.
            return "coordSys" + ProvideSolverRepIdImplementation.GetSolverRepId(refFrameRep);
        }
    }
}
