namespace Melmedex.Asm.Services.Core.Interfaces
{
    /// <summary>
    /// A solver representation: what a DTO becomes for the solver.
    /// </summary>
    public interface ISolverRep
    {
    }
}
