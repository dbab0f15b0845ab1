/*
 * Turns a bonded contact into fixed joints for the kinematic solver. Generate ignores anything
 * that is not ContactData with bonded behaviour. For every pair made of a part from the first
 * location and a part from the second, it looks up both body reps and adds one coordinate system
 * rep per body at the global frame's origin and axes. It then joins the two frames with a fixed
 * joint. Body reps must already be in the shared manager before Generate runs, and GetSolverReps
 * later reads the joint and frame reps back from it.
 */
using System.Collections.Generic;
using System.Linq;
using Melmedex.Asm.Services.DataTransferObjects.BoundaryConditions;
using Melmedex.Asm.Services.DataTransferObjects.Common;
using Melmedex.Asm.Services.DataTransferObjects.Connections;
using Melmedex.Asm.Services.Kinematic.SolverReps;
using Melmedex.Asm.Services.SolverRepManagement.Utilities;
using Melmedex.Libraries.MathObjects;
using Melmedex.Asm.Services.Core.Interfaces;

namespace Melmedex.Asm.Services.Kinematic.SolverRepGenerator
{
    /// <summary>
    /// Kinematic implementation of the IGenerateSolverRep interface that generates a solver
    /// representation for the provided ContactData input.
    /// </summary>
    public class KinematicBondedContactRepGenerator : IGenerateSolverRep
    {
        /// <summary>
        /// The solver representation manager.
        /// </summary>
        public KinematicSolverRepManager CurrentSolverRepManager { get; private set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public KinematicBondedContactRepGenerator(KinematicSolverRepManager solverRepMgr)
        {
            // Every lookup and every new rep goes through this manager, so it must be the one that
            // already holds the body reps.
            CurrentSolverRepManager = solverRepMgr;
        }

        /// <summary>
        /// Generate a solver representation for the provided ContactData input.
        /// </summary>
        /// <param name="obj"></param>
        public void Generate(object obj)
        {
            var contactData = obj as ContactData;
            if (contactData == null)
                return;

            ContactBehaviorData contactBehaviorData = contactData.ContactBehaviorData;
            // Contacts with no behaviour, or with any contact type other than Bonded, produce no
            // reps at all.
            if (contactBehaviorData == null || contactBehaviorData.ContactType != ContactType.Bonded)
                return;

            var baseParts = contactData.Location1.References;
            var mobileParts = contactData.Location2.References;
            // First throws when the manager holds no frame marked global; this frame's origin and
            // axes place both frames of every joint.
            var globalRefFrame = CurrentSolverRepManager.GetDTO<ReferenceFrameData>().First(x => x.IsGlobal);

            // Counts pairs across both loops and is never reset, so ids stay distinct over the
            // whole contact.
            int index = 0;
            foreach (var referencePart in baseParts)
            {
                // First throws when no body rep has this part id, so a missing body rep ends
                // Generate with an exception.
                KinematicBodyRep baseSolverRep = CurrentSolverRepManager.GetSolverReps<KinematicBodyRepGenerator>().First(kinematicBodyRep => (kinematicBodyRep as KinematicBodyRep).PartId == referencePart.PartId) as KinematicBodyRep;
                foreach (var mobilePart in mobileParts)
                {
                    // Kinematic Body Reps
                    KinematicBodyRep mobileSolverRep = CurrentSolverRepManager.GetSolverReps<KinematicBodyRepGenerator>().First(kinematicBodyRep => (kinematicBodyRep as KinematicBodyRep).PartId == mobilePart.PartId) as KinematicBodyRep;

                    // Global refFrame data
                    Point3D refFramePoint = new Point3D(globalRefFrame.OriginX, globalRefFrame.OriginY, globalRefFrame.OriginZ);
                    Vector3D xAxis = new Vector3D(globalRefFrame.XAxis);
                    Vector3D yAxis = new Vector3D(globalRefFrame.YAxis);
                    Vector3D zAxis = new Vector3D(globalRefFrame.ZAxis);

                    //  Global RefFrame Reps
                    KinematicCoordinateSystemRep coordinateSystemRep1 = GeneratorUtilities.CreateAndAddReferenceFrameRepToDTO(globalRefFrame, baseSolverRep, refFramePoint, xAxis, yAxis, zAxis, CurrentSolverRepManager);
                    // Both frames share the global origin and axes and differ only in the body
                    // they are attached to.
                    KinematicCoordinateSystemRep coordinateSystemRep2 = GeneratorUtilities.CreateAndAddReferenceFrameRepToDTO(globalRefFrame, mobileSolverRep, refFramePoint, xAxis, yAxis, zAxis, CurrentSolverRepManager);

		    string jointId = contactData.Id.ToString();
                    index++;
                    if (index > 1)
                    {
                        // With two base parts, two mobile parts and contact id 5, the four joints
                        // get ids 5, 5:2, 5:3 and 5:4.
                        jointId = contactData.Id + ":" + index;
                    }
                    // Create and add the joint rep to the dto
                    GeneratorUtilities.CreateAndAddJointRepToDTO(contactData, JointType.Fixed, coordinateSystemRep1, coordinateSystemRep2, CurrentSolverRepManager, jointId);
                }
            }
        }

        /// <summary>
        ///  Get the solver representation handled by this generator.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ISolverRep> GetSolverReps()
        {
            // Union puts the frame reps first and drops any rep that appears in both sequences.
            IEnumerable<ISolverRep> jointSolverReps = CurrentSolverRepManager.GeneratedSolverRepsByDTO<ContactData>().OfType<KinematicJointRep>()
                .Cast<ISolverRep>();
            IEnumerable<ISolverRep> referenceFrameSolverReps = CurrentSolverRepManager.GeneratedSolverRepsByDTO<ReferenceFrameData>().OfType<KinematicCoordinateSystemRep>()
                .Cast<ISolverRep>();
            return referenceFrameSolverReps.Union(jointSolverReps);
        }
    }
}
