/*
 * Turns the selected physics option into rigid-body reps for the solver. Generate walks the
 * references of the option's location and fetches each reference's body DTO and density. From
 * these it derives mass, principal inertia and orientation, and a size value, then hands them to
 * GeneratorUtilities.CreateAndAddBodyRepToDTO, which registers the rep under the option.
 * GetSolverReps later reads back only the body reps stored under PhysicsOptionData. Both methods
 * rely on the manager given to the constructor.
 */
namespace Melmedex.Asm.Services.Kinematic.SolverRepGenerator
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Melmedex.Asm.Services.Core.Interfaces;
    using Melmedex.Asm.Services.DataTransferObjects;
    using Melmedex.Asm.Services.DataTransferObjects.Common;
    using Melmedex.Asm.Services.DataTransferObjects.Proxies.Kinematic;
    using Melmedex.Asm.Services.Kinematic.Utilities;
    using Melmedex.Asm.Services.Kinematic.SolverReps;
    using Melmedex.Asm.Services.SolverRepManagement.Utilities;
    using Melmedex.Core.Units;
    using Melmedex.Libraries.MathObjects;
    
    /// <summary>
    /// Class to handle the translation of Kinematic model setting from DTO, and generate Preprocessor object.
    /// </summary>
    public class KinematicBodyRepGenerator : IGenerateSolverRep
    {
        /// <summary>
        /// Keeps the manager used for every DTO lookup and for registering the body reps that
        /// Generate creates.
        /// </summary>
        public KinematicBodyRepGenerator(KinematicSolverRepManager solverRepMgr)
        {
            this.CurrentSolverRepManager = solverRepMgr;
        }

        /// <summary>
        /// Gets the current project's preprocessor object.
        /// </summary>
        public KinematicSolverRepManager CurrentSolverRepManager { get; private set; }

        /// <summary>
        /// Generates the references based on the preprocessing option.
        /// </summary>
        /// <param name="obj">Represents a preprocessing option can null for update/sync.</param>
        public void Generate(object obj)
        {
            // Any other argument, null included, makes Generate return without creating bodies.
            PhysicsOptionData rbdOption = obj as PhysicsOptionData;
            if (rbdOption == null)
            {
                return;
            }

            // One body rep is created per reference, in the order of the location's reference
            // list.
            foreach (ReferenceData refData in rbdOption.Location.References)
            {
                PointData centroid =  refData.Centroid;
                var refDensity = GeneralUtilities.GetRefDensity(CurrentSolverRepManager, refData.ReferenceId);

                // A non-topological reference stops the loop with an exception, and bodies made
                // for earlier references are not removed here.
                if (refData.EntityType != ReferenceEntityType.Topology)
                {
                    throw new InvalidOperationException("The given configuration component is not topological.");
                }
                KinematicBodyData bodyBaseData = CurrentSolverRepManager.GetDTOByID<KinematicBodyData>((uint) refData.ReferenceId);
                // Mass calculation
                var vol = bodyBaseData.Volume.Value;
                // Mass is density times body volume, tagged with the user's mass unit, and
                // CreateAndAddBodyRepToDTO converts it to kg later; density 2 and volume 3 give 6.
                Quantity mass = new Quantity(refDensity * vol, Melmedex.Core.Units.UnitsManager.GetUserUnitForQuantity("Mass"));

                Vector3D inertiaDirectionMXG;
                Vector3D inertiaDirectionMYG;
                Vector3D inertiaDirectionMZG;
                Quantity[] principalMomentOfInertia;
                KinematicsUtilities.CalculatePrincipalMomentsOfInertia(
                    CurrentSolverRepManager, refData, out principalMomentOfInertia, out inertiaDirectionMXG,
                    out inertiaDirectionMYG, out inertiaDirectionMZG);

                // The three principal axes become the body's orientation, which matches the rep
                // storing only the diagonal terms Ixx, Iyy and Izz.
                RotationMatrix orientationMatrix = new RotationMatrix(inertiaDirectionMXG, inertiaDirectionMYG, inertiaDirectionMZG);
                double[] boxMin = bodyBaseData.BoxMin;
                double[] boxMax = bodyBaseData.BoxMax;
                // Size is the bounding-box diagonal, labelled in metres: a box from (0,0,0) to
                // (3,4,0) gives sqrt(9+16+0) = 5.
                var xDist = boxMax[0] - boxMin[0];
                var yDist = boxMax[1] - boxMin[1];
                var zDist = boxMax[2] - boxMin[2];
                var size = new Quantity(
                    Math.Sqrt((xDist * xDist) + (yDist * yDist) + (zDist * zDist)),
                    "m");

                // Create the body
                GeneratorUtilities.CreateAndAddBodyRepToDTO(
                    rbdOption,
                    refData.ReferenceId, 
                    refData.PartId,
                    mass,
                    principalMomentOfInertia,
                    centroid,
                    orientationMatrix,
                    this.CurrentSolverRepManager,
                    size);
            }
        }

        #region I generate solver representation implementation.

        /// <summary>
        /// Gets all body  objects.
        /// </summary>
        /// <returns>All body objects.</returns>
        public IEnumerable<ISolverRep> GetSolverReps()
        {
            // Narrows the reps registered under PhysicsOptionData to body reps, the kind Generate
            // adds.
            return CurrentSolverRepManager.GeneratedSolverRepsByDTO<PhysicsOptionData>().OfType<KinematicBodyRep>().Cast<ISolverRep>();
        }

        #endregion
    }
}
