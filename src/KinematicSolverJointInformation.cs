using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Core.Units;
using Melmedex.Libraries.MathObjects;
using Melmedex.Asm.Services.DataTransferObjects.Connections;
using Melmedex.Asm.Services.Core.DegreeOfFreedomDescription;
using Melmedex.Asm.Services.SolverRepManagement;

namespace Melmedex.Asm.Services.Kinematic
{
    /// <summary>
    /// Per-joint record of which degrees of freedom are free, their index in the motion matrix, and
    /// the original and last valid increments used to turn moved joint frames into joint values.
    /// </summary>
    public class KinematicSolverJointInformation
    {
        private readonly string _id;

        /// <summary>
        /// A cache for the last valid increment for this joint
        /// </summary>
        private Dictionary<string, double> _lastValidIncrementDictionary;

        /// <summary>
        /// A cache for the current increment for this joint
        /// </summary>
        private Dictionary<string, double> _originalIncrementDictionary;

        /// <summary>
        /// A cache for this joint original location. Assists with calculating deltas
        /// </summary>
        private readonly Point3D _originalJointLocation;

        /// <summary>
        /// A cache for this joint original orientation. Assists with calculating deltas
        /// </summary>
        private readonly RotationMatrix _originalJointOrientation;

        /// <summary>
        /// A data structure that correlates dof names with their index in motion matrix.
        /// </summary>
        private readonly Dictionary<string, int> _dofNameIndexDictionary;

        private SolverRepManager _solverRepMgr;

        public string Id
        {
            get { return _id; }
        }

        public Point3D LastValidOrigin { get; set; }

        /*
         * Constructors
         */
        public KinematicSolverJointInformation(string jointId, Point3D originalJointLocation, RotationMatrix originalJointOrientation, bool freeX, bool freeY, bool freeZ, bool freeRX, bool freeRY, bool freeRZ, SolverRepManager solverRepMgr)
        {
            _dofNameIndexDictionary = new Dictionary<string, int>();
            _lastValidIncrementDictionary = new Dictionary<string, double>();
            _originalIncrementDictionary = new Dictionary<string, double>();
            LastValidOrigin = new Point3D();
            _id = jointId;
            _originalJointLocation = originalJointLocation;
            _originalJointOrientation = originalJointOrientation;
            _solverRepMgr = solverRepMgr;
            PopulateDofNameIndexDictionary(freeX, freeY, freeZ, freeRX, freeRY, freeRZ);
        }

        public KinematicSolverJointInformation(JointData joint, SolverRepManager solverRepMgr)
        {
            _dofNameIndexDictionary = new Dictionary<string, int>();
            _lastValidIncrementDictionary = new Dictionary<string, double>();
            _originalIncrementDictionary = new Dictionary<string, double>();
            LastValidOrigin = new Point3D();

            _id = joint.Id.ToString();
            var baseReferenceFrame = joint.BaseReferenceFrame;
            _originalJointLocation = new Point3D(baseReferenceFrame.OriginX, baseReferenceFrame.OriginY,
                baseReferenceFrame.OriginZ);
            Vector3D xAxis = new Vector3D(baseReferenceFrame.XAxis);
            Vector3D yAxis = new Vector3D(baseReferenceFrame.YAxis);
            Vector3D zAxis = new Vector3D(baseReferenceFrame.ZAxis);
            _originalJointOrientation = new RotationMatrix(xAxis, yAxis, zAxis);
            _solverRepMgr = solverRepMgr;
            PopulateDofNameIndexDictionary(joint);
        }

        /*
        * Methods
        */

        /// <summary>
        /// Populates a data structure where dof names correlate with their index in motion matrix
        /// </summary>
        private void PopulateDofNameIndexDictionary(bool freeX, bool freeY, bool freeZ, bool freeRX, bool freeRY,
            bool freeRZ)
        {
            // Indices are assigned in fixed order X, Y, Z, RX, RY, RZ over free dofs only, so with
            // only Y and RZ free, Y gets 0 and RZ gets 1.
            int dofCount = 0;

            //When the dof is free we need to add the index.
            #region FreeDegreesOfFreedom
            if (freeX) _dofNameIndexDictionary.Add("Translation X", dofCount++);
            if (freeY) _dofNameIndexDictionary.Add("Translation Y", dofCount++);
            if (freeZ) _dofNameIndexDictionary.Add("Translation Z", dofCount++);
            if (freeRX) _dofNameIndexDictionary.Add("Rotation X", dofCount++);
            if (freeRY) _dofNameIndexDictionary.Add("Rotation Y", dofCount++);
            // No post-increment here because Rotation Z is always the last dof and the count is
            // not read afterwards.
            if (freeRZ) _dofNameIndexDictionary.Add("Rotation Z", dofCount);
            #endregion
        }

        private void PopulateDofNameIndexDictionary(JointData joint)
        {
            var jointBehavior = joint.JointBehaviorData;
            int dofCounts = 0;

            // Only a general joint formulation is read field by field; every other joint type
            // takes its dofs from the descriptor tree of its joint type.
            if (jointBehavior.JointFormulation is GeneralJointData formulation)
            {
                if (formulation.TranslationX == GeneralJointData.TranslationalDOFBehavior.Free)
                    _dofNameIndexDictionary.Add("Translation X", dofCounts++);

                if (formulation.TranslationY == GeneralJointData.TranslationalDOFBehavior.Free)
                    _dofNameIndexDictionary.Add("Translation Y", dofCounts++);

                if (formulation.TranslationZ == GeneralJointData.TranslationalDOFBehavior.Free)
                    _dofNameIndexDictionary.Add("Translation Z", dofCounts++);

                // Rotation is a single setting, so the FreeX, FreeY, FreeZ and Free branches
                // are mutually exclusive and at most one of them adds rotations.
                if (formulation.Rotation == GeneralJointData.RotationalDOFBehavior.FreeX)
                    _dofNameIndexDictionary.Add("Rotation X", dofCounts++);

                if (formulation.Rotation == GeneralJointData.RotationalDOFBehavior.FreeY)
                    _dofNameIndexDictionary.Add("Rotation Y", dofCounts++);

                if (formulation.Rotation == GeneralJointData.RotationalDOFBehavior.FreeZ)
                    _dofNameIndexDictionary.Add("Rotation Z", dofCounts);

                //If the rotation behavior is free, then all three rotations are free
                if (formulation.Rotation == GeneralJointData.RotationalDOFBehavior.Free)
                {
                    _dofNameIndexDictionary.Add("Rotation X", dofCounts++);
                    _dofNameIndexDictionary.Add("Rotation Y", dofCounts++);
                    _dofNameIndexDictionary.Add("Rotation Z", dofCounts);
                }
            }
            else
            {
                var dofDesc = _solverRepMgr.DOFUtility.GetDegreeOfFreedomDescriptorFromJointType(jointBehavior.JointType);
                InsertDofToDictionary(dofDesc, ref dofCounts);
            }
        }

        /// <summary>
        /// Walks the descriptor tree depth first, adding a leaf only when its engineering name is
        /// one of the six known dof names; other names are skipped and their children searched. The
        /// shared counter keeps indices contiguous across the recursion, and a name met twice makes
        /// Dictionary.Add throw.
        /// </summary>
        public void InsertDofToDictionary(DegreeOfFreedomDescriptor dofDesc, ref int dofCount)
        {
            if (!string.IsNullOrEmpty(dofDesc.EngineeringName) &&
                (dofDesc.EngineeringName == "Rotation X" ||
                 dofDesc.EngineeringName == "Rotation Y" ||
                 dofDesc.EngineeringName == "Rotation Z" ||
                 dofDesc.EngineeringName == "Translation X" ||
                 dofDesc.EngineeringName == "Translation Y" ||
                 dofDesc.EngineeringName == "Translation Z"))
            {
                _dofNameIndexDictionary.Add(dofDesc.EngineeringName, dofCount++);
                return;
            }

            if (dofDesc.DegreesOfFreedom == null || dofDesc.DegreesOfFreedom.Count <= 0) return;
            foreach (var subDesc in dofDesc.DegreesOfFreedom)
            {
                InsertDofToDictionary(subDesc, ref dofCount);
            }
        }

        public int GetDofIndex(string dofName)
        {
            // Throws KeyNotFoundException when the dof is not free on this joint.
            return _dofNameIndexDictionary[dofName];
        }

        /// <summary>
        /// Sets the last valid joint increment for a certain dof
        /// </summary>
        public void SetLastValidJointIncrement(string dofName, double increment)
        {
            _lastValidIncrementDictionary[dofName] = increment;
        }

        /// <summary>
        /// Sets the last valid joint increment dictionary for a given joint
        /// </summary>
        public void SetLastValidJointIncrement(Dictionary<string, double> jointIncrementDictionary)
        {
            // Stores the caller's dictionary by reference, so later changes the caller makes show
            // through here.
            _lastValidIncrementDictionary = jointIncrementDictionary;
        }

        /// <summary>
        /// Gets the last valid joint increment for a certain dof
        /// </summary>
        public double? GetLastValidJointIncrement(string dofName)
        {
            // Null means no increment has been recorded for this dof yet, which callers can tell
            // apart from a real zero.
            if (!_lastValidIncrementDictionary.ContainsKey(dofName)) return null;
            return _lastValidIncrementDictionary[dofName];
        }

        /// <summary>
        /// Gets the last valid joint increments for all dofs for a certain joint
        /// </summary>
        public Dictionary<string, double> GetLastValidJointIncrement()
        {
            return _lastValidIncrementDictionary;
        }

        /// <summary>
        /// Sets the joint increment for a certain dof
        /// </summary>
        public void SetOriginalIncrement(string dofName, double increment)
        {
            _originalIncrementDictionary[dofName] = increment;
        }

        /// <summary>
        /// Sets the orignal joint increment dictionary for a given joint
        /// </summary>
        public void SetOriginalIncrements(Dictionary<string, double> jointIncrementDictionary)
        {
            _originalIncrementDictionary = jointIncrementDictionary;
        }

        /// <summary>
        /// Gets the original joint increment for a given joint from the dictionary
        /// </summary>
        public double GetOriginalIncrement(string dofName)
        {
            // An unrecorded dof reads as 0, so rotations are then measured from the original
            // orientation alone.
            if (!_originalIncrementDictionary.ContainsKey(dofName)) return 0.0;
            return _originalIncrementDictionary[dofName];
        }

        /// <summary>
        /// Compares a new joint location with respect to the joint base reference frame and determines what the local translation Direction is.
        /// This does not work for non-orthogonal translation Directions.
        /// </summary>
        /// <returns>Translation X, Translation Y, Translation Z or Unknown</returns>
        public string GetLocalTranslationDirection(Point3D newTranslation)
        {
            return GetLocalTranslationDirection(_originalJointLocation, newTranslation);
        }


        /// <summary>
        /// The world-space delta is carried into the joint's base frame by the transpose of its
        /// orientation. Only a move along exactly one local axis gets a name; for example a local
        /// delta of (0.5, 0, 1e-12) gives "Translation X", and (0.5, 0.2, 0) gives "Unknown". No
        /// movement at all also gives "Unknown".
        /// </summary>
        public string GetLocalTranslationDirection(Point3D oldTranslation, Point3D newTranslation)
        {
            Point3D deltaTranslation = newTranslation - oldTranslation;
            Vector3D xyzDelta = new Vector3D(deltaTranslation.ToArray());
            Vector3D localDelta = _originalJointOrientation.GetTranspose() * xyzDelta;

            // Components up to this size count as zero, which absorbs round-off from the frame
            // change.
            const double numericalPrecision = 1e-10;

            var translationDirection = "Unknown";

            if (Math.Abs(localDelta.X) > numericalPrecision)
                translationDirection = "Translation X";
            if (Math.Abs(localDelta.Y) > numericalPrecision)
            {
                if (translationDirection != "Unknown") return "Unknown";
                translationDirection = "Translation Y";
            }
            if (Math.Abs(localDelta.Z) > numericalPrecision)
                return translationDirection != "Unknown" ? "Unknown" : "Translation Z";

            return translationDirection;
        }


        /// <summary>
        /// Any direction other than Y or Z, "Unknown" included, falls back to the local X
        /// component. The result carries the user's length unit, not the solver's.
        /// </summary>
        public Quantity GetDirectionalTranslation(string translationDirection, Vector3D newTranslation)
        {
            Vector3D localDelta = _originalJointOrientation.GetTranspose() * newTranslation;

            double translation = localDelta.X;

            if (translationDirection == "Translation Y")
                translation = localDelta.Y;
            if (translationDirection == "Translation Z")
                translation = localDelta.Z;

            return new Quantity(translation, UnitsManager.GetUserUnitForQuantity("Length"));
        }

        public Quantity GetDirectionalTranslation(string translationDirection, Point3D newLocation)
        {
            Point3D deltaLocation = newLocation - _originalJointLocation;
            return GetDirectionalTranslation(translationDirection, new Vector3D(deltaLocation.ToArray()));
        }

        /// <summary>
        /// Only free dofs get an entry. Translations are local offsets from the original location,
        /// and rotations are copied from the given Euler angles by position, so the array must hold
        /// at least three values in X, Y, Z order whenever any rotation is free.
        /// </summary>
        public Dictionary<string, double> CalculateJointIncrements(Point3D newJointLocation, double[] newJointEulerAngles)
        {
            Dictionary<string, double> jointIncrementDictionary = new Dictionary<string, double>();
            Point3D deltaLocation = newJointLocation - _originalJointLocation;

            Vector3D xyzDelta = new Vector3D(deltaLocation.ToArray());
            Vector3D localDelta = _originalJointOrientation.GetTranspose() * xyzDelta;

            if (_dofNameIndexDictionary.ContainsKey("Translation X")) jointIncrementDictionary["Translation X"] = localDelta.X;
            if (_dofNameIndexDictionary.ContainsKey("Translation Y")) jointIncrementDictionary["Translation Y"] = localDelta.Y;
            if (_dofNameIndexDictionary.ContainsKey("Translation Z")) jointIncrementDictionary["Translation Z"] = localDelta.Z;
            if (_dofNameIndexDictionary.ContainsKey("Rotation X")) jointIncrementDictionary["Rotation X"] = newJointEulerAngles[0];
            if (_dofNameIndexDictionary.ContainsKey("Rotation Y")) jointIncrementDictionary["Rotation Y"] = newJointEulerAngles[1];
            if (_dofNameIndexDictionary.ContainsKey("Rotation Z")) jointIncrementDictionary["Rotation Z"] = newJointEulerAngles[2];

            return jointIncrementDictionary;
        }

        /// <summary>
        /// Rotations are taken relative to the original joint orientation and then shifted by the
        /// stored original increment of that dof.
        /// </summary>
        public Quantity GetRotation(Quaternion newOrientation, out string dofName)
        {
            // Find the quaternion Difference between the old and the new
            double[] eulerAngles = _originalJointOrientation.ToQuaternion().QuaternionDifference(newOrientation).QuaternionToTransformMatrix().MatrixToMelmedexEulerAngle();
            double rotation = 0.0;
            dofName = "Unknown";

            // Note that the matrix.MatrixToMelmedexEulerAngle() code will not discriminate against situations
            //  where a rotation is arbitrary ie. Joint has no rotational degrees of freedom.

            if (_dofNameIndexDictionary.ContainsKey("Rotation X") &&
                !(DoubleComparator.Equals(eulerAngles[0], 0.0, 1e-08)))
            {
                dofName = "Rotation X";
                rotation = eulerAngles[0] + GetOriginalIncrement("Rotation X");
            }
            if (_dofNameIndexDictionary.ContainsKey("Rotation Y") &&
                !(DoubleComparator.Equals(eulerAngles[1], 0.0, 1e-08)))
            {
                dofName = "Rotation Y";
                rotation = eulerAngles[1] + GetOriginalIncrement("Rotation Y");
            }
            if (_dofNameIndexDictionary.ContainsKey("Rotation Z") &&
                !(DoubleComparator.Equals(eulerAngles[2], 0.0, 1e-08)))
            {
                dofName = "Rotation Z";
                rotation = eulerAngles[2] + GetOriginalIncrement("Rotation Z");
            }
            return new Quantity(RotationBoundaryCheck(rotation), "radian");
        }

        /// <summary>
        /// Brings a rotation that passed PI or -PI back by one full revolution
        /// </summary>
        private static double RotationBoundaryCheck(double rotation)
        {
            if (rotation > Math.PI)
                rotation -= (2 * Math.PI);
            else if (rotation < -Math.PI)
                rotation += (2 * Math.PI);
            return rotation;
        }
    }
}
