using System.Collections.Generic;
using Melmedex.Asm.Services.Core.Interfaces;
using Melmedex.Asm.Services.DataTransferObjects;
using Melmedex.Asm.Services.DataTransferObjects.BoundaryConditions;
using Melmedex.Asm.Services.DataTransferObjects.Connections;
using Melmedex.Asm.Services.SolverRepManagement;
using Melmedex.Asm.Services.SolverRepManagement.Sections;
using Melmedex.Asm.Services.Kinematic.SolverRepGenerator;

namespace Melmedex.Asm.Services.Kinematic
{
    public class KinematicSolverRepManager : SolverRepManager
    {
        public KinematicSolverRepManager()
        {
        }

        /// <summary>
        /// This method allows creator class to initialize everything required for generation and execution of solverReps.
        /// It should do following mandatory jobs.
        /// 1. Register all generators in the solverRepManager
        /// 2. Register dependencies in generators
        /// 3. Register all objects for command generation and execution
        /// </summary>
        public void InitializeSolverRepGeneratorsAndDependecies()
        {

            //Register all the generators in the solverRepManager
            RegisterGenerator<PhysicsOptionData>(new KinematicBodyRepGenerator(this));
            RegisterGenerator<JointData>(new KinematicJointRepGenerator(this));
            RegisterGenerator<SupportData>(new KinematicSupportRepGenerator(this));
            RegisterGenerator<ContactData>(new KinematicBondedContactRepGenerator(this));
            RegisterGenerator<DisplacementData>(new KinematicDisplacementRepGenerator(this));
        }

        /// <summary>
        /// This method allows creator class to create and execute all live commands for SolverReps.
        /// </summary>
        public override void ExecuteLiveCommands()
        {
            // The full set of reps is collected once and passed to every section, so each section
            // can see reps made by the others.
            var allSolverReps = GetAllSolverReps();
            foreach (Section section in RootSections)
            {
                ExecuteLiveSectionCommands(section, allSolverReps);
            }
        }

        /// <summary>
        /// Sections that produce bulk commands are left out of live execution here, but their child
        /// sections are still visited depth first, parents before children.
        /// </summary>
        public void ExecuteLiveSectionCommands(Section section, HashSet<ISolverRep> allSolverReps)
        {
            if (!(section is IGenerateBulkCommands))
            {
                section.ExecuteLiveCommands(allSolverReps);
            }

            foreach (Section innerSection in section.Sections)
            {
                ExecuteLiveSectionCommands(innerSection, allSolverReps);
            }
        }

        /*
         * This method allows to get all generated solverReps for a DTO type T.
         * Example Call
         * IEnumerable<MaterialData> materialSolverReps = GeneratedSolverRepsByDTO<MaterialData>();
         */
        public IEnumerable<ISolverRep> GeneratedSolverRepsByDTO<T>()
        {
            foreach (T dto in this.GetDTO<T>())
            {
                foreach (ISolverRep solverRep in this.GetSolverReps(dto))
                {
                    yield return solverRep;
                }
            }
        }

    }
}
