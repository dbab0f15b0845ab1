/*
 * Drives whole interactive sessions through KinematicSolverManager; each session is opened by a
 * Session and ended by its Dispose. The tests cover set-up, rotations and translations given by
 * value or by a dragged orientation or location, reading part transforms and increments, rollback
 * after a failed move, stored joint states, and a second session after the first. Part transforms
 * are read by solver body id (1, 2 and 3 for parts 101, 102 and 103 in the example) and checked by
 * mapping local points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ans.MotionSolver.MSolverLib.CSMotion;
using KinematicExample;
using Melmedex.Asm.Services.DataTransferObjects;
using Melmedex.Asm.Services.DataTransferObjects.Common;
using Melmedex.Asm.Services.DataTransferObjects.Connections;
using Melmedex.Asm.Services.Kinematic.CommandGenerators;
using Melmedex.Libraries.MathObjects;
using Xunit;
using static Melmedex.Asm.Services.Kinematic.Tests.Session;

namespace Melmedex.Asm.Services.Kinematic.Tests
{
    /// <summary>
    /// The interactive session, through KinematicSolverManager as the host drives it.
    /// </summary>
    public class SessionTests
    {
        /// <summary>
        /// Joint ids of the example's arm joint and slider joint, in the string form the manager
        /// takes.
        /// </summary>
        private const string Arm = "40";
        private const string Slider = "50";

        [Fact]
        public void SetUpCreatesTheModelLiveAndPartsAtRestKeepTheirModelTransforms()
        {
            PhysicsDataContainer assembly = ExampleAssembly();
            // Even without access, the model is built and each part's transform equals its model
            // transform.
            using var session = new Session(assembly, accessGranted: false);

            Dictionary<ulong, Transform4x4> transforms = session.Manager.GetPartTransforms();
            Assert.Equal(new ulong[] { 101, 102, 103 }, transforms.Keys.OrderBy(k => k));
            foreach (var part in transforms)
                AssertTransform(assembly.KinematicBodies[part.Key].PartTransform, part.Value);

            // The four bodies are the ground and the three parts, all rigid. The size is the model
            // size of the box diagonals, √Σ(hi − lo)².
            CS_System system = CS_Environment.GetDefault().System;
            Assert.Equal(4, system.Bodies.Count);
            Assert.All(system.Bodies, body => Assert.Equal(CS_Body.E_BodyType.EBT_Rigid, body.BodyType));
            Assert.Equal(3, system.Joints.Count);
            var diagonals = assembly.KinematicBodies.Values.Select(b => Math.Sqrt(b.BoxMin.Zip(b.BoxMax, (lo, hi) => (hi - lo) * (hi - lo)).Sum())).ToList();
            Assert.Equal(KinematicBodyCommandGenerator.CalculateModelSize(diagonals), system.Size, 12);
        }

        [Fact]
        public void RotationByValueTurnsTheArmAboutTheJointAxisThroughTheJointOrigin()
        {
            using var session = new Session(ExampleAssembly(), accessGranted: true);

            Assert.True(session.Manager.ApplyJointRotation(Arm, 90, "degree", "Rotation Z"));

            // The arm's centre (1, 0, 0) and tip (1.5, 0, 0) turn about Z through (0.5, 0, 0).
            Transform4x4 arm = session.Manager.GetPartTransform(2);
            AssertPoint(new[] { 0.5, 0.5, 0.0 }, Apply(arm, 0, 0, 0));
            AssertPoint(new[] { 0.5, 1.0, 0.0 }, Apply(arm, 0.5, 0, 0));
            // The increment is recorded in radians, as π/2. The ground part keeps the transform of
            // a freshly built assembly.
            Assert.Equal(Math.PI / 2, session.Manager.GetIncrementsDict(Arm, true)["Rotation Z"], 9);
            AssertTransform(AssemblyBuilder.Build().KinematicBodies[101].PartTransform, session.Manager.GetPartTransform(1));
        }

        [Fact]
        public void RotationByDraggedOrientationFindsTheDirectionAndTurnsTheArm()
        {
            using var session = new Session(ExampleAssembly(), accessGranted: true);

            // A −45° quaternion about Z reads as Rotation Z, which is −π/4 once converted to
            // radian.
            string direction = session.Manager.GetRotationDirection(Arm, AboutZ(-45), out double value, out string unit);
            Assert.Equal("Rotation Z", direction);
            Assert.Equal(-Math.PI / 4, new Melmedex.Core.Units.Quantity(value, unit).GetConvertedValue("radian"), 9);

            Assert.True(session.Manager.ApplyJointRotation(Arm, AboutZ(-45)));
            // c = √0.5 / 2 ≈ 0.354, which is 0.5·cos 45°. So the centre turns from (1, 0, 0) to
            // (0.5 + c, −c, 0).
            double c = Math.Sqrt(0.5) / 2;
            AssertPoint(new[] { 0.5 + c, -c, 0.0 }, Apply(session.Manager.GetPartTransform(2), 0, 0, 0));
        }

        [Fact]
        public void ThreeAnglesOnASphericalJointSetAllThreeRotations()
        {
            var assembly = new PhysicsDataContainer();
            AssemblyBuilder.AddGlobalFrame(assembly);
            ReferenceData basePart = AssemblyBuilder.AddPart(assembly, 101, 1, new[] { 0.0, 0.0, 0.0 }, new[] { 1.0, 0.2, 0.1 });
            ReferenceData ball = AssemblyBuilder.AddPart(assembly, 102, 2, new[] { 1.0, 0.0, 0.0 }, new[] { 0.2, 0.2, 0.2 });
            AssemblyBuilder.AddSupport(assembly, 30, basePart);
            AssemblyBuilder.AddJoint(assembly, 60, JointType.Spherical, basePart, ball, AssemblyBuilder.AddFrame(assembly, 0.5, 0.0, 0.0));
            using var session = new Session(assembly, accessGranted: true);

            Assert.True(session.Manager.ApplyJointRotation("60", 10, "degree", 20, "degree", 30, "degree"));

            // Each angle given in degrees lands, in radians, on its own rotation increment.
            Dictionary<string, double> increments = session.Manager.GetIncrementsDict("60", true);
            Assert.Equal(10 * Math.PI / 180, increments["Rotation X"], 9);
            Assert.Equal(20 * Math.PI / 180, increments["Rotation Y"], 9);
            Assert.Equal(30 * Math.PI / 180, increments["Rotation Z"], 9);
        }

        [Fact]
        public void TranslationByQuantityAndFromOldAndNewLocationMovesTheSlider()
        {
            using var session = new Session(ExampleAssembly(), accessGranted: true);

            Assert.True(session.Manager.ApplyJointTranslation(Slider, 50, "mm", "Translation X"));
            // 50 mm becomes 0.05 m along the joint's X, moving the slider origin on from (0, 0.3,
            // 0).
            AssertPoint(new[] { 0.05, 0.3, 0.0 }, Apply(session.Manager.GetPartTransform(3), 0, 0, 0));

            var from = new Point3D(0, 0.3, 0);
            var to = new Point3D(0.1, 0.3, 0);
            Assert.Equal("Translation X", session.Manager.GetTranslationDirection(Slider, from, to, out double value, out string unit));
            Assert.Equal(0.1, value, 12);
            Assert.Equal("m", unit);
            // The slider ends at 0.1, not 0.15: the old-to-new move is not added on top of the
            // earlier 50 mm.
            Assert.True(session.Manager.ApplyJointTranslation2(Slider, from, to));
            AssertPoint(new[] { 0.1, 0.3, 0.0 }, Apply(session.Manager.GetPartTransform(3), 0, 0, 0));

            // A move along no single joint axis is not sent to the solver.
            Assert.False(session.Manager.ApplyJointTranslation2(Slider, from, new Point3D(0.1, 0.4, 0)));
            // A direction of Unknown comes with a value of 0.
            Assert.Equal("Unknown", session.Manager.GetTranslationDirection(Slider, from, new Point3D(0.1, 0.4, 0), out value, out unit));
            Assert.Equal(0.0, value);
        }

        [Fact]
        public void ReadingAPartThatIsNotInTheAssemblyThrows()
        {
            using var session = new Session(ExampleAssembly(), accessGranted: false);

            // Body id 9 matches no part.
            Assert.Throws<InvalidOperationException>(() => session.Manager.GetPartTransform(9));
        }

        [Fact]
        public void AFailedMoveLeavesThePartAndRollsBackToTheLastValidIncrements()
        {
            // The support holds the only part, so turning its revolute joint fails.
            PhysicsDataContainer assembly = LockedAssembly(60);
            using var session = new Session(assembly, accessGranted: true);

            Assert.False(session.Manager.ApplyJointRotation("60", 30, "degree", "Rotation Z"));

            // The last valid increment stays 0, and the part keeps its model transform.
            Assert.Equal(0.0, session.Manager.GetIncrementsDict("60", false)["Rotation Z"], 12);
            AssertTransform(assembly.KinematicBodies[201].PartTransform, session.Manager.GetPartTransform(1));
        }

        [Fact]
        public void StoredJointStatesBecomeTheRollbackTargetAndTheOriginalIncrement()
        {
            using var session = new Session(ExampleAssembly(), accessGranted: true);
            Assert.True(session.Manager.ApplyJointRotation(Arm, 30, "degree", "Rotation Z"));
            Assert.True(session.Manager.ApplyJointTranslation(Slider, 50, "mm", "Translation X"));

            // Storing makes the current state, 30° and 50 mm, the last valid one.
            session.Manager.StoreAllJointInformation();

            Assert.Equal(Math.PI / 6, session.Manager.GetIncrementsDict(Arm, false)["Rotation Z"], 9);
            Point3D sliderOrigin = session.Manager.GetLastValidJointLocation(Slider);
            AssertPoint(new[] { 0.05, 0.3, 0.0 }, sliderOrigin.ToArray());

            // The stored increment shifts the rotation read from a dragged orientation.
            session.Manager.SetJointOriginalIncrement(Arm, true);
            // A further 10° drag then reads as 30° + 10° = 40°.
            session.Manager.GetRotationDirection(Arm, AboutZ(10), out double value, out _);
            Assert.Equal(40 * Math.PI / 180, value, 9);
        }

        [Fact]
        public void AfterEndingTheSessionASecondSetUpStartsAfresh()
        {
            PhysicsDataContainer assembly = ExampleAssembly();
            using (var first = new Session(assembly, accessGranted: true))
                Assert.True(first.Manager.ApplyJointRotation(Arm, 90, "degree", "Rotation Z"));

            // Disposing the first session cleared it, so the arm starts at rest again. The same
            // 90° turn therefore ends where the first one did, not at 180°.
            using var second = new Session(assembly, accessGranted: true);

            Assert.Equal(3, second.Manager.GetPartTransforms().Count);
            AssertPoint(new[] { 1.0, 0.0, 0.0 }, Apply(second.Manager.GetPartTransform(2), 0, 0, 0));
            Assert.True(second.Manager.ApplyJointRotation(Arm, 90, "degree", "Rotation Z"));
            AssertPoint(new[] { 0.5, 0.5, 0.0 }, Apply(second.Manager.GetPartTransform(2), 0, 0, 0));
        }

        [Fact]
        public void WithoutAnAccessKeyTheSolverRefusesEveryMove()
        {
            PhysicsDataContainer assembly = ExampleAssembly();
            using var session = new Session(assembly, accessGranted: false);

            // Each kind of move is refused, and every part keeps its model transform.
            Assert.False(session.Manager.ApplyJointRotation(Arm, 30, "degree", "Rotation Z"));
            Assert.False(session.Manager.ApplyJointTranslation(Slider, 50, "mm", "Translation X"));
            Assert.False(session.Manager.ApplyJointTranslation2(Slider, new Point3D(0, 0.3, 0), new Point3D(0.1, 0.3, 0)));

            foreach (var part in session.Manager.GetPartTransforms())
                AssertTransform(assembly.KinematicBodies[part.Key].PartTransform, part.Value);
        }
    }
}
