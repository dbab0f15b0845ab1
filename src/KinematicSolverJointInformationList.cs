using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Core.Units;
using Melmedex.Libraries.MathObjects;
using Melmedex.Asm.Services.DataTransferObjects.Connections;
using Melmedex.Asm.Services.SolverRepManagement;

namespace Melmedex.Asm.Services.Kinematic
{
    /// <summary>
    /// An inherited generic list which adds helper methods with respect to the KinematicSolverJointInformation
    /// </summary>
    public class KinematicSolverJointInformationList : List<KinematicSolverJointInformation>
    {
        /// <summary>
        /// Ids are compared as strings from joint.Id.ToString(), the same form the record stores.
        /// </summary>
        public KinematicSolverJointInformation CreateNewKinematicSolverJointInformation(JointData joint, SolverRepManager solverRepMgr)
        {
            //Can't have two KinematicSolverJointInformation with the same joint Id
            var existingJoint = this.FirstOrDefault(jnt => jnt.Id == joint.Id.ToString());
            // Stops a second record for the same joint, which would otherwise never be found since
            // lookups return the first match.
            if (existingJoint != null)
                throw new InvalidOperationException($"Joint '{joint.Id}' already included in KinematicSolverJointInformationList.");
            existingJoint = new KinematicSolverJointInformation(joint, solverRepMgr);
            this.Add(existingJoint);
            return existingJoint;
        }

        /// <summary>
        /// Gets a list of all the joints in the list
        /// </summary>
        public List<string> GetJointIdList()
        {
            return this.Select(kinematicSolverJointInformation => kinematicSolverJointInformation.Id).ToList();
        }

        /// <summary>
        /// Most pass-through methods below throw NullReferenceException for an unknown joint id,
        /// because the lookup returns null; only the getters that check for null fall back to
        /// defaults.
        /// </summary>
        public int GetDofIndex(string jointId, string dofName)
        {
            return FindExistingKinematicSolverJointInformation(jointId).GetDofIndex(dofName);
        }

        /// <summary>
        /// Finds an existing KinematicSolverJointInformation that matches the joint Id.
        /// </summary>
        public KinematicSolverJointInformation FindExistingKinematicSolverJointInformation(string jointId)
        {
            // Returns null when no record has that id.
            return this.FirstOrDefault(jnt => jnt.Id == jointId);
        }

        public string GetLocalTranslationDirection(string jointId, Point3D newLocation)
        {
            return FindExistingKinematicSolverJointInformation(jointId).GetLocalTranslationDirection(newLocation);
        }

        public string GetLocalTranslationDirection(string jointId, Point3D oldLocation, Point3D newLocation)
        {
            return FindExistingKinematicSolverJointInformation(jointId).GetLocalTranslationDirection(oldLocation, newLocation);
        }

        public Quantity GetDirectionalTranslation(string jointId, string translationDirection, Point3D newLocation)
        {
            return FindExistingKinematicSolverJointInformation(jointId).GetDirectionalTranslation(translationDirection, newLocation);
        }
        
        public Quantity GetDirectionalTranslation(string jointId, string translationDirection, Vector3D newTranslation)
        {
            return FindExistingKinematicSolverJointInformation(jointId).GetDirectionalTranslation(translationDirection, newTranslation);
        }
        
        public Quantity GetRotation(string jointId, Quaternion newOrientation, out string dofName)
        {
            return FindExistingKinematicSolverJointInformation(jointId).GetRotation(newOrientation, out dofName);
        }

        public Dictionary<string, double> CalculateJointIncrements(string jointId, Point3D newJointLocation, double[] newJointEulerAngles)
        {
            return FindExistingKinematicSolverJointInformation(jointId).CalculateJointIncrements(newJointLocation,
                newJointEulerAngles);
        }

        public void SetLastValidJointIncrement(string jointId, string dofName, double increment)
        {
            FindExistingKinematicSolverJointInformation(jointId).SetLastValidJointIncrement(dofName, increment);
        }

        public void SetLastValidJointIncrement(string jointId, Dictionary<string, double> jointIncrementDictionary)
        {
            FindExistingKinematicSolverJointInformation(jointId).SetLastValidJointIncrement(jointIncrementDictionary);
        }

        /// <summary>
        /// Gets the last valid joint increment for a given joint, if found
        /// </summary>
        public double? GetLastValidJointIncrement(string jointId, string dofName)
        {
            var jointInfo = this.FirstOrDefault(jnt => jnt.Id == jointId);
            if (jointInfo != null)
                return jointInfo.GetLastValidJointIncrement(dofName);
            // An unknown joint gives 0.0, while a known joint with no recorded increment gives
            // null, so the two cases read differently.
            return 0.0;
        }

        /// <summary>
        /// Sets the joint increment for a given joint in the dictionary
        /// </summary>
        public void SetOriginalIncrement(string jointId, string dofName, double increment)
        {
            FindExistingKinematicSolverJointInformation(jointId).SetOriginalIncrement(dofName, increment);
        }

        public void SetOriginalIncrements(string jointId, Dictionary<string, double> jointIncrementDictionary)
        {
            FindExistingKinematicSolverJointInformation(jointId).SetOriginalIncrements(jointIncrementDictionary);
        }

        /// <summary>
        /// Gets the original joint increment for a given joint, if found
        /// </summary>
        public double GetOriginalIncrement(string jointId, string dofName)
        {
            var jointInfo = this.FirstOrDefault(jnt => jnt.Id == jointId);
            return jointInfo != null ? jointInfo.GetOriginalIncrement(dofName) : 0.0;
        }

        /// <summary>
        /// Gets the last valid joint increment dictionary for a given joint
        /// </summary>
        public Dictionary<string, double> GetLastValidJointIncrement(string jointId)
        {
            var jointInfo = this.FirstOrDefault(jnt => jnt.Id == jointId);
            // Gives a fresh empty dictionary for an unknown joint, so writing to it has no effect
            // on any record.
            return jointInfo != null ? jointInfo.GetLastValidJointIncrement() : new Dictionary<string, double>();
        }

        /// <summary>
        /// Sets the last valid joint location for a given joint
        /// </summary>
        public void SetLastValidJointOrigin(string jointId, Point3D origin)
        {
            FindExistingKinematicSolverJointInformation(jointId).LastValidOrigin = origin;
        }

        /// <summary>
        /// Gets the last valid joint location for a given joint if found
        /// </summary>
        public Point3D GetLastValidJointOrigin(string jointId)
        {
            var jointInfo = this.FirstOrDefault(jnt => jnt.Id == jointId);
            // An unknown joint gives a default Point3D rather than null.
            return jointInfo != null ? jointInfo.LastValidOrigin : new Point3D();
        }
    }
}
