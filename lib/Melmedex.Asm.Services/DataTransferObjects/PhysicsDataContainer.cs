/*
 * Holds the analysis DTOs in per-category dictionaries, each created empty so callers can add
 * entries at once; all are keyed by uint except KinematicBodies, keyed by the ulong reference id
 * of a body. Keys of different categories are independent, and assigning through the indexer
 * replaces an entry with the same key without error. Most categories are typed object, so readers
 * must cast their values.
 */
using System.Collections.Generic;
using Melmedex.Asm.Services.DataTransferObjects.Common;
using Melmedex.Asm.Services.DataTransferObjects.Connections;
using Melmedex.Asm.Services.DataTransferObjects.Proxies.Kinematic;

namespace Melmedex.Asm.Services.DataTransferObjects
{
    /// <summary>
    /// All DTOs of an analysis, by category, each keyed by the DTO id; plus the body proxies keyed
    /// by reference id.
    /// </summary>
    public class PhysicsDataContainer
    {
        /// <summary>
        /// AssemblyBuilder.AddPart creates entry 1 here and in MaterialAssignments only when
        /// PhysicsOptions is empty, then appends every part to both locations.
        /// </summary>
        public Dictionary<uint, PhysicsOptionData> PhysicsOptions { get; set; } = new Dictionary<uint, PhysicsOptionData>();
        public Dictionary<uint, object> OptimizationOptions { get; set; } = new Dictionary<uint, object>();
        public Dictionary<uint, MaterialAssignmentData> MaterialAssignments { get; set; } = new Dictionary<uint, MaterialAssignmentData>();
        /// <summary>
        /// AssemblyBuilder.AddFrame keys a new frame as Count + 1, so the example's frames get 1, 2
        /// and 3; after removing key 1 from those three, the next frame would take key 3 and
        /// replace it.
        /// </summary>
        public Dictionary<uint, ReferenceFrameData> ReferenceFrames { get; set; } = new Dictionary<uint, ReferenceFrameData>();
        public Dictionary<uint, object> Sections { get; set; } = new Dictionary<uint, object>();
        public Dictionary<uint, ContactData> Contacts { get; set; } = new Dictionary<uint, ContactData>();
        public Dictionary<uint, object> JointBehaviors { get; set; } = new Dictionary<uint, object>();
        /// <summary>
        /// Keyed by JointData.Id; Build uses 40 and 50, and WriteSolverInputScript passes every
        /// value here for generation.
        /// </summary>
        public Dictionary<uint, JointData> Joints { get; set; } = new Dictionary<uint, JointData>();
        public Dictionary<uint, object> Springs { get; set; } = new Dictionary<uint, object>();
        public Dictionary<uint, object> InitialConditions { get; set; } = new Dictionary<uint, object>();

        /// <summary>
        /// Supports (SupportData) and displacements (DisplacementData).
        /// </summary>
        public Dictionary<uint, object> Constraints { get; set; } = new Dictionary<uint, object>();
        public Dictionary<uint, object> Loads { get; set; } = new Dictionary<uint, object>();
        public Dictionary<uint, object> SolverSettings { get; set; } = new Dictionary<uint, object>();
        public Dictionary<uint, object> SolutionProgressions { get; set; } = new Dictionary<uint, object>();
        public Dictionary<uint, object> SolutionSteps { get; set; } = new Dictionary<uint, object>();
        public Dictionary<uint, object> StructuralMasses { get; set; } = new Dictionary<uint, object>();
        public Dictionary<uint, object> FrequencyConstraints { get; set; } = new Dictionary<uint, object>();
        public Dictionary<uint, object> MemberSizeConstraints { get; set; } = new Dictionary<uint, object>();
        public Dictionary<uint, object> PullOutDirections { get; set; } = new Dictionary<uint, object>();
        public Dictionary<uint, object> StressConstraints { get; set; } = new Dictionary<uint, object>();
        public Dictionary<uint, object> SymmetryConstraints { get; set; } = new Dictionary<uint, object>();
        public Dictionary<uint, object> CyclicSymmetryConstraints { get; set; } = new Dictionary<uint, object>();
        public Dictionary<uint, object> ProtectedSelections { get; set; } = new Dictionary<uint, object>();

        /// <summary>
        /// Body proxies, keyed by the reference id of the body they describe.
        /// </summary>
        public Dictionary<ulong, KinematicBodyData> KinematicBodies { get; set; } = new Dictionary<ulong, KinematicBodyData>();
    }
}
