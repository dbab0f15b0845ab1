/*
 * Builds the section tree the solver rep manager walks, in one of two forms. The full solve tree
 * writes a script: an initialization header, a preprocessing branch with body, coordinate system,
 * joint, inertia load and joint driver sections, a start section and an end preprocessing footer.
 * The interactive tree drives the solver directly. It has only preprocessing with bodies,
 * coordinate systems and joints, plus an end footer that sets the model size. Within
 * preprocessing, bodies are added before coordinate systems, and coordinate systems before joints.
 * This is the dependency order of their script variables and solver ids. Each builder also records
 * the chosen mode in a static flag.
 */
using Melmedex.Asm.Services.Kinematic.CommandGenerators;
using Melmedex.Asm.Services.Kinematic.SolverReps;
using Melmedex.Asm.Services.SolverRepManagement.Sections;

namespace Melmedex.Asm.Services.Kinematic.Sections
{
    /// <summary>
    /// Class to hold the defining structure of a simple Kinematic sim - add solver sections, add solver reps and command generators
    /// </summary>
    public static class KinematicSectionsDefinition
    {
        /// <summary>
        /// Process-wide state. Whichever builder ran last decides its value, and callers can also
        /// overwrite it through the property.
        /// </summary>
        private static bool _isInteractiveSolve;
        public static bool IsInteractiveSolve
        {
            get => _isInteractiveSolve;
            set => _isInteractiveSolve = value;
        }

        /// <summary>
        /// method to create a tree section definition based on the solve mode
        /// </summary>
        public static TreeRootSectionDescriptor CreateTreeSectionsDefinition(bool isInteractiveSolve, IProvideKinematicSolver iProvideKinematicSolver)
        {
            return isInteractiveSolve ?
                   CreateTreeSectionsInteractiveSolveDefinition(iProvideKinematicSolver) :
                   CreateTreeSectionsFullSolveDefinition(iProvideKinematicSolver);
        }

        /// <summary>
        /// Registers only script generators, so this tree produces text rather than live solver
        /// calls.
        /// </summary>
        public static TreeRootSectionDescriptor CreateTreeSectionsFullSolveDefinition(IProvideKinematicSolver iProvideKinematicSolver)
        {
            _isInteractiveSolve = false;
            var rootSection = new TreeRootSectionDescriptor();
            // One header instance is shared. Only the sections it is registered on get its text,
            // so the body, coordinate system and joint sections write no heading in this tree.
            var headerCommGen = new KinematicHeaderCommandGenerator();
            // Its footer text appears only on EndPreprocessingSection. Registering it on the start
            // section therefore adds nothing to the script.
            var footerCommGen = new KinematicFooterCommandGenerator(iProvideKinematicSolver);

            bool stepDependent = true; // used for 'IsActive' path - SMR engine checks if current step needs to exec this section

            // initialisation section - non-exposed


            var initSection = rootSection.AddChild<InitializationSection>(stepDependent);
            // Exposure is set to false on this section and on the others in both trees.
            initSection.Exposure = false;
            initSection.RegisterHeaderCommandGenerator(headerCommGen);

            // preprocessing
            var simpreproc = rootSection.AddChild<PreprocessingSection>(stepDependent);
            simpreproc.Exposure = false;
            simpreproc.RegisterHeaderCommandGenerator(headerCommGen);

            // start
            var start = simpreproc.AddChild<StartSection>(stepDependent);
            start.RegisterFooterCommandGenerator(footerCommGen);
            start.Exposure = false;

            // end preprocessing

            var endpreprocessing = rootSection.AddChild<EndPreprocessingSection>(stepDependent);
            endpreprocessing.RegisterFooterCommandGenerator(footerCommGen);

            // Body section - non-exposed
            var bodySection = simpreproc.AddChild<KinematicBodySection>(stepDependent);
            // A single generator argument registers the script path only. Compare the interactive
            // tree, which passes the generator twice.
            var bodyCommandGenerator = new KinematicBodyCommandGenerator(iProvideKinematicSolver);
            bodySection.RegisterCommandGenerator<KinematicBodyRep>(bodyCommandGenerator);
            bodySection.Exposure = false;

            // Coordinate systems come after bodies because their script lines reference body
            // variables.
            var coordinateSystemSection = simpreproc.AddChild<KinematicCoordinateSystemSection>(stepDependent);
            var coordinateSystemCommandCommandGenerator = new KinematicCoordinateSystemCommandGenerator(iProvideKinematicSolver);
            coordinateSystemSection.RegisterCommandGenerator<KinematicCoordinateSystemRep>(coordinateSystemCommandCommandGenerator);
            coordinateSystemSection.Exposure = false;

            // Joints - non-exposed
            var jointSection = simpreproc.AddChild<KinematicJointSection>(stepDependent);
            // Joints come after coordinate systems because they reference frame variables.
            var jointCommandGenerator = new KinematicJointCommandGenerator(iProvideKinematicSolver);
            jointSection.RegisterCommandGenerator<KinematicJointRep>(jointCommandGenerator);
            jointSection.Exposure = false;

            // Inertia loads and joint drivers appear only in this tree. The interactive tree does
            // not create these sections.
            var inertiaLoadSection = simpreproc.AddChild<KinematicInertiaLoadSection>(stepDependent);
            var inertiaLoadCommandGenerator = new KinematicInertiaLoadCommandGenerator();
            inertiaLoadSection.RegisterCommandGenerator<KinematicInertiaLoadRep>(inertiaLoadCommandGenerator);
            inertiaLoadSection.RegisterHeaderCommandGenerator(headerCommGen);
            inertiaLoadSection.Exposure = false;

            var jointDriverSection = simpreproc.AddChild<KinematicJointDriverSection>(stepDependent);
            var jointDriveCommandGenerator = new KinematicJointDriverCommandGenerator();
            jointDriverSection.RegisterCommandGenerator<KinematicJointDriverRep>(jointDriveCommandGenerator);
            jointDriverSection.RegisterHeaderCommandGenerator(headerCommGen);
            jointDriverSection.Exposure = false;
            

            return rootSection;
        }


        /// <summary>
        /// Interactive solve section definition.
        /// </summary>
        public static TreeRootSectionDescriptor CreateTreeSectionsInteractiveSolveDefinition(IProvideKinematicSolver iProvideKinematicSolver)
        {
            // Has no initialization section or header generator, so no script preamble or headings
            // are produced.
            _isInteractiveSolve = true;
            var rootSection = new TreeRootSectionDescriptor();
            // Here, the footer's useful work is its live part: setting the model size and
            // completing initialisation.
            var footerCommGen = new KinematicFooterCommandGenerator(iProvideKinematicSolver);

            bool stepDependent = true; 

            // preprocessing
            var simpreproc = rootSection.AddChild<PreprocessingSection>(stepDependent);

            // Body section
            var bodySection = simpreproc.AddChild<KinematicBodySection>(stepDependent);
            var bodyCommandGenerator = new KinematicBodyCommandGenerator(iProvideKinematicSolver);
            // The same instance is passed twice because it implements both the script and live
            // command interfaces.
            bodySection.RegisterCommandGenerator<KinematicBodyRep>(bodyCommandGenerator, bodyCommandGenerator);
            bodySection.Exposure = false;

            var coordinateSystemSection = simpreproc.AddChild<KinematicCoordinateSystemSection>(stepDependent);
            var coordinateSystemCommandCommandGenerator = new KinematicCoordinateSystemCommandGenerator(iProvideKinematicSolver);
            coordinateSystemSection.RegisterCommandGenerator<KinematicCoordinateSystemRep>(coordinateSystemCommandCommandGenerator, coordinateSystemCommandCommandGenerator);
            coordinateSystemSection.Exposure = false;

            // Joints section
            var jointSection = simpreproc.AddChild<KinematicJointSection>(stepDependent);
            var jointCommandGenerator = new KinematicJointCommandGenerator(iProvideKinematicSolver);
            jointSection.RegisterCommandGenerator<KinematicJointRep>(jointCommandGenerator, jointCommandGenerator);
            jointSection.Exposure = false;
           

            // end preprocessing
            var endpreprocessing = rootSection.AddChild<EndPreprocessingSection>();
            // Unlike every other section here, this one is added without the stepDependent
            // argument.
            endpreprocessing.RegisterFooterCommandGenerator(footerCommGen);           

            return rootSection;
        }
    }

    /// <summary>
    /// Class that holds the names of the Kinematics sections found in KinematicSectionsDefinition.
    /// </summary>
    internal class KinematicSectionNames
    {
        /// <summary>
        /// These literals correspond to the Name values in section descriptors. For example,
        /// "Joint" matches KinematicJointSection.
        /// </summary>
        public const string BodySection = "Body";
        public const string InertiaLoadSection = "Inertia Load";
        public const string JointSection = "Joint";
        public const string JointDriverSection = "JointDriver";
        public const string ReferenceFrameSection = "ReferenceFrame";
    }
}
