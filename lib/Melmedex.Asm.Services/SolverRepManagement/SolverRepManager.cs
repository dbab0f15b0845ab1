using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melmedex.Asm.Services.Core.Interfaces;
using Melmedex.Asm.Services.DataTransferObjects;
using Melmedex.Asm.Services.SolverRepManagement.Sections;
using Melmedex.Asm.Services.SolverRepManagement.SolverReps;
using Melmedex.Core.Units;

namespace Melmedex.Asm.Services.SolverRepManagement
{
    /// <summary>
    /// Holds the DTOs of an analysis, the generators that turn them into solver reps, the reps
    /// made, and the section tree that writes or runs the reps' solver commands.
    /// </summary>
    public class SolverRepManager
    {
        private readonly Dictionary<Type, IGenerateSolverRep> _generators = new Dictionary<Type, IGenerateSolverRep>();
        private readonly Dictionary<object, List<ISolverRep>> _solverRepsByDto = new Dictionary<object, List<ISolverRep>>(ReferenceEqualityComparer.Instance);
        private readonly List<ISolverRep> _allSolverReps = new List<ISolverRep>();

        /// <summary>
        /// The DTOs, set by InitializePhysicsDataContainer.
        /// </summary>
        public PhysicsDataContainer DtoScope { get; private set; }

        /// <summary>
        /// The user unit system; the same value as UnitsManager.UserUnitSystem.
        /// </summary>
        public string UserUnitSystem
        {
            get => UnitsManager.UserUnitSystem;
            set => UnitsManager.UserUnitSystem = value;
        }

        public string SolverUnitSystem { get; set; }

        /// <summary>
        /// The top-level sections, in order.
        /// </summary>
        public List<Section> RootSections { get; } = new List<Section>();

        public DegreeOfFreedomUtility DOFUtility { get; } = new DegreeOfFreedomUtility();

        public void InitializePhysicsDataContainer(PhysicsDataContainer dtos)
        {
            DtoScope = dtos;
        }

        /// <summary>
        /// Registers the generator of DTOs of exactly type TDto, replacing any earlier one.
        /// </summary>
        public void RegisterGenerator<TDto>(IGenerateSolverRep generator)
        {
            _generators[typeof(TDto)] = generator;
        }

        /// <summary>
        /// Runs each DTO, in list order, through the generator registered for its type; DTOs with
        /// no generator are skipped.
        /// </summary>
        public void GenerateSolverRep(List<object> dtos)
        {
            foreach (object dto in dtos)
            {
                if (dto != null && _generators.TryGetValue(dto.GetType(), out IGenerateSolverRep generator))
                    generator.Generate(dto);
            }
        }

        /// <summary>
        /// All DTOs of type T, over every category and the body proxies.
        /// </summary>
        public IEnumerable<T> GetDTO<T>()
        {
            return Categories().SelectMany(category => category.Values.Cast<object>())
                .Concat(DtoScope.KinematicBodies.Values)
                .OfType<T>();
        }

        /// <summary>
        /// The DTO of type T keyed by id in any category or among the body proxies (keyed by
        /// reference id); default when none.
        /// </summary>
        public T GetDTOByID<T>(uint id)
        {
            foreach (IDictionary category in Categories())
            {
                if (category[id] is T dto)
                    return dto;
            }

            if (DtoScope.KinematicBodies.TryGetValue(id, out var body) && body is T bodyDto)
                return bodyDto;

            return default;
        }

        /// <summary>
        /// Creates a rep with the given id and records it for the DTO (when not null) and among
        /// all reps.
        /// </summary>
        public TRep CreateAndAddSolverRep<TRep>(object dto, uint id) where TRep : SolverRep, new()
        {
            var rep = new TRep { SolverRepId = id };
            if (dto != null)
            {
                if (!_solverRepsByDto.TryGetValue(dto, out List<ISolverRep> reps))
                    _solverRepsByDto[dto] = reps = new List<ISolverRep>();
                reps.Add(rep);
            }

            _allSolverReps.Add(rep);
            return rep;
        }

        /// <summary>
        /// The reps made for the DTO, in creation order; empty for null or an unknown DTO.
        /// </summary>
        public IEnumerable<ISolverRep> GetSolverReps(object dto)
        {
            if (dto != null && _solverRepsByDto.TryGetValue(dto, out List<ISolverRep> reps))
                return reps;
            return Enumerable.Empty<ISolverRep>();
        }

        /// <summary>
        /// The reps of the registered generator of type TGenerator; empty when none is registered.
        /// </summary>
        public IEnumerable<ISolverRep> GetSolverReps<TGenerator>() where TGenerator : IGenerateSolverRep
        {
            IGenerateSolverRep generator = _generators.Values.OfType<TGenerator>().FirstOrDefault();
            return generator == null ? Enumerable.Empty<ISolverRep>() : generator.GetSolverReps();
        }

        /// <summary>
        /// All reps, in creation order.
        /// </summary>
        public HashSet<ISolverRep> GetAllSolverReps()
        {
            return new HashSet<ISolverRep>(_allSolverReps);
        }

        /// <summary>
        /// All sections of type T in the tree, depth first, parents before children.
        /// </summary>
        public IEnumerable<T> GetSectionsBySectionType<T>()
        {
            return RootSections.SelectMany(Flatten).OfType<T>();
        }

        /// <summary>
        /// Creates every rep in the solver: each section's live commands, depth first.
        /// </summary>
        public virtual void ExecuteLiveCommands()
        {
            HashSet<ISolverRep> allSolverReps = GetAllSolverReps();
            foreach (Section section in RootSections.SelectMany(Flatten))
                section.ExecuteLiveCommands(allSolverReps);
        }

        /// <summary>
        /// Writes the solver script: each section's commands, depth first, parents before children.
        /// </summary>
        public void GenerateCommands(TextWriter writer)
        {
            HashSet<ISolverRep> allSolverReps = GetAllSolverReps();
            foreach (Section section in RootSections.SelectMany(Flatten))
                section.GenerateCommands(allSolverReps, writer);
        }

        /// <summary>
        /// Forgets all reps and cleans every section.
        /// </summary>
        public void Clean()
        {
            _solverRepsByDto.Clear();
            _allSolverReps.Clear();
            foreach (Section section in RootSections.SelectMany(Flatten))
                section.Clean();
        }

        private static IEnumerable<Section> Flatten(Section section)
        {
            return new[] { section }.Concat(section.Sections.SelectMany(Flatten));
        }

        // The 23 DTO categories of the container, in the order the kinematic module reads them.
        private IEnumerable<IDictionary> Categories()
        {
            PhysicsDataContainer c = DtoScope;
            return new IDictionary[]
            {
                c.PhysicsOptions, c.OptimizationOptions, c.MaterialAssignments, c.ReferenceFrames,
                c.Sections, c.Contacts, c.JointBehaviors, c.Joints, c.Springs, c.InitialConditions,
                c.Constraints, c.Loads, c.SolverSettings, c.SolutionProgressions, c.SolutionSteps,
                c.StructuralMasses, c.FrequencyConstraints, c.MemberSizeConstraints, c.PullOutDirections,
                c.StressConstraints, c.SymmetryConstraints, c.CyclicSymmetryConstraints, c.ProtectedSelections
            };
        }
    }
}
