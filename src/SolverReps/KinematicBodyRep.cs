using Melmedex.Asm.Services.DataTransferObjects;
using Melmedex.Asm.Services.DataTransferObjects.Connections;
using Melmedex.Asm.Services.DataTransferObjects.Proxies.Kinematic;
using Melmedex.Asm.Services.Core.Interfaces;
using Melmedex.Asm.Services.SolverRepManagement.Utilities;
using Melmedex.Libraries.MathObjects;
using Melmedex.Asm.Services.SolverRepManagement.SolverReps;


namespace Melmedex.Asm.Services.Kinematic.SolverReps
{
    /// <summary>
    /// Solver record for one rigid body; mass in kg, inertia in kg m^2 and size in m, as set by
    /// GeneratorUtilities.CreateAndAddBodyRepToDTO.
    /// </summary>
    public class KinematicBodyRep : SolverRep
    {
        public KinematicBodyRep()
        { }
        public double Mass { get; set; }

        public Point3D CenterOfMass { get; set; }

        public RotationMatrix OrientationMatrix { get; set; }

        /// <summary>
        /// Principal moments about the axes of OrientationMatrix, not about the global axes.
        /// </summary>
        public double Ixx { get; set; }
        public double Iyy { get; set; }
        public double Izz { get; set; }
        /// <summary>
        /// This property returns the DTO Id of the reference object which was used to create this body.
        /// </summary>
        public ulong ReferenceId { get; set; }
        /// <summary>
        /// This property returns the DTO Id of the part object which was used to create this body.
        /// </summary>
        public ulong PartId { get; set; }
        /// <summary>
        /// Size represents the magnitude of population represented by this body.
        /// Size can be defined as the distance between the two verticies of a bounding box for the body.(unit - m)
        /// </summary>
        public double Size { get; set; }
        /// <summary>
        /// This property returns the Solver SvWR ID of this body .
        /// </summary>
        public int SolverId { get; set ; }
    }

    public static class KinematicBodyRepExtensions
    {
        /// <summary>
        /// The body id is the solver rep id, the same number used in the script name.
        /// </summary>
        public static uint GetBodyId(this KinematicBodyRep bodyRep)
        {
            return ProvideSolverRepIdImplementation.GetSolverRepId(bodyRep);
        }


        public static string GetBodyScriptName(this KinematicBodyRep bodyRep)
        {
            // Example: a rep id of 7 gives "body7"; coordinate systems refer to bodies by this
            // name.
            return "body" + ProvideSolverRepIdImplementation.GetSolverRepId(bodyRep);
        }

    }
}
