/*
 * A solver rep that holds a single acceleration vector, with an extension that reads its id from
 * the shared id provider.
 */
using Melmedex.Asm.Services.Core.Interfaces;
using Melmedex.Asm.Services.SolverRepManagement.SolverReps;
using Melmedex.Asm.Services.SolverRepManagement.Utilities;
using Melmedex.Libraries.MathObjects;


namespace Melmedex.Asm.Services.Kinematic.SolverReps
{
    public class KinematicInertiaLoadRep: SolverRep
    {
        public KinematicInertiaLoadRep(){}
        public Vector3D Acceleration { get; set; }
    }

    public static class KinematicInertiaLoadRepExtensions
    {
        /// <summary>
        /// Delegates to ProvideSolverRepIdImplementation, like the id helpers of the other rep
        /// types.
        /// </summary>
        public static uint GetInertiaLoadId(this KinematicInertiaLoadRep inertiaLoadRep)
        {
            return ProvideSolverRepIdImplementation.GetSolverRepId(inertiaLoadRep);
        }
    }
}
