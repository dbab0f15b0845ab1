// Stand-in for the outside motion solver library, which cannot be had here.
// Only the members the kinematic module calls exist; the kinematics are done for real.

using System;
using System.Collections.Generic;
using System.IO;
using Melmedex.Libraries.MathObjects;

namespace Ans.MotionSolver.MSolverLib.CSMotion
{
    /// <summary>
    /// The solver environment: a system, the drivers and the interactive configuration.
    /// No access key exists for the stand-in, so the interactive configuration is refused unless
    /// a test has set <see cref="AccessGranted"/>.
    /// </summary>
    public class CS_Environment
    {
        private const double Tolerance = 1e-6;

        private static CS_Environment _default;

        private readonly List<CS_BodyCoordinateSystem> _frames = new List<CS_BodyCoordinateSystem>();
        private int _nextFrameId = 1;
        private bool _interactive;

        /// <summary>Set only by tests: lets the interactive configuration run without an access key.</summary>
        public static bool AccessGranted;

        private CS_Environment()
        {
            System = new CS_System();
            Drivers = new List<CS_Driver>();
        }

        public CS_System System { get; private set; }

        public List<CS_Driver> Drivers { get; private set; }

        internal string LogFile { get; set; }

        internal IEnumerable<CS_BodyCoordinateSystem> Frames
        {
            get { return _frames; }
        }

        /// <summary>The default environment (created fresh if none has been started).</summary>
        public static CS_Environment GetDefault()
        {
            if (_default == null)
            {
                _default = new CS_Environment();
            }
            return _default;
        }

        internal static CS_Environment StartNewDefault()
        {
            _default = new CS_Environment();
            return _default;
        }

        internal int RegisterFrame(CS_BodyCoordinateSystem frame)
        {
            _frames.Add(frame);
            return _nextFrameId++;
        }

        /// <summary>Takes the access key; no key is accepted by the stand-in.</summary>
        public void SetASK(string key)
        {
            TryLog("SetASK: key not accepted (no access key exists for the stand-in motion solver)");
        }

        /// <summary>Starts the interactive mode; refused (failure) unless AccessGranted is set.</summary>
        public E_MS_Status InitializeInteractiveConfiguration()
        {
            if (!AccessGranted)
            {
                TryLog("InitializeInteractiveConfiguration: EMS_Failure (no access)");
                return E_MS_Status.EMS_Failure;
            }
            _interactive = true;
            TryLog("InitializeInteractiveConfiguration: EMS_Success");
            return E_MS_Status.EMS_Success;
        }

        /// <summary>Ends the interactive mode; solves fail until it is initialised again.</summary>
        public void CompleteInteractiveConfiguration()
        {
            _interactive = false;
            TryLog("CompleteInteractiveConfiguration");
        }

        /// <summary>
        /// Applies the drivers (tables read at <paramref name="time"/>) and places the bodies reached
        /// from ground through the joints. On failure nothing changes.
        /// </summary>
        public E_MS_Status DoInteractiveConfiguration(double time)
        {
            string reason = _interactive ? Solve(time) : "interactive configuration not initialised";
            E_MS_Status status = reason == null ? E_MS_Status.EMS_Success : E_MS_Status.EMS_Failure;
            TryLog("DoInteractiveConfiguration: " + status + (reason == null ? "" : " (" + reason + ")"));
            return status;
        }

        /// <summary>Appends a line to the log file; false when it cannot be written.</summary>
        internal bool TryLog(string line)
        {
            if (string.IsNullOrWhiteSpace(LogFile))
            {
                return false;
            }
            try
            {
                File.AppendAllText(LogFile, line + Environment.NewLine);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Works on copies and commits only when everything holds. Returns null on success, or
        /// the reason of the failure.
        /// </summary>
        private string Solve(double time)
        {
            // 1. Joint values with the drivers applied.
            Dictionary<CS_Joint, double[]> values = new Dictionary<CS_Joint, double[]>();
            foreach (CS_Joint joint in System.Joints)
            {
                values[joint] = joint.DofValues;
            }
            foreach (CS_Driver driver in Drivers)
            {
                double[] jointValues = values[driver.Joint];
                if (driver.DofIndex < 0 || driver.DofIndex >= jointValues.Length)
                {
                    return "driver dof " + driver.DofIndex + " not free on joint " + driver.Joint.Id;
                }
                jointValues[driver.DofIndex] = driver.Table.ValueAt(time);
            }

            // 2. Place the bodies breadth first from ground.
            CS_Body ground = System.Ground;
            Dictionary<CS_Body, Transform4x4> poses = new Dictionary<CS_Body, Transform4x4>();
            poses[ground] = ground.Pose;
            Queue<CS_Body> queue = new Queue<CS_Body>();
            queue.Enqueue(ground);
            HashSet<CS_Joint> used = new HashSet<CS_Joint>();
            while (queue.Count > 0)
            {
                CS_Body body = queue.Dequeue();
                foreach (CS_Joint joint in System.Joints)
                {
                    CS_BodyCoordinateSystem reference = joint.ReferenceCoordinateSystem;
                    CS_BodyCoordinateSystem moving = joint.MovingCoordinateSystem;
                    if (used.Contains(joint) || (reference.Body != body && moving.Body != body))
                    {
                        continue;
                    }
                    used.Add(joint);
                    Transform4x4 j = JointTransform(joint.Components(values[joint]));
                    Transform4x4 referencePose, movingPose;
                    bool referencePlaced = poses.TryGetValue(reference.Body, out referencePose);
                    bool movingPlaced = poses.TryGetValue(moving.Body, out movingPose);
                    if (!movingPlaced)
                    {
                        // moving frame = reference frame · J
                        poses[moving.Body] = referencePose * reference.Local * j * moving.Local.Inverse();
                        queue.Enqueue(moving.Body);
                    }
                    else if (!referencePlaced)
                    {
                        // reference frame = moving frame · J⁻¹
                        poses[reference.Body] = movingPose * moving.Local * j.Inverse() * reference.Local.Inverse();
                        queue.Enqueue(reference.Body);
                    }
                    else if (!SamePose(referencePose * reference.Local * j, movingPose * moving.Local))
                    {
                        return "closed loop does not close at joint " + joint.Id;
                    }
                }
            }

            // 3. Commit.
            foreach (KeyValuePair<CS_Joint, double[]> entry in values)
            {
                entry.Key.SetDofValues(entry.Value);
            }
            foreach (KeyValuePair<CS_Body, Transform4x4> entry in poses)
            {
                if (entry.Key != ground)
                {
                    entry.Key.Pose = entry.Value;
                }
            }
            return null;
        }

        /// <summary>[Rx(a)·Ry(b)·Rz(c), (tx, ty, tz)] from the six components (tx, ty, tz, a, b, c).</summary>
        private static Transform4x4 JointTransform(double[] c6)
        {
            double ca = Math.Cos(c6[3]), sa = Math.Sin(c6[3]);
            double cb = Math.Cos(c6[4]), sb = Math.Sin(c6[4]);
            double cc = Math.Cos(c6[5]), sc = Math.Sin(c6[5]);
            RotationMatrix r = new RotationMatrix(new double[]
            {
                cb * cc, -cb * sc, sb,
                ca * sc + sa * sb * cc, ca * cc - sa * sb * sc, -sa * cb,
                sa * sc - ca * sb * cc, sa * cc + ca * sb * sc, ca * cb,
            });
            return new Transform4x4(r, new Point3D(c6[0], c6[1], c6[2]));
        }

        private static bool SamePose(Transform4x4 a, Transform4x4 b)
        {
            RotationMatrix ra = a.GetRotationMatrix(), rb = b.GetRotationMatrix();
            for (int i = 0; i < 9; i++)
            {
                if (!(Math.Abs(ra[i] - rb[i]) <= Tolerance)) return false;
            }
            Vector3D ta = a.GetTranslationVector(), tb = b.GetTranslationVector();
            for (int i = 0; i < 3; i++)
            {
                if (!(Math.Abs(ta[i] - tb[i]) <= Tolerance)) return false;
            }
            return true;
        }
    }
}
