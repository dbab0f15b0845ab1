using System.Collections.Generic;

namespace Melmedex.Asm.Services.Core.Interfaces
{
    /// <summary>
    /// Makes the solver representations of one kind of DTO.
    /// </summary>
    public interface IGenerateSolverRep
    {
        /// <summary>
        /// Makes the reps of the given DTO.
        /// </summary>
        void Generate(object dto);

        /// <summary>
        /// The reps this generator is responsible for.
        /// </summary>
        IEnumerable<ISolverRep> GetSolverReps();
    }
}
