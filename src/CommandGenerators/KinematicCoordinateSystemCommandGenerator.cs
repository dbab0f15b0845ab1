/*
 * Turns each KinematicCoordinateSystemRep into a frame attached to a body. The script path writes
 * a basis variable and an origin array, then builds the frame from the body's script variable. The
 * live path builds the same 3x3 basis, looks up the owning body's solver id and stores the id
 * returned by the provider on the rep. Joint reps later read that id. Both paths lay out the basis
 * identically: row 0 is the X axis, row 1 is Y and row 2 is Z, and each column is one component of
 * that axis.
 */
using Melmedex.Asm.Services.Core.Interfaces;
using Melmedex.Asm.Services.Kinematic.SolverReps;
using Melmedex.Asm.Services.SolverRepManagement;
using Melmedex.Asm.Services.SolverRepManagement.Interfaces;
using Melmedex.Asm.Services.SolverRepManagement.Sections;
using Melmedex.Libraries.MathObjects;
using System.Globalization;
using System.IO;

namespace Melmedex.Asm.Services.Kinematic.CommandGenerators
{
    /// <summary>
    /// Command generator for KinematicCoordinateSystemSection, to write out the solver commands for the section
    /// </summary>
    public class KinematicCoordinateSystemCommandGenerator : IGenerateSolverCommands, IExecuteLiveCommands
    {
        public SolverRepManager CurrentSolverRepManager { get; set; }
        
        private readonly IProvideKinematicSolver _iProvideKinematicSolver;

        public KinematicCoordinateSystemCommandGenerator(IProvideKinematicSolver iProvideKinematicSolver)
        {
            _iProvideKinematicSolver = iProvideKinematicSolver;
        }

        public void Generate(Section section, ISolverRep iSolverRep, TextWriter command)
        {
            // Reps of any other type produce no output.
            if (!(iSolverRep is KinematicCoordinateSystemRep csRep)) { return; }

            uint frameId = csRep.GetFrameId();
            double[] origin = csRep.Origin;

            // The name is unique per frame id, so frame 3 gets 'basis3'. Each frame's basis
            // therefore survives in the script.
            string basisName = $"basis{frameId}";
            command.WriteLine($"{basisName} = CS_Basis()");
            for (int row = 0; row < 3; row++)
            {
                var axis = csRep.Xaxis;
                if (row == 1)
                {
                    axis = csRep.Yaxis;
                }
                else if (row == 2)
                {
                    axis = csRep.Zaxis;
                }

                for (int col = 0; col < 3; col++)
                {
                    // Writes nine lines per frame. For example, Matrix[1,2] receives the Z
                    // component of the Y axis.
                    command.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}.Matrix[{1:d},{2:d}] = {3:E15}", basisName, row, col, axis[col]));
                }
            }

            // `xyz` is one shared script variable, overwritten for every frame. It works only
            // because the next line consumes it immediately.
            command.WriteLine(string.Format(CultureInfo.InvariantCulture, "xyz = Array[float](({0:E15},{1:E15},{2:E15}))", origin[0], origin[1], origin[2]));
            // Refers to the body's script variable by name, so the body lines must already have
            // been written earlier in the script.
            command.WriteLine($"{csRep.GetCoordSysScriptName()} = CS_BodyCoordinateSystem( " +
                              $"{csRep.BodyScriptName}, " +
                              "CS_BodyCoordinateSystem.E_BodyCoordinateSystemType.E_Part, xyz, " +
                              $"{basisName})");
            command.WriteLine("\n");

        }
        public void ExecuteLiveCommand(Section section, ISolverRep iSolverRep)
        {
            if (!(iSolverRep is KinematicCoordinateSystemRep csRep)) { return; }

            double[,] basis = new double[3, 3];
            for (int row = 0; row < 3; row++)
            {
                var axis = csRep.Xaxis;
                if (row == 1)
                {
                    axis = csRep.Yaxis;
                }
                else if (row == 2)
                {
                    axis = csRep.Zaxis;
                }

                for (int col = 0; col < 3; col++)
                {
                    basis[row, col] = axis[col];
                }
            }


            // Frames without a body rep pass 0 as the body id.
            var bodyRepId = csRep.BodyRep?.SolverId ?? 0;
            // Copies only the first three origin values into a new array for the solver call.
            double[] origin = { csRep.Origin[0], csRep.Origin[1], csRep.Origin[2] };

            // Joint reps read this stored id as their base or mobile frame in the live path.
            csRep.SolverId = _iProvideKinematicSolver.GenerateCoordinateSytem(basis, bodyRepId, origin);
        }
    }
}
