// Stand-in for the outside motion solver library, which cannot be had here.
// Only the members the kinematic module calls exist; the kinematics are done for real.

namespace Ans.MotionSolver.MSolverLib.CSMotion
{
    /// <summary>
    /// A joint between a reference frame and a moving frame. Its six components, in the order
    /// Translation X, Y, Z, Rotation X, Y, Z (numbered 0..5), are the moving frame seen from the
    /// reference frame: moving = reference · [Rx(a)·Ry(b)·Rz(c), (tx, ty, tz)]. Fixed components are
    /// 0; free ones hold the joint's values (0 at creation). The id is given by CS_System.AddJoint.
    /// </summary>
    public abstract class CS_Joint
    {
        // The free components (0..5 = TX, TY, TZ, RX, RY, RZ) in order; a driver's index points into this.
        private readonly int[] _freeDofs;
        private double[] _values;

        protected CS_Joint(CS_BodyCoordinateSystem referenceCoordinateSystem, CS_BodyCoordinateSystem movingCoordinateSystem,
                           int freeX, int freeY, int freeZ, int freeRX, int freeRY, int freeRZ)
        {
            ReferenceCoordinateSystem = referenceCoordinateSystem;
            MovingCoordinateSystem = movingCoordinateSystem;

            int[] flags = { freeX, freeY, freeZ, freeRX, freeRY, freeRZ };
            int count = 0;
            foreach (int flag in flags)
            {
                if (flag != 0) count++;
            }
            _freeDofs = new int[count];
            int k = 0;
            for (int component = 0; component < 6; component++)
            {
                if (flags[component] != 0) _freeDofs[k++] = component;
            }
            _values = new double[count];
        }

        public string Name { get; set; }

        public int Id { get; internal set; }

        public CS_BodyCoordinateSystem ReferenceCoordinateSystem { get; private set; }

        public CS_BodyCoordinateSystem MovingCoordinateSystem { get; private set; }

        /// <summary>Whether the two frames' roles are swapped; the stand-in never swaps them.</summary>
        public bool IsRevert
        {
            get { return false; }
        }

        /// <summary>The current values of the free components (lengths in m, angles in radians).</summary>
        internal double[] DofValues
        {
            get { return (double[])_values.Clone(); }
        }

        internal void SetDofValues(double[] values)
        {
            _values = (double[])values.Clone();
        }

        /// <summary>All six components for the given free-dof values (fixed ones 0).</summary>
        internal double[] Components(double[] values)
        {
            double[] six = new double[6];
            for (int k = 0; k < _freeDofs.Length; k++)
            {
                six[_freeDofs[k]] = values[k];
            }
            return six;
        }
    }

    /// <summary>Free: RZ.</summary>
    public class CS_RevoluteJoint : CS_Joint
    {
        public CS_RevoluteJoint(CS_BodyCoordinateSystem referenceCoordinateSystem, int referenceMask, CS_BodyCoordinateSystem movingCoordinateSystem, int movingMask)
            : base(referenceCoordinateSystem, movingCoordinateSystem, 0, 0, 0, 0, 0, 1)
        {
        }
    }

    /// <summary>Free: Z, RZ.</summary>
    public class CS_CylindricalJoint : CS_Joint
    {
        public CS_CylindricalJoint(CS_BodyCoordinateSystem referenceCoordinateSystem, int referenceMask, CS_BodyCoordinateSystem movingCoordinateSystem, int movingMask)
            : base(referenceCoordinateSystem, movingCoordinateSystem, 0, 0, 1, 0, 0, 1)
        {
        }
    }

    /// <summary>Free: none.</summary>
    public class CS_FixedJoint : CS_Joint
    {
        public CS_FixedJoint(CS_BodyCoordinateSystem referenceCoordinateSystem, int referenceMask, CS_BodyCoordinateSystem movingCoordinateSystem, int movingMask)
            : base(referenceCoordinateSystem, movingCoordinateSystem, 0, 0, 0, 0, 0, 0)
        {
        }
    }

    /// <summary>Free: X.</summary>
    public class CS_TranslationalJoint : CS_Joint
    {
        public CS_TranslationalJoint(CS_BodyCoordinateSystem referenceCoordinateSystem, CS_BodyCoordinateSystem movingCoordinateSystem)
            : base(referenceCoordinateSystem, movingCoordinateSystem, 1, 0, 0, 0, 0, 0)
        {
        }
    }

    /// <summary>Free: X, Y, RZ.</summary>
    public class CS_PlanarJoint : CS_Joint
    {
        public CS_PlanarJoint(CS_BodyCoordinateSystem referenceCoordinateSystem, CS_BodyCoordinateSystem movingCoordinateSystem)
            : base(referenceCoordinateSystem, movingCoordinateSystem, 1, 1, 0, 0, 0, 1)
        {
        }
    }

    /// <summary>Free: X, RX, RY, RZ.</summary>
    public class CS_SlotJoint : CS_Joint
    {
        public CS_SlotJoint(CS_BodyCoordinateSystem referenceCoordinateSystem, CS_BodyCoordinateSystem movingCoordinateSystem)
            : base(referenceCoordinateSystem, movingCoordinateSystem, 1, 0, 0, 1, 1, 1)
        {
        }
    }

    /// <summary>Free: RX, RY, RZ.</summary>
    public class CS_SphericalJoint : CS_Joint
    {
        public CS_SphericalJoint(CS_BodyCoordinateSystem referenceCoordinateSystem, CS_BodyCoordinateSystem movingCoordinateSystem)
            : base(referenceCoordinateSystem, movingCoordinateSystem, 0, 0, 0, 1, 1, 1)
        {
        }
    }

    /// <summary>Free: X, Y, Z, RX, RY, RZ.</summary>
    public class CS_BushingJoint : CS_Joint
    {
        public CS_BushingJoint(CS_BodyCoordinateSystem referenceCoordinateSystem, CS_BodyCoordinateSystem movingCoordinateSystem)
            : base(referenceCoordinateSystem, movingCoordinateSystem, 1, 1, 1, 1, 1, 1)
        {
        }
    }

    /// <summary>Free: RX, RZ.</summary>
    public class CS_UniversalJoint : CS_Joint
    {
        public CS_UniversalJoint(CS_BodyCoordinateSystem referenceCoordinateSystem, CS_BodyCoordinateSystem movingCoordinateSystem)
            : base(referenceCoordinateSystem, movingCoordinateSystem, 0, 0, 0, 1, 0, 1)
        {
        }
    }

    /// <summary>Free: the components flagged non-zero.</summary>
    public class CS_GeneralJoint : CS_Joint
    {
        public CS_GeneralJoint(CS_BodyCoordinateSystem referenceCoordinateSystem, CS_BodyCoordinateSystem movingCoordinateSystem,
                               int freeX, int freeY, int freeZ, int freeRX, int freeRY, int freeRZ)
            : base(referenceCoordinateSystem, movingCoordinateSystem, freeX, freeY, freeZ, freeRX, freeRY, freeRZ)
        {
        }
    }
}
