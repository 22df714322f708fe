// Small replacement for the Farseer physics library: joints, solved by moving the two bodies'
// positions (and turns) until the joint holds. A revolute joint pins two points together, a weld
// also keeps the bodies' relative turn, and a rope keeps two points within a length.
using System;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics.Joints
{
    public abstract class Joint
    {
        internal readonly Body BodyA, BodyB;
        internal World World;

        internal Joint(Body bodyA, Body bodyB)
        {
            BodyA = bodyA;
            BodyB = bodyB;
        }

        public bool Enabled { get; set; } = true;

        /// <summary>Whether the two joined bodies still touch each other; false by default.</summary>
        public bool CollideConnected { get; set; }

        public object UserData { get; set; }

        internal bool IsActive => Enabled && World != null && BodyA.Enabled && BodyB.Enabled;

        internal abstract void Solve();

        /// <summary>Moves the bodies so the two anchors (given in each body's frame) meet.</summary>
        protected void JoinPoints(Vector2 localAnchorA, Vector2 localAnchorB, float maxDistance)
        {
            Vector2 pa = BodyA.GetWorldPoint(localAnchorA);
            Vector2 pb = BodyB.GetWorldPoint(localAnchorB);
            Vector2 d = pb - pa;
            float distance = d.Length();
            if (distance <= maxDistance || distance < 1e-7f)
                return;
            World.Correct(BodyA, pa, BodyB, pb, d / distance, maxDistance - distance);
        }
    }

    /// <summary>One link of a body's joint list.</summary>
    public sealed class JointEdge
    {
        internal JointEdge(Joint joint, JointEdge next)
        {
            Joint = joint;
            Next = next;
        }

        public Joint Joint { get; }

        public JointEdge Next { get; }
    }

    /// <summary>Pins a point of body A to a point of body B; the bodies turn freely about it.</summary>
    public class RevoluteJoint : Joint
    {
        internal readonly Vector2 LocalAnchorB;

        internal RevoluteJoint(Body bodyA, Body bodyB, Vector2 localAnchorA, Vector2 localAnchorB)
            : base(bodyA, bodyB)
        {
            LocalAnchorA = localAnchorA;
            LocalAnchorB = localAnchorB;
        }

        /// <summary>The pin in body A's frame.</summary>
        public Vector2 LocalAnchorA { get; }

        internal override void Solve()
        {
            JoinPoints(LocalAnchorA, LocalAnchorB, 0);
        }
    }

    /// <summary>Holds two bodies rigidly as they were when it was made.</summary>
    public class WeldJoint : Joint
    {
        private readonly Vector2 localAnchorA, localAnchorB;
        private readonly float referenceAngle;

        internal WeldJoint(Body bodyA, Body bodyB, Vector2 localAnchorA, Vector2 localAnchorB)
            : base(bodyA, bodyB)
        {
            this.localAnchorA = localAnchorA;
            this.localAnchorB = localAnchorB;
            referenceAngle = bodyB.Rotation - bodyA.Rotation;
        }

        internal override void Solve()
        {
            float invInertia = BodyA.InvInertia + BodyB.InvInertia;
            if (invInertia > 0)
            {
                float error = BodyB.Rotation - BodyA.Rotation - referenceAngle;
                BodyA.Rotation += BodyA.InvInertia * error / invInertia;
                BodyB.Rotation -= BodyB.InvInertia * error / invInertia;
            }
            JoinPoints(localAnchorA, localAnchorB, 0);
        }
    }

    /// <summary>Keeps a point of body A and a point of body B at most MaxLength apart.</summary>
    public class RopeJoint : Joint
    {
        private readonly Vector2 localAnchorA, localAnchorB;

        /// <summary>The anchors are in each body's frame; MaxLength starts as their present distance.</summary>
        public RopeJoint(Body bodyA, Body bodyB, Vector2 localAnchorA, Vector2 localAnchorB)
            : base(bodyA, bodyB)
        {
            this.localAnchorA = localAnchorA;
            this.localAnchorB = localAnchorB;
            MaxLength = Vector2.Distance(bodyA.GetWorldPoint(localAnchorA), bodyB.GetWorldPoint(localAnchorB));
        }

        public float MaxLength { get; set; }

        internal override void Solve()
        {
            JoinPoints(localAnchorA, localAnchorB, Math.Max(MaxLength, 0));
        }
    }
}
