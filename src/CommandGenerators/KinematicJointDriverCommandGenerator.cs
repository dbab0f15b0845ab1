using System.Globalization;
using System.IO;
using Melmedex.Asm.Services.Kinematic.SolverReps;
using Melmedex.Asm.Services.SolverRepManagement;
using Melmedex.Asm.Services.SolverRepManagement.Interfaces;
using Melmedex.Asm.Services.SolverRepManagement.Sections;

namespace Melmedex.Asm.Services.Kinematic.CommandGenerators
{
    /// <summary>
    /// Kinematic joint driver command generator class.
    /// </summary>
    public class KinematicJointDriverCommandGenerator : IGenerateSolverCommands
    {
        /// <summary>
        /// Gets or sets the current solver rep manager.
        /// </summary>
        public SolverRepManager CurrentSolverRepManager { get; set; } = null;

        /// <summary>
        /// Generates the commands from the given solver rep.
        /// </summary>
        /// <param name="section">Solver rep section.</param>
        /// <param name="iSolverRep">The interface solver rep.</param>
        /// <param name="command">Text writer.</param>
        public void Generate(Section section, Core.Interfaces.ISolverRep iSolverRep, TextWriter command)
        {
            // The direct cast throws for a rep of another type; the null check below only catches
            // a null rep.
            KinematicJointDriverRep rbdJointDriverRep = (KinematicJointDriverRep)iSolverRep;
            if (rbdJointDriverRep == null)
            {
                return;
            }

            int dofIndex = 0;
            var driverScriptName = rbdJointDriverRep.GetJointDriverScriptName();
            var driverName = "driver";

            // Create a driver component array containing a single scalar component from joint.
            command.WriteLine("driverComponents = Array.CreateInstance(int,1)\n");
            // The driver takes only the joint's first scalar component, since dofIndex is always
            // 0.
            command.WriteLine("driverComponents[0] = {0}\n", dofIndex);

            // Create the driver.
            command.WriteLine("{0} = CS_Driver({1}, driverComponents, {2})\n", driverScriptName, rbdJointDriverRep.JointScriptName, GenerateRbdJointDriverExcitationType(rbdJointDriverRep.ExcitationType));
            command.WriteLine("{0}.Name = '{1}'\n", driverScriptName, driverName);

            // Create a polynomial table with a single coefficient.
            command.WriteLine("table = CS_PolynomialTable()\n");
            command.WriteLine("coef = Array.CreateInstance(float,1)\n");
            // With one coefficient the table holds a constant, so the driven quantity stays at
            // Magnitude over time, e.g. Magnitude 2 gives 2 at every time.
            command.WriteLine(string.Format(CultureInfo.InvariantCulture, "coef[0] = {0}\n", rbdJointDriverRep.Magnitude));
            command.WriteLine("table.Initialize(1,1, coef)\n");

            // Get a handle to the measure of time of solution.
            command.WriteLine("retVal = system.FindOrCreateInternalMeasure(CS_Measure.E_MeasureType.E_Time)\n");
            // Index 2 of the returned array is taken as the time measure; the earlier entries are
            // left unused.
            command.WriteLine("timeMeasure = retVal[2]\n");

            // Set time measure and table.
            command.WriteLine("{0}.SetInputMeasure(timeMeasure)\n", driverScriptName);
            command.WriteLine("{0}.SetTable(table)\n", driverScriptName);

            // The driver is added to the environment last, after its input measure and table are
            // set.
            command.WriteLine("environment.Drivers.Add({0})\n", driverScriptName);
            command.WriteLine("\n");
        }

        /// <summary>
        /// Generate excitation type per RBD API.
        /// </summary>
        /// <param name="excitationType">Driver excitation type.</param>
        /// <returns>RBD excitation type.</returns>
        private static string GenerateRbdJointDriverExcitationType(string excitationType)
        {
            // Matching is by substring and checked in this order, so a type containing both
            // "Translation" and "Velocity" maps to position drive.
            if (excitationType.Contains("Translation") || excitationType.Contains("Rotation"))
            {
                return "CS_Driver.E_MotionType.E_Position";
            }
            else if (excitationType.Contains("Velocity") || excitationType.Contains("Omega"))
            {
                return "CS_Driver.E_MotionType.E_Velocity";
            }
            else if (excitationType.Contains("Acceleration"))
            {
                return "CS_Driver.E_MotionType.E_Acceleration";
            }

            // Empty text means the excitation type matched none of the keywords, so the CS_Driver
            // call is written with nothing in its third argument.
            return string.Empty;
        }
    }
}
