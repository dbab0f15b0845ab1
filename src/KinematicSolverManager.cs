/*
 * Drives an interactive rigid-body kinematic solve through one shared instance. That instance owns
 * a solver provider, a solver-rep manager filled from a physics data container, and lists of joint
 * and part information. Callers run CreateSolverRepManager, InitializeSolverRepManager and
 * InteractiveJointConfigurationInitialisation in that order, then call ConfigurationComplete.
 * Joint moves arrive as quaternions, points or value/unit pairs. The joint information list turns
 * each into a Quantity and a DOF index, and the provider solves it and returns whether the solve
 * succeeded. Part transforms are then read back per body, and ClearInitializations resets the
 * shared state so the instance can be set up again.
 */
using Melmedex.Asm.Services.DataTransferObjects;
using Melmedex.Asm.Services.DataTransferObjects.Common;
using Melmedex.Asm.Services.DataTransferObjects.Connections;
using Melmedex.Asm.Services.Kinematic.Sections;
using Melmedex.Asm.Services.SolverRepManagement.Sections;
using Melmedex.Core.Units;
using Melmedex.Libraries.MathObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melmedex.Asm.Services.Kinematic
{
    /// <summary>
    /// Reached only through Instance(), because the constructor is private, so every caller shares
    /// the same provider, solver-rep manager and joint and part lists.
    /// </summary>
    public class KinematicSolverManager
    {
        /// <summary>
        /// Created once in the constructor and never replaced; the same provider is handed to the
        /// tree section descriptor, so sections and solves run against one solver.
        /// </summary>
        private readonly IProvideKinematicSolver _iProvideKinematicSolver;
        /// <summary>
        /// Null until CreateSolverRepManager runs; after that it is reused, and
        /// ClearInitializations cleans it rather than setting it back to null.
        /// </summary>
        private KinematicSolverRepManager _kmtSolverRepManager;
        /// <summary>
        /// Built once with the interactive flag set; its sections are created into the solver-rep
        /// manager on each interactive initialisation.
        /// </summary>
        private readonly TreeRootSectionDescriptor _treeSectionDescriptor;
        /// <summary>
        /// Set by InteractiveJointConfigurationInitialisation and emptied by ClearInitializations.
        /// </summary>
        private string _physicsFilesDirectory;

        /// <summary>
        /// Joint information keyed by joint id string; it is cleared in place rather than replaced,
        /// so it is never null.
        /// </summary>
        private readonly KinematicSolverJointInformationList _kinematicSolverJointInformationList;
        private const bool _outputDebugInformation = false;

        /// <summary>
        /// Returns the live list; ClearInitializations swaps in a new list, so a reference a caller
        /// kept from before the clear no longer reflects the current parts.
        /// </summary>
        public List<KinematicSolverPartInformation> KinematicSolverPartInformationList
        {
            get => _kinematicSolverPartInformationList;
        }
        private List<KinematicSolverPartInformation> _kinematicSolverPartInformationList;
        public bool InteractiveJointManipulationInProgress { get; set; }

        /// <summary>
        /// Backing field for the lazily created shared instance.
        /// </summary>
        private static KinematicSolverManager _instance;
        /// <summary>
        /// The provider must be created before the descriptor, because CreateTreeSectionsDefinition
        /// receives it.
        /// </summary>
        private KinematicSolverManager()
        {
            _kinematicSolverJointInformationList = new KinematicSolverJointInformationList();
            InteractiveJointManipulationInProgress = false;

            _iProvideKinematicSolver = new RbdSolverProvider();
            _treeSectionDescriptor = KinematicSectionsDefinition.CreateTreeSectionsDefinition(isInteractiveSolve: true, _iProvideKinematicSolver);
            _kinematicSolverPartInformationList = new List<KinematicSolverPartInformation>();
        }

        /// <summary>
        /// Create KinematicSolverRepManager 
        /// </summary>
        public void CreateSolverRepManager(PhysicsDataContainer dtos)
        {
            // An existing manager is kept, and every call re-initializes it with the new
            // container.
            if (_kmtSolverRepManager == null)
                _kmtSolverRepManager = new KinematicSolverRepManager();

            _kmtSolverRepManager.InitializePhysicsDataContainer(dtos);
        }

        /// <summary>
        /// Requires CreateSolverRepManager to have run first; otherwise the manager field is null
        /// and these assignments throw NullReferenceException.
        /// </summary>
        public void InitializeSolverRepManager(string userUnitSystem, string solverUnitSystem)
        {
            _kmtSolverRepManager.UserUnitSystem   = userUnitSystem;
            _kmtSolverRepManager.SolverUnitSystem = solverUnitSystem;
        }

        public void ClearInitializations()
        {
            // The null check lets ClearInitializations be called before any manager has been
            // created.
            if (_kmtSolverRepManager != null)
                _kmtSolverRepManager.Clean();

            _kinematicSolverJointInformationList.Clear();
            // A new list is assigned rather than calling Clear, so part information from the
            // previous setup is dropped without altering any list a caller already holds.
            _kinematicSolverPartInformationList = new List<KinematicSolverPartInformation>();
            _physicsFilesDirectory = string.Empty;
        }

        /// <summary>
        /// Initializes the Rbd Solver Library for interactive use.
        /// </summary>
        public void InteractiveJointConfigurationInitialisation(string physicsFilesDirectory)
        {
            // The steps run in dependency order: generators and dependencies, then sections, then
            // the solver rep built from the DTO scope. Next the provider is configured from the
            // physics files directory, live commands run, and part transforms are read. Part
            // transforms need the PhysicsOptionData DTO loaded.
            _physicsFilesDirectory = physicsFilesDirectory;
            _kmtSolverRepManager.InitializeSolverRepGeneratorsAndDependecies();
            _treeSectionDescriptor.CreateSections(_kmtSolverRepManager);
            GenerateKinematicSolverRep();

            _iProvideKinematicSolver.ConfigurationInitialisation(_physicsFilesDirectory);
            _kmtSolverRepManager.ExecuteLiveCommands();
            InitialisePartTransforms();

            // Every joint DTO gets an information entry. Only joints with an interactive control
            // get their starting increments and origin stored, and those queries go to the
            // provider, so this must follow ConfigurationInitialisation.
            var joints = _kmtSolverRepManager.GetDTO<JointData>();
            if (joints.Any())
            {
                foreach (var jnt in joints)
                {
                    _kinematicSolverJointInformationList.CreateNewKinematicSolverJointInformation(jnt, _kmtSolverRepManager);
                    if (jnt.InteractiveJointCtrl != null)
                        StoreJointInformation(jnt.Id.ToString());
                }
            }
        }

        /// <summary>
        /// Generate KMT SolverRep
        /// </summary>
        void GenerateKinematicSolverRep()
        {
            // Gathers the values of every DTO category in the scope into one untyped list in this
            // fixed sequence and passes it to GenerateSolverRep in a single call.
            var kmtDtoList = new List<object>();
            kmtDtoList.AddRange(_kmtSolverRepManager.DtoScope.PhysicsOptions.Values);
            kmtDtoList.AddRange(_kmtSolverRepManager.DtoScope.OptimizationOptions.Values);
            kmtDtoList.AddRange(_kmtSolverRepManager.DtoScope.MaterialAssignments.Values);
            kmtDtoList.AddRange(_kmtSolverRepManager.DtoScope.ReferenceFrames.Values);
            kmtDtoList.AddRange(_kmtSolverRepManager.DtoScope.Sections.Values);
            kmtDtoList.AddRange(_kmtSolverRepManager.DtoScope.Contacts.Values);
            kmtDtoList.AddRange(_kmtSolverRepManager.DtoScope.JointBehaviors.Values);
            kmtDtoList.AddRange(_kmtSolverRepManager.DtoScope.Joints.Values);
            kmtDtoList.AddRange(_kmtSolverRepManager.DtoScope.Springs.Values);
            kmtDtoList.AddRange(_kmtSolverRepManager.DtoScope.InitialConditions.Values);
            kmtDtoList.AddRange(_kmtSolverRepManager.DtoScope.Constraints.Values);
            kmtDtoList.AddRange(_kmtSolverRepManager.DtoScope.Loads.Values);
            kmtDtoList.AddRange(_kmtSolverRepManager.DtoScope.SolverSettings.Values);
            kmtDtoList.AddRange(_kmtSolverRepManager.DtoScope.SolutionProgressions.Values);
            kmtDtoList.AddRange(_kmtSolverRepManager.DtoScope.SolutionSteps.Values);
            kmtDtoList.AddRange(_kmtSolverRepManager.DtoScope.StructuralMasses.Values);
            kmtDtoList.AddRange(_kmtSolverRepManager.DtoScope.FrequencyConstraints.Values);
            kmtDtoList.AddRange(_kmtSolverRepManager.DtoScope.MemberSizeConstraints.Values);
            kmtDtoList.AddRange(_kmtSolverRepManager.DtoScope.PullOutDirections.Values);
            kmtDtoList.AddRange(_kmtSolverRepManager.DtoScope.StressConstraints.Values);
            kmtDtoList.AddRange(_kmtSolverRepManager.DtoScope.SymmetryConstraints.Values);
            kmtDtoList.AddRange(_kmtSolverRepManager.DtoScope.CyclicSymmetryConstraints.Values);
            kmtDtoList.AddRange(_kmtSolverRepManager.DtoScope.ProtectedSelections.Values);

            _kmtSolverRepManager.GenerateSolverRep(kmtDtoList);
        }

        /// <summary>
        /// Indicates that all initializations have been done.
        /// </summary>
        public void ConfigurationComplete()
        {
            _iProvideKinematicSolver.ConfigurationComplete();
        }

        /// <summary>
        /// Applies the orientation to the given joint
        /// </summary>
        public bool ApplyJointRotation(string jointId, Quaternion newOrientation)
        {
            string directionName;
            // GetRotation reduces the new orientation to one angle plus a direction name; that
            // name is then used as the DOF name to find the index.
            Quantity angle = _kinematicSolverJointInformationList.GetRotation(jointId, newOrientation, out directionName);
            int dofIndex = _kinematicSolverJointInformationList.GetDofIndex(jointId, directionName);
            // A joint without a DOF of that name gives -1, and the method returns false without
            // asking the solver.
            if (dofIndex == -1)
                return false;
            DebugLogWriter("ApplyJointRotation of {0}, index {1} for {2}", angle, dofIndex, jointId);
            // The provider's boolean is the solve state and is passed back to the caller
            // unchanged.
            var result = _iProvideKinematicSolver.ApplyJointRotation(jointId, angle, dofIndex);
            DebugLogWriter("ApplyJointRotation (interactive) solve state = {0}", result);
            return result;
        }

        /// <summary>
        /// Gets the rotation along the direction based on the new orientation
        /// </summary>
        public string GetRotationDirection(string jointId, Quaternion newOrientation, out double rotationValue, out string rotationUnit)
        {
            // Uses the same decomposition as the quaternion ApplyJointRotation but runs no solve,
            // so the angle and direction can be read before anything is applied.
            string directionName;
            Quantity angle = _kinematicSolverJointInformationList.GetRotation(jointId, newOrientation, out directionName);
            rotationValue = angle.Value;
            rotationUnit = angle.Unit;
            return directionName;
        }

        /// <summary>
        /// Applies the rotation for given joint,value,unit and dof.
        /// </summary>
        public bool ApplyJointRotation(string jointId, double angleValue, string angleUnit, string dofName)
        {
            Quantity angle = new Quantity(angleValue, angleUnit);
            return ApplyJointRotation(jointId, angle, dofName);
        }

        bool ApplyJointRotation(string jointId, Quantity angle, string dofName)
        {
            // The DOF index is looked up by the given name and passed to the provider as returned.
            int dofIndex = _kinematicSolverJointInformationList.GetDofIndex(jointId, dofName);
            DebugLogWriter("ApplyJointRotation of {0}, index {1} for {2}", angle, dofIndex, jointId);
            var result = _iProvideKinematicSolver.ApplyJointRotation(jointId, angle, dofIndex);
            DebugLogWriter("ApplyJointRotation solve state = {0}", result);
            return result;
        }

        /// <summary>
        /// Applies the given joint rotation.
        /// </summary>
        public bool ApplyJointRotation(string jointId, double angleXValue, string angleXUnit, double angleYValue, string angleYUnit, double angleZValue, string angleZUnit)
        {
            return ApplyJointRotation(jointId, new Quantity(angleXValue, angleXUnit),
                                    new Quantity(angleYValue, angleYUnit),
                                    new Quantity(angleZValue, angleZUnit));
        }

        bool ApplyJointRotation(string jointId, Quantity angleX, Quantity angleY, Quantity angleZ)
        {
            // Only the index of the "Rotation X" DOF is looked up, and the provider receives that
            // single index together with all three angles.
            int dofIndex = _kinematicSolverJointInformationList.GetDofIndex(jointId, "Rotation X");
            DebugLogWriter("ApplyJointRotation of ({0},{1},{2}) for {3}", angleX, angleY, angleZ, jointId);
            var result = _iProvideKinematicSolver.ApplyJointRotation(jointId, angleX, angleY, angleZ, dofIndex);
            DebugLogWriter("ApplyJointRotation solve state = {0}", result);
            return result;
        }

        /// <summary>
        /// Returns direction along which translation is applied based on old and new Point3D 
        /// </summary>
        public string GetLocalTranslationDirection(string jointId, Point3D oldTranslation, Point3D newTranslation)
        {
            // Delegates to the joint information list, which decides from the old and new points
            // which local axis the move follows.
            return _kinematicSolverJointInformationList.GetLocalTranslationDirection(jointId, oldTranslation, newTranslation);
        }

        /// <summary>
        /// Returns Quantity for given local translation direction and translation
        /// </summary>
        public Quantity GetDirectionalTranslation(string jointId, string localTranslationDirection, Point3D newTranslation)
        {
            return _kinematicSolverJointInformationList.GetDirectionalTranslation(jointId, localTranslationDirection, newTranslation);
        }

        /// <summary>
        /// Returns the translation along the direction based on the new and old initial translation
        /// </summary>
        public string GetTranslationDirection(string jointId, Point3D oldTranslation, Point3D newTranslation, out double translationValue, out string translationUnit)
        {
            // When the direction comes back as "Unknown", the translation is reported as 0 in "m"
            // and GetDirectionalTranslation is not called; otherwise the value is taken along the
            // named direction.
            string directionName = _kinematicSolverJointInformationList.GetLocalTranslationDirection(jointId, oldTranslation, newTranslation);
            Quantity translation = (directionName == "Unknown") ? new Quantity(0.0, "m") : _kinematicSolverJointInformationList.GetDirectionalTranslation(jointId, directionName, newTranslation);
            translationValue = translation.Value;
            translationUnit = translation.Unit;
            return directionName;
        }

        /// <summary>
        /// Applies the directionalTranslation for given jointId and localTranslationDirection
        /// </summary>
        public bool ApplyJointTranslation(string jointId, Quantity directionalTranslation, string localTranslationDirection)
        {
            // The direction name is used as the DOF name, as with rotations.
            int dofIndex = _kinematicSolverJointInformationList.GetDofIndex(jointId, localTranslationDirection);
            DebugLogWriter("ApplyJointTranslation of {0} in direction {1} to {2}", directionalTranslation, dofIndex, jointId);
            var result = _iProvideKinematicSolver.ApplyJointTranslation(jointId, directionalTranslation, dofIndex);
            DebugLogWriter("ApplyJointTranslation solve state = {0}", result);
            return result;
        }

        /// <summary>
        /// Applies the translation based on the given joint, value, unit and translation direction.
        /// </summary>
        public bool ApplyJointTranslation(string jointId, double directionalTranslationValue, string directionalTranslationUnit, string localTranslationDirection)
        {
            Quantity directionalTranslation = new Quantity(directionalTranslationValue, directionalTranslationUnit);
            return ApplyJointTranslation(jointId, directionalTranslation, localTranslationDirection);
        }

        /// <summary>
        /// Applies the local translation based on the old and new translation Point3D
        /// </summary>
        public bool ApplyJointTranslation2(string jointId, Point3D oldLocation, Point3D newLocation)
        {
            // An "Unknown" direction returns false before any DOF lookup or solve.
            string localTranslationDirection = _kinematicSolverJointInformationList.GetLocalTranslationDirection(jointId, oldLocation, newLocation);
            if (localTranslationDirection == "Unknown")
                return false;

            // The translation amount is measured along the resolved local direction from the new
            // location only; the old location served only to choose the direction.
            Quantity directionalTranslation = _kinematicSolverJointInformationList.GetDirectionalTranslation(jointId, localTranslationDirection, newLocation);
            int dofIndex = _kinematicSolverJointInformationList.GetDofIndex(jointId, localTranslationDirection);
            DebugLogWriter("ApplyJointTranslation (interactive) of {0} in direction {1} to {2}", directionalTranslation, dofIndex, jointId);
            var result = _iProvideKinematicSolver.ApplyJointTranslation(jointId, directionalTranslation, dofIndex);
            DebugLogWriter("ApplyJointTranslation (interactive) solve state = {0}", result);
            return result;
        }

        public void InitialisePartTransforms()
        {
            // Uses the first PhysicsOptionData DTO; its Location.References are taken as the
            // parts. Entries are appended, so the part list must be empty beforehand (after
            // construction or ClearInitializations) to avoid duplicates.
            var physicsOptions = _kmtSolverRepManager.GetDTO<PhysicsOptionData>().FirstOrDefault();
            foreach (var part in physicsOptions.Location.References)
            {
                var kinematicSolverPartInformation = KinematicSolverPartInformation.CreateKinematicSolverPartInformation(part, _kmtSolverRepManager);
                _kinematicSolverPartInformationList.Add(kinematicSolverPartInformation);
            }
        }

        /// <summary>
        /// Builds part information against the current solver-rep manager without adding it to the
        /// part list.
        /// </summary>
        public KinematicSolverPartInformation CreateKinematicSolverPartInformation(ReferenceData partRef)
        {
            return KinematicSolverPartInformation.CreateKinematicSolverPartInformation(partRef, _kmtSolverRepManager);
        }

        public Dictionary<ulong, Transform4x4> GetPartTransforms()
        {
            // Keyed by ReferenceId, and each body transform is requested from the provider by that
            // id. ToDictionary throws ArgumentException if two parts share a ReferenceId.
            return KinematicSolverPartInformationList.ToDictionary(
                part => part.ReferenceId,
                part => part.GetPartTransform(_iProvideKinematicSolver.GetRbdSolverBodyTransform(part.ReferenceId)));
        }

        public Transform4x4 GetPartTransform(ulong partId)
        {
            // Parts are matched by PartId, not ReferenceId. Exactly one must match, and zero or
            // several matches throw InvalidOperationException; the solver body is still looked up
            // by the match's ReferenceId.
            List<KinematicSolverPartInformation> part = KinematicSolverPartInformationList.Where(x => x.PartId == partId).ToList();
            if ((!part.Any()) || (part.Count() > 1))
                throw new InvalidOperationException();
            return part.First().GetPartTransform(_iProvideKinematicSolver.GetRbdSolverBodyTransform(part.First().ReferenceId));
        }

        /// <summary>
        /// Stores joint increments values which will be used to restore the joint values to their initial state if needed.
        /// </summary>
        public void StoreJointInformation(string jointId)
        {
            // The increments are computed from the solver's current joint location and rotation,
            // so they describe the state at the moment of storing.
            var jntIncrements = CalculateJointIncrements(jointId);

            _kinematicSolverJointInformationList.SetLastValidJointIncrement(jointId, jntIncrements);
            
            // The current solver location is stored as the last valid origin, which
            // GetLastValidJointLocation later returns.
            Point3D originalJntLocation = _iProvideKinematicSolver.GetSolverJointLocation(jointId);
            _kinematicSolverJointInformationList.SetLastValidJointOrigin(jointId, originalJntLocation);
        }

        /// <summary>
        /// Stores joint increments for all joints which will be used to restore all the joint values to their initial state if needed.
        /// </summary>
        public void StoreAllJointInformation()
        {
            // Covers every joint that has an information entry, not only joints with an
            // interactive control.
            foreach (var jointId in _kinematicSolverJointInformationList.GetJointIdList())
            {
                StoreJointInformation(jointId);                
            }
        }

        /// <summary>
        /// Returns the last valid joint location.
        /// </summary>
        public Point3D GetLastValidJointLocation(string jointId)
        {
            return _kinematicSolverJointInformationList.GetLastValidJointOrigin(jointId);
        }

        /// <summary>
        /// Returns the dictionary containing incremental value of all dof's associated with joint or last valid increments if solve fails.
        /// </summary>
        public Dictionary<string, double> GetIncrementsDict(string jointId, bool solveSuccessful)
        {
            // After a failed solve, the snapshot saved by the last StoreJointInformation is
            // returned instead of recomputing from the solver state.
            if (!solveSuccessful)
                return _kinematicSolverJointInformationList.GetLastValidJointIncrement(jointId);

            return CalculateJointIncrements(jointId);
        }

        /// <summary>
        /// Sets the joint original increments which will help in resetting the joint incremental values to their original state.
        /// Original increments are increments variables which are increased or decreased wrt to their initial start value.
        /// </summary>
        public void SetJointOriginalIncrement(string jointId, bool solveSuccessful)
        {
            // Each DOF name in the increments becomes an original increment; for example, a
            // dictionary holding "Rotation X" with 0.5 sets that DOF's original increment to 0.5.
            var jntRotationIncrements = GetIncrementsDict(jointId, solveSuccessful);

            foreach (var item in jntRotationIncrements)
            {
                string key = item.Key;                
                _kinematicSolverJointInformationList.SetOriginalIncrement(jointId, key, jntRotationIncrements[key]);
            }            
        }

        private Dictionary<string, double> CalculateJointIncrements(string jointId)
        {
            // The provider supplies the location as a Point3D and the rotation as a double array;
            // the joint information list turns both into per-DOF increments keyed by DOF name.
            Point3D originalJntLocation = _iProvideKinematicSolver.GetSolverJointLocation(jointId);
            double[] originalJntRotation = _iProvideKinematicSolver.GetSolverJointRotation(jointId);
            return _kinematicSolverJointInformationList.CalculateJointIncrements(jointId, originalJntLocation, originalJntRotation);
        }

        public static KinematicSolverManager Instance()
        {
            // Creates the instance on the first call and returns that same object afterwards;
            // resetting is done through ClearInitializations, not by making a new instance.
            return _instance ?? (_instance = new KinematicSolverManager());
        }

        /// <summary>
        /// Every debug call in this class routes here, and the empty body means those calls produce
        /// no output.
        /// </summary>
        public void DebugLogWriter(string format, params object[] args)
        {
        }
    }
}
