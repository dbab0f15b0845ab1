// Stand-in for the outside motion solver library, which cannot be had here.
// Only the members the kinematic module calls exist; the kinematics are done for real.

using System.Linq;
using Melmedex.Libraries.MathObjects;

namespace Ans.MotionSolver.MSolverLib.CSMotion
{
    /// <summary>
    /// A body; its pose is its centre of mass and its orientation (body axes as columns).
    /// The id is given by CS_System.AddBody (from 1; the ground is 0).
    /// </summary>
    public class CS_Body
    {
        public enum E_BodyType
        {
            EBT_Rigid,
            EBT_Elastic
        }

        public CS_Body()
        {
            BodyType = E_BodyType.EBT_Rigid;
            Pose = new Transform4x4(new RotationMatrix(new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 }), new Point3D(0, 0, 0));
            InertiaBodyCoordinateSystem = new CS_BodyCoordinateSystem(this);
        }

        public int Id { get; internal set; }

        public string Name { get; set; }

        public E_BodyType BodyType { get; set; }

        /// <summary>A frame at the centre of mass with the body's orientation: the body pose itself.</summary>
        public CS_BodyCoordinateSystem InertiaBodyCoordinateSystem { get; private set; }

        /// <summary>Current global pose [R c]: R has the body axes as columns, c is the centre of mass.</summary>
        internal Transform4x4 Pose { get; set; }

        /// <summary>
        /// Places the body: centre of mass (cx, cy, cz) and orientation m0..m8 row-major with the
        /// body axes as columns.
        /// </summary>
        public void SetCenterOfMassAndOrientationMatrix(double cx, double cy, double cz,
                                                        double m0, double m1, double m2,
                                                        double m3, double m4, double m5,
                                                        double m6, double m7, double m8)
        {
            Pose = new Transform4x4(new RotationMatrix(new double[] { m0, m1, m2, m3, m4, m5, m6, m7, m8 }), new Point3D(cx, cy, cz));
        }

        /// <summary>Mass and inertia: the stand-in does kinematics only, where they play no part.</summary>
        public void SetMassAndInertia(double mass, double ixx, double iyy, double izz, double ixy, double ixz, double iyz)
        {
        }

        /// <summary>The body with this id in the default environment's system, or null.</summary>
        public static CS_Body Find(int id)
        {
            return CS_Environment.GetDefault().System.Bodies.FirstOrDefault(b => b.Id == id);
        }
    }
}
