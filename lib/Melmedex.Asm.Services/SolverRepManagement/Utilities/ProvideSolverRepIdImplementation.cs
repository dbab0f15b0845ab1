using Melmedex.Asm.Services.Core.Interfaces;
using Melmedex.Asm.Services.SolverRepManagement.SolverReps;

namespace Melmedex.Asm.Services.SolverRepManagement.Utilities
{
    /// <summary>
    /// Reads a rep's id.
    /// </summary>
    public static class ProvideSolverRepIdImplementation
    {
        /// <summary>
        /// The id the rep was created with.
        /// </summary>
        public static uint GetSolverRepId(ISolverRep solverRep)
        {
            return ((SolverRep)solverRep).SolverRepId;
        }
    }
}
