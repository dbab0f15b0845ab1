using Melmedex.Asm.Services.Core.Interfaces;

namespace Melmedex.Asm.Services.SolverRepManagement.SolverReps
{
    /// <summary>
    /// Base of the solver reps; carries the id the rep was created with.
    /// </summary>
    public class SolverRep : ISolverRep
    {
        public uint SolverRepId { get; set; }
    }
}
