/*
 * Checks the solver input script that Program.WriteSolverInputScript writes for an assembly, by
 * searching its text. The tests cover the object counts, the statement for each joint, the order
 * of the sections, numbers that do not depend on the current culture, joint names for a joint
 * spanning several parts, and which supports, contacts and displacements become joints. Script and
 * Count are the shared helpers, and each test builds its own assembly.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using KinematicExample;
using Melmedex.Asm.Services.DataTransferObjects;
using Melmedex.Asm.Services.DataTransferObjects.BoundaryConditions;
using Melmedex.Asm.Services.DataTransferObjects.Common;
using Melmedex.Asm.Services.DataTransferObjects.Connections;
using Xunit;

namespace Melmedex.Asm.Services.Kinematic.Tests
{
    /// <summary>
    /// The full-solve input script, written through the section tree as the host writes it.
    /// </summary>
    public class ScriptTests
    {
        private static string Script(PhysicsDataContainer assembly)
        {
            var writer = new StringWriter();
            Program.WriteSolverInputScript(assembly, writer);
            return writer.ToString();
        }

        /// <summary>
        /// Counts literal occurrences. Regex.Escape is needed because the searched texts hold '('
        /// and other regex characters.
        /// </summary>
        private static int Count(string script, string text)
        {
            return Regex.Matches(script, Regex.Escape(text)).Count;
        }

        [Fact]
        public void TheScriptHoldsEveryBodyFrameAndJointInSectionOrder()
        {
            string script = Script(AssemblyBuilder.Build());

            // The example gives three bodies, three joints and two coordinate systems per joint.
            // The fixed joint's first frame lies on ground.
            Assert.Equal(3, Count(script, "= CS_Body()"));
            Assert.Equal(6, Count(script, "= CS_BodyCoordinateSystem("));
            Assert.Contains("revoluteJoint1 = CS_RevoluteJoint(coordSys1, parentMask, coordSys2, childMask)", script);
            Assert.Contains("translationalJoint2 = CS_TranslationalJoint(coordSys3, coordSys4)", script);
            Assert.Contains("fixedJoint3 = CS_FixedJoint(coordSys5, parentMask, coordSys6, childMask)", script);
            Assert.Contains("coordSys5 = CS_BodyCoordinateSystem( ground,", script);
            // IndexOf finds the first occurrence of each marker. None may be missing, and the
            // positions must already be in ascending order, which pins the order of the sections.
            int[] order = new[] { "environment = CS_Environment.GetDefault()", "body1 = CS_Body()", "coordSys1 =", "revoluteJoint1 =", "# Define Inertia Loads", "# Define Joint Drivers", "# Events" }
                .Select(text => script.IndexOf(text)).ToArray();
            Assert.DoesNotContain(-1, order);
            Assert.Equal(order.OrderBy(i => i), order);

            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE writes a decimal comma. A comma between a digit and fifteen digits before E
            // would therefore mean a number was formatted with the current culture. The finally
            // block restores the culture for the tests that follow.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.DoesNotMatch(@"\d,\d{15}E", Script(AssemblyBuilder.Build()));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AJointOnSeveralPartsGivesEachPairItsOwnJointId()
        {
            var assembly = new PhysicsDataContainer();
            ReferenceFrameData frame = AssemblyBuilder.AddGlobalFrame(assembly);
            ReferenceData a = AssemblyBuilder.AddPart(assembly, 101, 1, new[] { 0.0, 0.0, 0.0 }, new[] { 0.2, 0.2, 0.2 });
            ReferenceData b = AssemblyBuilder.AddPart(assembly, 102, 2, new[] { 1.0, 0.0, 0.0 }, new[] { 0.2, 0.2, 0.2 });
            // The joint's second location gets a second part, b, so the joint spans two pairs. The
            // first pair keeps the plain id 60 and the second is named 60:2.
            AssemblyBuilder.AddJoint(assembly, 60, JointType.Revolute, null, a, frame).Location2.References.Add(b);

            string script = Script(assembly);

            Assert.Contains("revoluteJoint1.Name = '60'", script);
            Assert.Contains("revoluteJoint2.Name = '60:2'", script);
        }

        [Fact]
        public void SupportsBondedContactsAndDisplacementsBecomeJointsToTheirBodies()
        {
            var assembly = new PhysicsDataContainer();
            ReferenceFrameData global = AssemblyBuilder.AddGlobalFrame(assembly);
            ReferenceData a = AssemblyBuilder.AddPart(assembly, 101, 1, new[] { 0.0, 0.0, 0.0 }, new[] { 0.2, 0.2, 0.2 });
            ReferenceData b = AssemblyBuilder.AddPart(assembly, 102, 2, new[] { 1.0, 0.0, 0.0 }, new[] { 0.2, 0.2, 0.2 });
            AssemblyBuilder.AddSupport(assembly, 30, a);
            foreach (var (id, type) in new[] { (70u, ContactType.Bonded), (71u, ContactType.Frictionless) })
            {
                assembly.Contacts[id] = new ContactData
                {
                    Id = id,
                    ContactBehaviorData = new ContactBehaviorData { ContactType = type },
                    Location1 = new LocationData { References = { a } },
                    Location2 = new LocationData { References = { b } },
                };
            }
            // One zero expression serves all six components, so every dof of the displacement is
            // fixed.
            var zero = new ExpressionData { Quantity = new QuantityData { Value = 0, Unit = "m" } };
            assembly.Constraints[80] = new DisplacementData
            {
                Id = 80,
                ReferenceFrame = global,
                Location = new LocationData { References = { b } },
                Specify = DisplacementType.Components,
                TranslationX = zero, TranslationY = zero, TranslationZ = zero, RotationX = zero, RotationY = zero, RotationZ = zero,
            };

            string script = Script(assembly);

            // Expected joints: the bonded contact becomes fixedJoint1 between body1 and body2, the
            // support becomes a fixed joint from ground, and the all-zero displacement becomes a
            // general joint. The frictionless contact gives no joint, hence three AddJoint calls.
            Assert.Contains("fixedJoint1 = CS_FixedJoint(coordSys1, parentMask, coordSys2, childMask)", script);
            Assert.Contains("coordSys1 = CS_BodyCoordinateSystem( body1,", script);
            Assert.Contains("coordSys2 = CS_BodyCoordinateSystem( body2,", script);
            Assert.Contains("fixedJoint2 = CS_FixedJoint(coordSys3, parentMask, coordSys4, childMask)", script);
            Assert.Contains("coordSys3 = CS_BodyCoordinateSystem( ground,", script);
            Assert.Contains("generalJoint3 = CS_GeneralJoint(coordSys5, coordSys6)", script);
            Assert.Equal(3, Count(script, "system.AddJoint("));
        }
    }
}
