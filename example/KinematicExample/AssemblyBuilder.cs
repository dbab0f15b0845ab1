using System.Collections.Generic;
using System.Linq;
using Melmedex.Asm.Services.DataTransferObjects;
using Melmedex.Asm.Services.DataTransferObjects.BoundaryConditions;
using Melmedex.Asm.Services.DataTransferObjects.Common;
using Melmedex.Asm.Services.DataTransferObjects.Connections;
using Melmedex.Asm.Services.DataTransferObjects.Proxies.Kinematic;

namespace KinematicExample
{
    /// <summary>
    /// The host's part: builds an assembly in DTOs, as the CAD program hands it to the module.
    /// Parts are steel boxes whose local geometry is centred on their origin.
    /// </summary>
    public static class AssemblyBuilder
    {
        public const uint SupportId = 30;
        public const uint RevoluteJointId = 40;
        public const uint TranslationalJointId = 50;
        public const double SteelDensity = 7850.0;

        /// <summary>
        /// A base held by a support, an arm on a revolute joint about Z at (0.5, 0, 0) and a
        /// slider on a translational joint along X at (0, 0.3, 0).
        /// </summary>
        public static PhysicsDataContainer Build()
        {
            var container = new PhysicsDataContainer();
            AddGlobalFrame(container);
            ReferenceData basePart = AddPart(container, 101, 1, new[] { 0.0, 0.0, 0.0 }, new[] { 1.0, 0.2, 0.1 });
            ReferenceData arm = AddPart(container, 102, 2, new[] { 1.0, 0.0, 0.0 }, new[] { 1.0, 0.1, 0.1 });
            ReferenceData slider = AddPart(container, 103, 3, new[] { 0.0, 0.3, 0.0 }, new[] { 0.2, 0.1, 0.1 });
            AddSupport(container, SupportId, basePart);
            AddJoint(container, RevoluteJointId, JointType.Revolute, basePart, arm, AddFrame(container, 0.5, 0.0, 0.0));
            AddJoint(container, TranslationalJointId, JointType.Translational, basePart, slider, AddFrame(container, 0.0, 0.3, 0.0));
            return container;
        }

        public static ReferenceFrameData AddGlobalFrame(PhysicsDataContainer container)
        {
            var frame = AddFrame(container, 0.0, 0.0, 0.0);
            frame.IsGlobal = true;
            return frame;
        }

        /// <summary>
        /// A frame at the origin given, with axes along x (and the others completing it).
        /// </summary>
        public static ReferenceFrameData AddFrame(PhysicsDataContainer container, double x, double y, double z, double[] xAxis = null, double[] yAxis = null, double[] zAxis = null)
        {
            var frame = new ReferenceFrameData
            {
                OriginX = x, OriginY = y, OriginZ = z,
                XAxis = xAxis ?? new[] { 1.0, 0.0, 0.0 },
                YAxis = yAxis ?? new[] { 0.0, 1.0, 0.0 },
                ZAxis = zAxis ?? new[] { 0.0, 0.0, 1.0 },
            };
            container.ReferenceFrames[(uint)container.ReferenceFrames.Count + 1] = frame;
            return frame;
        }

        /// <summary>
        /// A box part of the given size placed at its centroid: its reference in the physics
        /// option and the steel material assignment, and its body proxy.
        /// </summary>
        public static ReferenceData AddPart(PhysicsDataContainer container, ulong referenceId, uint partId, double[] centroid, double[] size)
        {
            var part = new ReferenceData
            {
                ReferenceId = referenceId,
                PartId = partId,
                EntityType = ReferenceEntityType.Topology,
                Centroid = new PointData { X = Metres(centroid[0]), Y = Metres(centroid[1]), Z = Metres(centroid[2]) },
            };
            if (!container.PhysicsOptions.Any())
            {
                container.PhysicsOptions[1] = new PhysicsOptionData { Location = new LocationData() };
                container.MaterialAssignments[1] = new MaterialAssignmentData { Location = new LocationData(), Density = SteelDensity };
            }
            container.PhysicsOptions[1].Location.References.Add(part);
            container.MaterialAssignments[1].Location.References.Add(part);

            double volume = size[0] * size[1] * size[2];
            double[] squares = size.Select(s => s * s).ToArray();
            container.KinematicBodies[referenceId] = new KinematicBodyData
            {
                Volume = new QuantityData { Value = volume, Unit = "m^3" },
                BoxMin = centroid.Select((c, i) => c - size[i] / 2).ToArray(),
                BoxMax = centroid.Select((c, i) => c + size[i] / 2).ToArray(),
                // Moments of inertia per unit density about the principal axes through the centroid.
                MomentOfInertiaX = new QuantityData { Value = volume * (squares[1] + squares[2]) / 12, Unit = "m^5" },
                MomentOfInertiaY = new QuantityData { Value = volume * (squares[0] + squares[2]) / 12, Unit = "m^5" },
                MomentOfInertiaZ = new QuantityData { Value = volume * (squares[0] + squares[1]) / 12, Unit = "m^5" },
                PrincipleXAxis = new[] { 1.0, 0.0, 0.0 },
                PrincipleYAxis = new[] { 0.0, 1.0, 0.0 },
                PrincipleZAxis = new[] { 0.0, 0.0, 1.0 },
                PartTransform = new double[,] { { 1, 0, 0, centroid[0] }, { 0, 1, 0, centroid[1] }, { 0, 0, 1, centroid[2] }, { 0, 0, 0, 1 } },
            };
            return part;
        }

        public static SupportData AddSupport(PhysicsDataContainer container, uint id, params ReferenceData[] parts)
        {
            var support = new SupportData { Id = id, Location = new LocationData { References = parts.ToList() } };
            container.Constraints[id] = support;
            return support;
        }

        /// <summary>
        /// A joint driven interactively by the host; a null base part grounds it.
        /// </summary>
        public static JointData AddJoint(PhysicsDataContainer container, uint id, JointType type, ReferenceData basePart, ReferenceData mobilePart, ReferenceFrameData frame, object formulation = null)
        {
            var joint = new JointData
            {
                Id = id,
                JointBehaviorData = new JointBehaviorData { JointType = type, JointFormulation = formulation },
                IsGrounded = basePart == null,
                Location1 = new LocationData { References = basePart == null ? new List<ReferenceData>() : new List<ReferenceData> { basePart } },
                Location2 = new LocationData { References = new List<ReferenceData> { mobilePart } },
                BaseReferenceFrame = frame,
                InteractiveJointCtrl = new object(),
            };
            container.Joints[id] = joint;
            return joint;
        }

        private static QuantityData Metres(double value)
        {
            return new QuantityData { Value = value, Unit = "m" };
        }
    }
}
