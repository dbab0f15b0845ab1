/*
 * Wraps a rigid-body motion solver behind IProvideKinematicSolver: the caller builds bodies, body
 * coordinate systems and joints, drives one joint at a time to a fixed angle or translation,
 * solves, and reads back joint locations, joint rotations and body transforms. Every method works
 * on the environment returned by CS_Environment.GetDefault() rather than holding its own
 * reference. Two dictionaries link the caller's identifiers to solver ids: GenerateBody and
 * GenerateJoint fill them, the Apply and Get methods read them, and ConfigurationComplete clears
 * them together with the solver's bodies, joints and drivers. The Status property follows the same
 * cycle, moving through Busy, Initialized and Solved and returning to Uninitialized at
 * ConfigurationComplete.
 */
using Melmedex.Asm.Services.DataTransferObjects.Connections;
using Melmedex.Libraries.MathObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Core.Units;
using Ans.MotionSolver.MSolverLib.CSMotion;

namespace Melmedex.Asm.Services.Kinematic
{

    /// <summary>
    /// RBD Solver provider
    /// </summary>
    public class RbdSolverProvider : IProvideKinematicSolver
    {
        // Solver status
        public enum SolverStatus
        {
            Uninitialized,
            Initialized,
            Busy,
            Solved
        };
        /// <summary>
        /// Read-only view of _status. Only ConfigurationInitialisation, the Apply methods,
        /// InteractiveSolve and ConfigurationComplete change it, and Initialized is set only after
        /// both solver initialisation calls succeed.
        /// </summary>
        public SolverStatus Status
        {
            get
            {
                return _status;
            }
        }
        /// <summary>
        /// Maps a solver joint id to the caller's joint id string. The caller's string is the
        /// value, not the key, so FindSolverJoint must scan the entries to find a joint.
        /// </summary>
        private Dictionary<int, string> _jointIdDictionary;
        /// <summary>
        /// Maps the caller's body reference id to the solver body id, which is the opposite
        /// direction from _jointIdDictionary. If the same reference id is passed to GenerateBody
        /// twice, the later body replaces the earlier mapping.
        /// </summary>
        private Dictionary<UInt64, int> _bodyIdDictionary;
        SolverStatus _status;

        const bool _outputDebugInformation = false;

        /// <summary>
        /// Extends PATH before anything else, so construction throws on any platform that
        /// AddAisolBinToPath rejects.
        /// </summary>
        public RbdSolverProvider()
        {
            AddAisolBinToPath();
            _jointIdDictionary = new Dictionary<int, string>();
            _bodyIdDictionary = new Dictionary<UInt64, int>();
            _status = SolverStatus.Uninitialized;
        }

        /// <summary>
        /// Appends the solver's platform-specific binary folder to this process's PATH. For
        /// example, with AWP_ROOT set to R on 64-bit Windows, the appended entry is
        /// R/aisol/bin/winx64. Only 64-bit Windows and 64-bit Unix are accepted. If AWP_ROOT is
        /// unset, ExpandEnvironmentVariables leaves the literal %AWP_ROOT% text in place. Each
        /// constructor call appends the entry again.
        /// </summary>
        void AddAisolBinToPath()
        {
            string path = Environment.GetEnvironmentVariable("PATH");
            string awp_root = Environment.ExpandEnvironmentVariables("%AWP_ROOT%");
            awp_root = System.IO.Path.Combine(awp_root, "aisol");
            awp_root = System.IO.Path.Combine(awp_root, "bin");
            // IntPtr.Size == 8 means a 64-bit process, so 32-bit processes reach the throw even on
            // Windows or Unix.
            if ((Environment.OSVersion.Platform == PlatformID.Win32NT) && (IntPtr.Size == 8))
            {
                awp_root = System.IO.Path.Combine(awp_root, "winx64");
            }
            else if ((Environment.OSVersion.Platform == PlatformID.Unix) && (IntPtr.Size == 8))

            {
                awp_root = System.IO.Path.Combine(awp_root, "Linux64");
            }
            else
            {
                throw new InvalidOperationException("Unknown operating system.");
            }
            // SetEnvironmentVariable without a target changes only the current process, so child
            // processes started later inherit the new PATH but the system settings do not change.
            Environment.SetEnvironmentVariable("PATH", path + System.IO.Path.PathSeparator + awp_root);
        }

        /// <summary>
        /// Configuration Initialisation
        /// </summary>
        public void ConfigurationInitialisation(string outputDir)
        {
            RbdSolverProviderDebugLogWriter("*** ConfigurationInitialisation");

            // Status stays Busy if either solver call below throws, because the reset to
            // Initialized comes only after both succeed.
            _status = SolverStatus.Busy;

            // The same log file path goes to the initialise call and to SetLogFileName. The two
            // calls run in sequence, and any non-success status stops the method with an
            // exception.
            string fname = System.IO.Path.Combine(outputDir, "rbdSolverOutput.log");
            if (IPRun.MotionSolverInitialize(fname, false, false) != E_MS_Status.EMS_Success)
            {
                throw new System.Exception("Error executing IPRun.MotionSolverInitialize");
            }
            if (IPRun.SetLogFileName(fname) != E_MS_Status.EMS_Success)
            {
                throw new System.Exception("Error executing IPRun.SetLogFileName");
            }

            _status = SolverStatus.Initialized;
            RbdSolverProviderDebugLogWriter("\n");
        }

        /// <summary>
        /// Configuration Initialisation Complete
        /// </summary>
        public void ConfigurationInitialisationComplete()
        {

            RbdSolverProviderDebugLogWriter("*** ConfigurationInitialisationComplete");

            // Works on the shared default environment and starts its interactive configuration,
            // which ConfigurationComplete later closes with CompleteInteractiveConfiguration.
            CS_Environment env = CS_Environment.GetDefault();
            env.SetASK("YOUR-SOLVER-ACCESS-KEY");
            env.InitializeInteractiveConfiguration();

            RbdSolverProviderDebugLogWriter("\n");
        }

        /// <summary>
        /// Generate Body
        /// </summary>
        public int GenerateBody(string name, double mass, Point3D centerOfMass, RotationMatrix orientationMatrix, double ixx, double iyy, double izz, UInt64 referenceId)
        {

            RbdSolverProviderDebugLogWriter("*** GenerateBody");
            RbdSolverProviderDebugLogWriter("  Name: {0}", name);
            RbdSolverProviderDebugLogWriter("  Mass: {0}", mass);
            RbdSolverProviderDebugLogWriter("  Center of Mass: ({0},{1},{2})", centerOfMass.X, centerOfMass.Y, centerOfMass.Z);
            RbdSolverProviderDebugLogWriter("  OrientationMatrix: ({0},{1},{2},", orientationMatrix[0], orientationMatrix[1], orientationMatrix[2]);
            RbdSolverProviderDebugLogWriter("                      {0},{1},{2},", orientationMatrix[3], orientationMatrix[4], orientationMatrix[5]);
            RbdSolverProviderDebugLogWriter("                      {0},{1},{2})", orientationMatrix[6], orientationMatrix[7], orientationMatrix[8]);
            RbdSolverProviderDebugLogWriter("  Ixx: {0}", ixx);
            RbdSolverProviderDebugLogWriter("  Iyy: {0}", iyy);
            RbdSolverProviderDebugLogWriter("  Izz: {0}", izz);
            RbdSolverProviderDebugLogWriter("  Reference Id: {0}", referenceId);
            // Creates a rigid body from the center of mass and a nine-entry orientation matrix
            // read as indices 0 to 8, in the order the log lines above print them as three rows.
            CS_System system = CS_Environment.GetDefault().System;
            CS_Body body = new CS_Body
            {
                Name = name,
                BodyType = CS_Body.E_BodyType.EBT_Rigid
            };
            body.SetCenterOfMassAndOrientationMatrix(centerOfMass[0], centerOfMass[1], centerOfMass[2],
                                                     orientationMatrix[0], orientationMatrix[1], orientationMatrix[2],
                                                     orientationMatrix[3], orientationMatrix[4], orientationMatrix[5],
                                                     orientationMatrix[6], orientationMatrix[7], orientationMatrix[8]);
            // Only the principal moments ixx, iyy and izz are passed, with the three products of
            // inertia fixed at zero.
            body.SetMassAndInertia(mass, ixx, iyy, izz, 0, 0, 0);
            system.AddBody(body);

            // Map RBD solver body 
            _bodyIdDictionary[referenceId] = body.Id;

            RbdSolverProviderDebugLogWriter("  Body SolverId: {0}", body.Id);
            RbdSolverProviderDebugLogWriter("\n");
            return body.Id;
        }

        /// <summary>
        /// Generate Coordinate System
        /// </summary>
        public int GenerateCoordinateSytem(double[,] orientationMatrix, int bodySolverId, double[] origin)
        {
            RbdSolverProviderDebugLogWriter("*** GenerateCoordinateSytem");
            RbdSolverProviderDebugLogWriter("  Origin: ({0},{1},{2})", origin[0], origin[1], origin[2]);
            RbdSolverProviderDebugLogWriter("  OrientationMatrix: ({0},{1},{2},", orientationMatrix[0, 0], orientationMatrix[0, 1], orientationMatrix[0, 2]);
            RbdSolverProviderDebugLogWriter("                      {0},{1},{2},", orientationMatrix[1, 0], orientationMatrix[1, 1], orientationMatrix[1, 2]);
            RbdSolverProviderDebugLogWriter("                      {0},{1},{2})", orientationMatrix[2, 0], orientationMatrix[2, 1], orientationMatrix[2, 2]);
            RbdSolverProviderDebugLogWriter("  Body SolverId: {0}", bodySolverId);
            CS_System system = CS_Environment.GetDefault().System;
            CS_Basis basis = new CS_Basis();
            basis.Matrix = orientationMatrix;
            // A bodySolverId of 0 attaches the frame to system.Bodies[0], the first body in the
            // system's list; any other value is looked up with CS_Body.Find. The frame is created
            // as an inertia-axes body coordinate system at origin, with the given 3x3 basis, and
            // its solver id is returned for use as a joint's base or mobile frame.
            CS_BodyCoordinateSystem csCoor = new CS_BodyCoordinateSystem(bodySolverId == 0 ? system.Bodies[0] : CS_Body.Find(bodySolverId), CS_BodyCoordinateSystem.E_BodyCoordinateSystemType.EBCST_InertiaAxes, origin, basis);
            RbdSolverProviderDebugLogWriter("  CoordinateSystem SolverId: {0}", csCoor.Id);
            RbdSolverProviderDebugLogWriter("\n");
            return csCoor.Id;
        }

        /// <summary>
        /// Generate Joint
        /// </summary>
        public int GenerateJoint(string name, JointType jointType, int baseCoordSysRepSolverId, int mobileCoordSysRepSolverId, int freeX, int freeY, int freeZ, int freeRX, int freeRY, int freeRZ, string jointId)
        {
            RbdSolverProviderDebugLogWriter("*** GenerateCoordinateSytem");
            RbdSolverProviderDebugLogWriter("  Name: {0}", name);
            RbdSolverProviderDebugLogWriter("  Joint Id: {0}", jointId);
            RbdSolverProviderDebugLogWriter("  Type: {0}", jointType.ToString());
            RbdSolverProviderDebugLogWriter("  Base CoordinateSystem SolverId: {0}", baseCoordSysRepSolverId);
            RbdSolverProviderDebugLogWriter("  Mobile CoordinateSystem SolverId: {0}", mobileCoordSysRepSolverId);
            // In these logs a flag of 0 counts as fixed and any other value as free. Only the
            // General joint below receives the six flags.
            RbdSolverProviderDebugLogWriter("  Dof X: {0}", freeX == 0 ? "fixed" : "free");
            RbdSolverProviderDebugLogWriter("  Dof Y: {0}", freeY == 0 ? "fixed" : "free");
            RbdSolverProviderDebugLogWriter("  Dof Z: {0}", freeZ == 0 ? "fixed" : "free");
            RbdSolverProviderDebugLogWriter("  Dof RX: {0}", freeRX == 0 ? "fixed" : "free");
            RbdSolverProviderDebugLogWriter("  Dof RY: {0}", freeRY == 0 ? "fixed" : "free");
            RbdSolverProviderDebugLogWriter("  Dof RZ: {0}", freeRZ == 0 ? "fixed" : "free");
            CS_System system = CS_Environment.GetDefault().System;
            // Both frames are looked up by the ids that GenerateCoordinateSytem returned.
            CS_BodyCoordinateSystem bcs = CS_BodyCoordinateSystem.Find(baseCoordSysRepSolverId);
            CS_BodyCoordinateSystem mcs = CS_BodyCoordinateSystem.Find(mobileCoordSysRepSolverId);
            CS_Joint joint = null;
            // Each supported JointType maps to one solver joint class. Revolute, cylindrical and
            // fixed joints also pass the integers 4 and 32 with their frames. Any other type
            // throws before anything is added to the system.
            if (jointType == JointType.Revolute)
            {
                joint = new CS_RevoluteJoint(bcs, 4, mcs, 32);
            }
            else if (jointType == JointType.Cylindrical)
            {
                joint = new CS_CylindricalJoint(bcs, 4, mcs, 32);
            }
            else if (jointType == JointType.Fixed)
            {
                joint = new CS_FixedJoint(bcs, 4, mcs, 32);
            }
            else if (jointType == JointType.Translational)
            {
                joint = new CS_TranslationalJoint(bcs, mcs);
            }
            else if (jointType == JointType.Planar)
            {
                joint = new CS_PlanarJoint(bcs, mcs);
            }
            else if (jointType == JointType.Slot)
            {
                joint = new CS_SlotJoint(bcs, mcs);
            }
            else if (jointType == JointType.Spherical)
            {
                joint = new CS_SphericalJoint(bcs, mcs);
            }
            else if (jointType == JointType.General)
            {
                joint = new CS_GeneralJoint(bcs, mcs, freeX, freeY, freeZ, freeRX, freeRY, freeRZ);
            }
            else if (jointType == JointType.Bushing)
            {
                joint = new CS_BushingJoint(bcs, mcs);
            }
            else if (jointType == JointType.Universal)
            {
                joint = new CS_UniversalJoint(bcs, mcs);
            }   
            else
            {
                throw new System.Exception("Unsupported joint type.");
            }
            joint.Name = name;
            system.AddJoint(joint);

            // Map the rbd solver joint
            _jointIdDictionary[joint.Id] = jointId;

            RbdSolverProviderDebugLogWriter("  Joint SolverId: {0}", joint.Id);
            RbdSolverProviderDebugLogWriter("\n");
            return joint.Id;
        }

        /// <summary>
        /// Apply Joint Rotation (one-dof case)
        /// </summary>
        public bool ApplyJointRotation(string jointId, Quantity angle, int dofIndex)
        {
            RbdSolverProviderDebugLogWriter("*** ApplyJointRotation");
            RbdSolverProviderDebugLogWriter("  Joint Id: {0}", jointId);
            RbdSolverProviderDebugLogWriter("  Angle: {0}", angle);
            RbdSolverProviderDebugLogWriter("  Dof Index: {0}", dofIndex);
            RbdSolverProviderDebugLogWriter("\n");

            // Busy lasts until InteractiveSolve sets Solved. The early return for a missing joint
            // also sets Solved, so a failed lookup never leaves the provider Busy.
            _status = SolverStatus.Busy;

            CS_Environment env = CS_Environment.GetDefault();
            CS_System system = env.System;

            // Only one driver is supported at the moment
            if (env.Drivers.Any()) env.Drivers.Clear();

            // FindSolverJoint returns null only when the id is mapped but the system no longer
            // holds that joint. An unmapped id makes the First call inside it throw instead.
            CS_Joint joint = FindSolverJoint(jointId);
            if (joint == null)
            {
                _status = SolverStatus.Solved;
                return false;
            }

            CS_PolynomialTable table = new CS_PolynomialTable();
            // The angle is converted to radians before it goes into the table. For example, 90
            // degrees becomes about 1.5708.
            table.Initialize(1, 1, new double[] { angle.GetConvertedValue("radian") });
            // Drivers take the system's internal time measure as input. The call reuses the
            // measure if it exists or creates it, and the created flag is not used.
            system.FindOrCreateInternalMeasure(out bool created, CS_Measure.E_MeasureType.EMT_Time, out CS_Measure time);

            CS_Driver driver = new CS_Driver(
                   joint,
                   new int[] { dofIndex },
                   CS_Driver.E_MotionType.EMT_FixedValue);

            env.Drivers.Add(driver);

            driver.SetInputMeasure(time);
            driver.SetTable(table);

            // The result is true only when the interactive solve reports success.
            return InteractiveSolve();
        }


        /// <summary>
        /// Apply Joint Rotation (three-dof case)
        /// </summary>
        public bool ApplyJointRotation(string jointId, Quantity angleX, Quantity angleY, Quantity angleZ, int dofIndexX)
        {
            RbdSolverProviderDebugLogWriter("*** ApplyJointRotation");
            RbdSolverProviderDebugLogWriter("  Joint Id: {0}", jointId);
            RbdSolverProviderDebugLogWriter("  Angle X: {0}", angleX);
            RbdSolverProviderDebugLogWriter("  Angle Y: {0}", angleY);
            RbdSolverProviderDebugLogWriter("  Angle Z: {0}", angleZ);
            RbdSolverProviderDebugLogWriter("  Dof Index: {0}", dofIndexX);
            RbdSolverProviderDebugLogWriter("\n");

            _status = SolverStatus.Busy;

            CS_Environment env = CS_Environment.GetDefault();
            CS_System system = env.System;

            // Only one driver is supported at the moment
            if (env.Drivers.Any()) env.Drivers.Clear();

            CS_Joint joint = FindSolverJoint(jointId);
            if (joint == null)
            {
                _status = SolverStatus.Solved;
                return false;
            }

            // Each axis gets its own table holding that angle in radians.
            CS_PolynomialTable tableX = new CS_PolynomialTable();
            tableX.Initialize(1, 1, new double[] { angleX.GetConvertedValue("radian") });
            CS_PolynomialTable tableY = new CS_PolynomialTable();
            tableY.Initialize(1, 1, new double[] { angleY.GetConvertedValue("radian") });
            CS_PolynomialTable tableZ = new CS_PolynomialTable();
            tableZ.Initialize(1, 1, new double[] { angleZ.GetConvertedValue("radian") });


            system.FindOrCreateInternalMeasure(out bool created, CS_Measure.E_MeasureType.EMT_Time, out CS_Measure time);

            // The three drivers act on consecutive degree-of-freedom indices starting at
            // dofIndexX. For example, dofIndexX = 3 drives indices 3, 4 and 5 with angleX, angleY
            // and angleZ.
            CS_Driver driverX = new CS_Driver(
                   joint,
                   new int[] { dofIndexX },
                   CS_Driver.E_MotionType.EMT_FixedValue);
            env.Drivers.Add(driverX);

            CS_Driver driverY = new CS_Driver(
                   joint,
                   new int[] { dofIndexX+1 },
                   CS_Driver.E_MotionType.EMT_FixedValue);
            env.Drivers.Add(driverY);

            CS_Driver driverZ = new CS_Driver(
                   joint,
                   new int[] { dofIndexX+2 },
                   CS_Driver.E_MotionType.EMT_FixedValue);
            env.Drivers.Add(driverZ);

            // Each driver is given the shared time measure and its own table only after all three
            // have been added to env.Drivers.
            driverX.SetInputMeasure(time);
            driverX.SetTable(tableX);
            driverY.SetInputMeasure(time);
            driverY.SetTable(tableY);
            driverZ.SetInputMeasure(time);
            driverZ.SetTable(tableZ);

            return InteractiveSolve();
        }


        /// <summary>
        /// Apply Joint Translation
        /// </summary>
        public bool ApplyJointTranslation(string jointId, Quantity translation, int dofIndex)
        {
            RbdSolverProviderDebugLogWriter("*** ApplyJointTranslation");
            RbdSolverProviderDebugLogWriter("  Joint Id: {0}", jointId);
            RbdSolverProviderDebugLogWriter("  Translation: {0}", translation);
            RbdSolverProviderDebugLogWriter("  Dof Index: {0}", dofIndex);
            RbdSolverProviderDebugLogWriter("\n");

            _status = SolverStatus.Busy;

            CS_Environment env = CS_Environment.GetDefault();
            CS_System system = env.System;

            // Only one driver is supported at the moment
            if (env.Drivers.Any()) env.Drivers.Clear();
            // Unlike the rotation overloads, this passes the looked-up joint straight to the
            // driver without a null check.
            CS_Driver driver = new CS_Driver(
                   FindSolverJoint(jointId),
                   new int[] { dofIndex },
                   CS_Driver.E_MotionType.EMT_FixedValue);

            env.Drivers.Add(driver);

            CS_PolynomialTable table = new CS_PolynomialTable();
            // The translation is converted to metres. For example, 250 mm becomes 0.25.
            table.Initialize(1, 1, new double[] { translation.GetConvertedValue("m") });
            system.FindOrCreateInternalMeasure(out bool created, CS_Measure.E_MeasureType.EMT_Time, out CS_Measure time);
            driver.SetInputMeasure(time);

            driver.SetTable(table);

            return InteractiveSolve();
        }

        /// <summary>
        /// Interactive Solve
        /// </summary>
        private bool InteractiveSolve()
        {
            RbdSolverProviderDebugLogWriter("*** InteractiveSolve");
            CS_Environment env = CS_Environment.GetDefault();
            CS_System system = env.System;

            RbdSolverProviderDebugLogWriter("  Body Count: {0}", system.Bodies.Count);
            RbdSolverProviderDebugLogWriter("  Joint Count: {0}", system.Joints.Count);
            RbdSolverProviderDebugLogWriter("  Driver Count: {0}", env.Drivers.Count);

            // Runs one interactive configuration step with the currently registered drivers,
            // passing 0.01 as the argument.
            E_MS_Status status = env.DoInteractiveConfiguration(0.01);

            // Status becomes Solved whether or not the step succeeded, so callers must check the
            // returned bool to know the outcome.
            _status = SolverStatus.Solved;

            RbdSolverProviderDebugLogWriter("Status: {0}", status);
            RbdSolverProviderDebugLogWriter("\n");

            return status == E_MS_Status.EMS_Success;
        }

        /// <summary>
        /// Configuration Complete
        /// </summary>
        public void ConfigurationComplete()
        {
            RbdSolverProviderDebugLogWriter("*** ConfigurationComplete");

            CS_Environment solverEnv = CS_Environment.GetDefault();
            CS_System solverSystem = solverEnv.System;

            // Drivers are cleared before joints, and joints before bodies, which matches the order
            // in which each was built on the one before it.
            solverEnv.Drivers.Clear();
            solverSystem.Joints.Clear();
            solverSystem.Bodies.Clear();

            // After the dictionaries are cleared, any old joint id makes FindSolverJoint throw,
            // and any old body reference makes GetRbdSolverBodyTransform throw
            // KeyNotFoundException.
            _jointIdDictionary.Clear();
            _bodyIdDictionary.Clear();

            // Closes the interactive configuration started in ConfigurationInitialisationComplete.
            solverEnv.CompleteInteractiveConfiguration();

            _status = SolverStatus.Uninitialized;

            RbdSolverProviderDebugLogWriter("\n\n\n\n");
        }

        /// <summary>
        /// Get Solver Joint Location
        /// </summary>
        public Point3D GetSolverJointLocation(string jointId)
        {
            CS_Joint joint = FindSolverJoint(jointId);

            if (joint == null)
            {
                // A joint that is mapped but missing from the system gives the origin, which
                // callers cannot tell apart from a joint that really sits at (0,0,0).
                return new Point3D(0, 0, 0);
            }

            // The location reported is the global position of the joint's moving frame, not of its
            // reference frame.
            var lGlobal = joint.MovingCoordinateSystem.GetGlobalCoordinates();

            return new Point3D(lGlobal[0], lGlobal[1], lGlobal[2]);
        }

        /// <summary>
        /// Get Solver Joint Rotation
        /// </summary>
        public double[] GetSolverJointRotation(string jointId)
        {
            CS_Joint joint = FindSolverJoint(jointId);
            if (joint == null)
            {
                // A joint that is mapped but missing from the system gives three zero angles.
                return new double[3];
            }
            // When IsRevert is set, the reference and moving frames swap roles, so the result is
            // always the difference from the frame taken as base (quat0) to the other frame
            // (quat).
            Quaternion quat = new Quaternion(joint.IsRevert ? joint.ReferenceCoordinateSystem.Basis.GlobalQuaternion : joint.MovingCoordinateSystem.Basis.GlobalQuaternion);
            Quaternion quat0 = new Quaternion(joint.IsRevert ? joint.MovingCoordinateSystem.Basis.GlobalQuaternion : joint.ReferenceCoordinateSystem.Basis.GlobalQuaternion);
            Quaternion quatDiff = quat0.QuaternionDifference(quat);
            // Returns three angles, in the order produced by MatrixToMelmedexEulerAngle.
            double[] xyzrot = quatDiff.QuaternionToTransformMatrix().MatrixToMelmedexEulerAngle();
            return xyzrot;
        }

        /// <summary>
        /// Get Rbd Solver Body Transform
        /// </summary>
        public Transform4x4 GetRbdSolverBodyTransform(UInt64 bodyReferenceId)
        {
            // The indexer throws KeyNotFoundException for a reference id that GenerateBody never
            // mapped, or that was dropped by ConfigurationComplete.
            int bodyId = _bodyIdDictionary[bodyReferenceId];
            CS_System system = CS_Environment.GetDefault().System;
            // First throws if the mapped body is no longer in the system. The transform comes from
            // the body's inertia coordinate system: its global position gives the translation and
            // its global quaternion gives the rotation.
            CS_BodyCoordinateSystem bcs = system.Bodies.First(bdy => bdy.Id == bodyId).InertiaBodyCoordinateSystem;
            var lGlobal = bcs.GetGlobalCoordinates();


            var vector = new Vector3D(lGlobal[0], lGlobal[1], lGlobal[2]);
            var quaternion = new Quaternion(bcs.Basis.GlobalQuaternion);
            return new Transform4x4(vector, quaternion);
        }

        /// <summary>
        /// Set Model Size
        /// </summary>
        public void SetModelSize(double size)
        {
            CS_Environment env = CS_Environment.GetDefault();
            CS_System system = env.System;
            // Writes straight to the shared system and leaves Status unchanged.
            system.Size = size;
        }

        /// <summary>
        /// Resolves the caller's joint id in two steps: it scans the dictionary values for the
        /// string, then searches system.Joints for that solver id. First throws
        /// InvalidOperationException when no entry holds jointId. If several entries hold the same
        /// string, whichever the enumeration reaches first wins. FirstOrDefault returns null when
        /// the solver no longer has the joint.
        /// </summary>
        CS_Joint FindSolverJoint(string jointId)
        {
            CS_System system = CS_Environment.GetDefault().System;
            int solverJointId = _jointIdDictionary.First(jnt => jnt.Value == jointId).Key;
            return system.Joints.FirstOrDefault(jnt => jnt.Id == solverJointId);
        }

        /// <summary>
        /// INTERNAL DEBUG METHOD
        /// Debug log hook; no output is written.
        /// </summary>
        private void RbdSolverProviderDebugLogWriter(string format, params object[] args)
        {
        }
    }
}
