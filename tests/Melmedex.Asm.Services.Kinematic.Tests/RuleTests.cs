/*
 * Checks the module's small rules, each through one public call: unit conversion and the user unit
 * system, finding a translation direction in a joint frame, a dof's index among a joint's free
 * dofs, the model size from body sizes, and when a displacement leaves a dof free. The joint tests
 * share the frame that Joint builds, so each expected direction follows from that frame alone. The
 * unit test changes a setting that UnitsManager reads globally, and restores it before it returns.
 */
using System;
using System.Collections.Generic;
using Melmedex.Asm.Services.DataTransferObjects.BoundaryConditions;
using Melmedex.Asm.Services.DataTransferObjects.Common;
using Melmedex.Asm.Services.DataTransferObjects.Connections;
using Melmedex.Asm.Services.Kinematic.CommandGenerators;
using Melmedex.Asm.Services.Kinematic.SolverRepGenerator;
using Melmedex.Core.Units;
using Melmedex.Libraries.MathObjects;
using Xunit;

namespace Melmedex.Asm.Services.Kinematic.Tests
{
    /// <summary>
    /// The rules the module rests on: units, direction finding, dof indices, model size and
    /// displacement dofs.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Builds joint 1 of the given type. Formulation carries the GeneralJointData flags in the
        /// General-joint test and is null elsewhere.
        /// </summary>
        private static JointData Joint(JointType type, object formulation = null)
        {
            return new JointData
            {
                Id = 1,
                JointBehaviorData = new JointBehaviorData { JointType = type, JointFormulation = formulation },
                // A frame at (1, 2, 0) turned 90 degrees about Z: local X is global Y.
                BaseReferenceFrame = new ReferenceFrameData { OriginX = 1, OriginY = 2, XAxis = new[] { 0.0, 1.0, 0.0 }, YAxis = new[] { -1.0, 0.0, 0.0 }, ZAxis = new[] { 0.0, 0.0, 1.0 } },
            };
        }

        [Fact]
        public void QuantitiesConvertWithinOneDimensionAndTheUserUnitFollowsTheManager()
        {
            // 50 mm is 0.05 m and 180 degree is π radian. Converting across dimensions (m to kg)
            // throws ArgumentException, and so does converting from a unit the converter does not
            // know.
            Assert.Equal(0.05, new Quantity(50, "mm").GetConvertedValue("m"), 12);
            Assert.Equal(Math.PI, new Quantity(180, "degree").GetConvertedValue("radian"), 12);
            Assert.Throws<ArgumentException>(() => new Quantity(1, "m").GetConvertedValue("kg"));
            Assert.Throws<ArgumentException>(() => new Quantity(1, "furlong").GetConvertedValue("m"));

            // Setting UserUnitSystem on a manager changes what the static UnitsManager returns: SI
            // gives m for Length, and an unknown system makes the lookup throw.
            var manager = new KinematicSolverRepManager { UserUnitSystem = "SI" };
            Assert.Equal("m", UnitsManager.GetUserUnitForQuantity("Length"));
            manager.UserUnitSystem = "Unknown";
            Assert.Throws<ArgumentException>(() => UnitsManager.GetUserUnitForQuantity("Length"));
            // Puts SI back, because the setting outlives this test and later tests read user units
            // through it.
            manager.UserUnitSystem = "SI";
        }

        [Fact]
        public void TranslationDirectionsAreFoundAlongTheJointFrameAxes()
        {
            // In Joint's frame, local X is global +Y and local Y is global −X. So (1, 2.5, 0) −
            // (1, 2, 0) = (0, 0.5, 0) lies on local X, and (0.5, 2, 0) − origin = (−0.5, 0, 0)
            // lies on local +Y.
            var joint = new KinematicSolverJointInformation(Joint(JointType.Cylindrical), new KinematicSolverRepManager { UserUnitSystem = "SI" });
            var origin = new Point3D(1, 2, 0);

            Assert.Equal("Translation X", joint.GetLocalTranslationDirection(origin, new Point3D(1, 2.5, 0)));
            Assert.Equal("Translation Y", joint.GetLocalTranslationDirection(origin, new Point3D(0.5, 2, 0)));
            // The one-point overload measures from the frame origin, so (0, 0, 0.3) lies on local
            // Z. A diagonal move, or no move at all, gives Unknown.
            Assert.Equal("Translation Z", joint.GetLocalTranslationDirection(new Point3D(1, 2, 0.3)));
            Assert.Equal("Unknown", joint.GetLocalTranslationDirection(origin, new Point3D(1.5, 2.5, 0)));
            Assert.Equal("Unknown", joint.GetLocalTranslationDirection(origin, origin));

            // The 0.5 offset along local X comes back as 0.5 in m, the SI length unit.
            Quantity translation = joint.GetDirectionalTranslation("Translation X", new Point3D(1, 2.5, 0));
            Assert.Equal(0.5, translation.Value, 12);
            Assert.Equal("m", translation.Unit);
        }

        /// <summary>
        /// The expected index counts the joint type's free dofs before the named one, with
        /// translations ahead of rotations. For example, Planar's Rotation Z is 2 after two
        /// translations, and Bushing's Rotation X is 3 after three.
        /// </summary>
        [Theory]
        [InlineData(JointType.Revolute, "Rotation Z", 0)]
        [InlineData(JointType.Cylindrical, "Rotation Z", 1)]
        [InlineData(JointType.Translational, "Translation X", 0)]
        [InlineData(JointType.Slot, "Rotation Y", 2)]
        [InlineData(JointType.Universal, "Rotation Z", 1)]
        [InlineData(JointType.Spherical, "Rotation Z", 2)]
        [InlineData(JointType.Planar, "Rotation Z", 2)]
        [InlineData(JointType.Bushing, "Rotation X", 3)]
        public void DofIndicesCountTheFreeDofsOfTheJointType(JointType type, string dofName, int index)
        {
            var joint = new KinematicSolverJointInformation(Joint(type), new KinematicSolverRepManager());

            Assert.Equal(index, joint.GetDofIndex(dofName));
        }

        [Fact]
        public void DofIndicesOfAGeneralJointFollowItsFlagsAndAFixedDofHasNone()
        {
            // oneAxis frees only Translation Z and rotation about Y, so they take indices 0 and 1,
            // and Rotation X is no dof of it. allAxes frees all three rotations, which take 0 to
            // 2.
            var manager = new KinematicSolverRepManager();
            var oneAxis = new KinematicSolverJointInformation(Joint(JointType.General, new GeneralJointData
            {
                TranslationZ = GeneralJointData.TranslationalDOFBehavior.Free,
                Rotation = GeneralJointData.RotationalDOFBehavior.FreeY,
            }), manager);
            var allAxes = new KinematicSolverJointInformation(Joint(JointType.General, new GeneralJointData
            {
                Rotation = GeneralJointData.RotationalDOFBehavior.Free,
            }), manager);

            Assert.Equal(0, oneAxis.GetDofIndex("Translation Z"));
            Assert.Equal(1, oneAxis.GetDofIndex("Rotation Y"));
            Assert.Throws<KeyNotFoundException>(() => oneAxis.GetDofIndex("Rotation X"));
            Assert.Equal(new[] { 0, 1, 2 }, new[] { allAxes.GetDofIndex("Rotation X"), allAxes.GetDofIndex("Rotation Y"), allAxes.GetDofIndex("Rotation Z") });
            // A fixed joint has no free dof, so any name misses.
            Assert.Throws<KeyNotFoundException>(() => new KinematicSolverJointInformation(Joint(JointType.Fixed), manager).GetDofIndex("Rotation Z"));
        }

        [Fact]
        public void ModelSizeIsTheGeometricMeanOfTheBodySizesThatCount()
        {
            // Zero sizes are left out: √(0.1·10) = 1 and √(2·8) = 4. An empty list gives 1.0.
            Assert.Equal(1.0, KinematicBodyCommandGenerator.CalculateModelSize(new List<double> { 0.1, 10, 0 }), 12);
            Assert.Equal(4.0, KinematicBodyCommandGenerator.CalculateModelSize(new List<double> { 2, 8 }), 12);
            Assert.Equal(1.0, KinematicBodyCommandGenerator.CalculateModelSize(new List<double>()));
        }

        [Fact]
        public void DisplacementDofsAreFreeWhenMarkedFreeOrNonZero()
        {
            var generator = new KinematicDisplacementRepGenerator(new KinematicSolverRepManager());
            ExpressionData Value(double value) => new ExpressionData { Quantity = new QuantityData { Value = value } };
            var free = Value(0.3);
            // A dof counts as free when its expression has a function whose domain field variable
            // is Free, whatever its number. So Translation X is free at 0.3, Translation Y is
            // fixed at 0, and Translation Z is free because it is non-zero at 0.01.
            free.Function = new FunctionData { Expressions = { new FunctionExpressionData { Domains = { new DomainData { FieldVariable = "Free" } } } } };
            var components = new DisplacementData { Specify = DisplacementType.Components, TranslationX = free, TranslationY = Value(0), TranslationZ = Value(0.01) };

            Assert.True(generator.IsDofFreeOrNonZero(components, "Translation X"));
            Assert.False(generator.IsDofFreeOrNonZero(components, "Translation Y"));
            Assert.True(generator.IsDofFreeOrNonZero(components, "Translation Z"));

            // Rotation dofs of an angular vector displacement are judged by its magnitude: 0 fixes
            // Rotation Y and 0.2 frees it. A translation dof stays fixed because the vector is
            // angular.
            var zeroRotation = new DisplacementData { Specify = DisplacementType.Vector, IsAngular = true, Vector = new VectorData { DefineBy = VectorDefineBy.Vector, Magnitude = Value(0) } };
            Assert.False(generator.IsDofFreeOrNonZero(zeroRotation, "Rotation Y"));
            zeroRotation.Vector.Magnitude = Value(0.2);
            Assert.True(generator.IsDofFreeOrNonZero(zeroRotation, "Rotation Y"));
            Assert.False(generator.IsDofFreeOrNonZero(zeroRotation, "Translation Y"));
        }
    }
}
