// Stand-in for the outside motion solver library, which cannot be had here.
// Only the members the kinematic module calls exist; the kinematics are done for real.

using System.Collections.Generic;

namespace Ans.MotionSolver.MSolverLib.CSMotion
{
    /// <summary>The bodies and joints of an environment; Bodies[0] is the fixed ground (id 0).</summary>
    public class CS_System
    {
        private readonly CS_Body _ground;
        private int _nextBodyId = 1;
        private int _nextJointId = 1;
        private CS_Measure _time;

        internal CS_System()
        {
            _ground = new CS_Body { Name = "Ground" };
            Bodies = new List<CS_Body> { _ground };
            Joints = new List<CS_Joint>();
            Size = 1.0;
        }

        public List<CS_Body> Bodies { get; private set; }

        public List<CS_Joint> Joints { get; private set; }

        /// <summary>The model size (kept, not used by the stand-in's kinematics).</summary>
        public double Size { get; set; }

        /// <summary>The fixed ground, even after Bodies has been cleared.</summary>
        internal CS_Body Ground
        {
            get { return _ground; }
        }

        /// <summary>Adds the body and gives it the next body id (from 1).</summary>
        public void AddBody(CS_Body body)
        {
            body.Id = _nextBodyId++;
            Bodies.Add(body);
        }

        /// <summary>Adds the joint and gives it the next joint id (from 1).</summary>
        public void AddJoint(CS_Joint joint)
        {
            joint.Id = _nextJointId++;
            Joints.Add(joint);
        }

        /// <summary>Finds the system's measure of the type, creating it the first time (one time measure per system).</summary>
        public void FindOrCreateInternalMeasure(out bool created, CS_Measure.E_MeasureType type, out CS_Measure measure)
        {
            created = _time == null;
            if (created)
            {
                _time = new CS_Measure();
            }
            measure = _time;
        }
    }
}
