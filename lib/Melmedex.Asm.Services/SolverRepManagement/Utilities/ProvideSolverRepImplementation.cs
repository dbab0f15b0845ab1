using System.Collections.Generic;
using System.Linq;

namespace Melmedex.Asm.Services.SolverRepManagement.Utilities
{
    /// <summary>
    /// Finds a DTO's reps of one type.
    /// </summary>
    public static class ProvideSolverRepImplementation
    {
        /// <summary>
        /// The reps of type T made for the DTO, in creation order.
        /// </summary>
        public static IEnumerable<T> GetSolverReps<T>(SolverRepManager solverRepManager, object dto)
        {
            return solverRepManager.GetSolverReps(dto).OfType<T>();
        }
    }
}
