using System;
using System.IO;
using System.Linq;
using Ans.MotionSolver.MSolverLib.CSMotion;
using KinematicExample;
using Melmedex.Asm.Services.DataTransferObjects;
using Melmedex.Asm.Services.DataTransferObjects.Common;
using Melmedex.Asm.Services.Kinematic;
using Melmedex.Libraries.MathObjects;
using Xunit;

// The manager is a singleton and the solver environment is static: tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Melmedex.Asm.Services.Kinematic.Tests
{
    /// <summary>
    /// One interactive session as the host runs it; disposing ends it. Access to the solver is
    /// granted only when a test asks for it.
    /// </summary>
    public sealed class Session : IDisposable
    {
        public KinematicSolverManager Manager { get; } = KinematicSolverManager.Instance();

        public Session(PhysicsDataContainer assembly, bool accessGranted)
        {
            CS_Environment.AccessGranted = accessGranted;
            Manager.CreateSolverRepManager(assembly);
            Manager.InitializeSolverRepManager("SI", "SI");
            Manager.InteractiveJointConfigurationInitialisation(Directory.CreateTempSubdirectory().FullName);
        }

        public void Dispose()
        {
            Manager.ConfigurationComplete();
            Manager.ClearInitializations();
            CS_Environment.AccessGranted = false;
        }

        /// <summary>
        /// The example's assembly, with the principal axes of the arm and the slider turned about
        /// Z, so that body frames differ from the global axes.
        /// </summary>
        public static PhysicsDataContainer ExampleAssembly()
        {
            PhysicsDataContainer assembly = AssemblyBuilder.Build();
            foreach (ulong referenceId in new ulong[] { 102, 103 })
            {
                var body = assembly.KinematicBodies[referenceId];
                double c = Math.Cos(Math.PI / 6), s = Math.Sin(Math.PI / 6);
                body.PrincipleXAxis = new[] { c, s, 0.0 };
                body.PrincipleYAxis = new[] { -s, c, 0.0 };
            }
            return assembly;
        }

        /// <summary>
        /// A part held by a support and also jointed to ground by a revolute joint about Z.
        /// </summary>
        public static PhysicsDataContainer LockedAssembly(uint jointId)
        {
            var assembly = new PhysicsDataContainer();
            AssemblyBuilder.AddGlobalFrame(assembly);
            ReferenceData part = AssemblyBuilder.AddPart(assembly, 201, 1, new[] { 1.0, 0.0, 0.0 }, new[] { 0.4, 0.2, 0.1 });
            AssemblyBuilder.AddSupport(assembly, 30, part);
            AssemblyBuilder.AddJoint(assembly, jointId, Melmedex.Asm.Services.DataTransferObjects.Connections.JointType.Revolute, null, part, AssemblyBuilder.AddFrame(assembly, 1.0, 0.0, 0.0));
            return assembly;
        }

        public static double[] Apply(Transform4x4 transform, double x, double y, double z)
        {
            RotationMatrix r = transform.GetRotationMatrix();
            Vector3D t = transform.GetTranslationVector();
            return new[]
            {
                r[0] * x + r[1] * y + r[2] * z + t.X,
                r[3] * x + r[4] * y + r[5] * z + t.Y,
                r[6] * x + r[7] * y + r[8] * z + t.Z,
            };
        }

        public static void AssertPoint(double[] expected, double[] actual)
        {
            for (int i = 0; i < 3; i++)
                Assert.Equal(expected[i], actual[i], 9);
        }

        /// <summary>
        /// The transform equals the 4x4 model transform (rotation and translation).
        /// </summary>
        public static void AssertTransform(double[,] expected, Transform4x4 actual)
        {
            RotationMatrix r = actual.GetRotationMatrix();
            Vector3D t = actual.GetTranslationVector();
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                    Assert.Equal(expected[i, j], r[3 * i + j], 9);
                Assert.Equal(expected[i, 3], t[i], 9);
            }
        }

        public static Quaternion AboutZ(double degrees)
        {
            double half = degrees * Math.PI / 360;
            return new Quaternion(Math.Cos(half), 0, 0, Math.Sin(half));
        }
    }
}
