// Small replacement for the Farseer physics library: a rigid body with one shape (its fixture),
// its motion, its collision filter and its contact handlers. The centre of mass is the body origin.
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;

namespace FarseerPhysics.Dynamics
{
    public enum BodyType
    {
        Static,
        Dynamic,
    }

    /// <summary>
    /// Called when two bodies start touching, with the handler's own fixture first. Returning
    /// false makes the pair pass through each other until they part.
    /// </summary>
    public delegate bool OnCollisionEventHandler(Fixture fixtureA, Fixture fixtureB, Contact contact);

    /// <summary>A body's shape, as the contact handlers and World.TestPointAll see it.</summary>
    public class Fixture
    {
        internal readonly Shape Shape;

        internal Fixture(Body body, Shape shape)
        {
            Body = body;
            Shape = shape;
        }

        public Body Body { get; }
    }

    public class Body
    {
        private static int nextId;

        internal readonly int Id = Interlocked.Increment(ref nextId);
        internal readonly Fixture Fixture;
        internal readonly List<Joint> Joints = new List<Joint>();
        private readonly HashSet<Body> ignored = new HashSet<Body>();
        internal World World;
        internal float InvMass, InvInertia;
        internal Vector2 Velocity;
        internal float Spin;
        /// <summary>Set when the game sets a velocity during a step (from a contact handler); the step keeps it.</summary>
        internal bool VelocitySet, SpinSet;
        private BodyType bodyType = BodyType.Static;
        private bool fixedRotation;

        /// <summary>A static body; World.AddBody puts it in a world.</summary>
        internal Body(Shape shape, Vector2 position, object userData)
        {
            Fixture = new Fixture(this, shape);
            Position = position;
            UserData = userData;
            UpdateMass();
        }

        public Vector2 Position { get; set; }

        /// <summary>Counter-clockwise, in radians (y points up).</summary>
        public float Rotation { get; set; }

        public Vector2 WorldCenter => Position;

        public Vector2 LinearVelocity
        {
            get => Velocity;
            set
            {
                Velocity = value;
                VelocitySet = true;
            }
        }

        public float AngularVelocity
        {
            get => Spin;
            set
            {
                Spin = fixedRotation ? 0 : value;
                SpinSet = true;
            }
        }

        public BodyType BodyType
        {
            get => bodyType;
            set
            {
                bodyType = value;
                if (value == BodyType.Static)
                {
                    Velocity = Vector2.Zero;
                    Spin = 0;
                }
                UpdateMass();
            }
        }

        public bool FixedRotation
        {
            get => fixedRotation;
            set
            {
                fixedRotation = value;
                if (value)
                    Spin = 0;
                UpdateMass();
            }
        }

        /// <summary>World gravity leaves the body alone (gravity controllers still pull it).</summary>
        public bool IgnoreGravity { get; set; }

        /// <summary>A moving bullet makes the world take smaller steps (see Settings.ContinuousPhysics).</summary>
        public bool IsBullet { get; set; }

        /// <summary>The body does not ask for smaller steps even if it is a bullet.</summary>
        public bool IgnoreCCD { get; set; }

        /// <summary>Accepted; bodies never sleep here.</summary>
        public bool SleepingAllowed { get; set; } = true;

        /// <summary>A sensor's contacts call the handlers but never push or bounce.</summary>
        public bool IsSensor { get; set; }

        /// <summary>A disabled body neither moves nor touches anything, and its joints rest.</summary>
        public bool Enabled { get; set; } = true;

        public float Friction { get; set; } = 0.2f;

        public float Restitution { get; set; }

        /// <summary>Bodies of the same non-zero group never touch (see Settings.UseFPECollisionCategories).</summary>
        public short CollisionGroup { get; set; }

        public object UserData { get; set; }

        public event OnCollisionEventHandler OnCollision;

        /// <summary>The body's joints as a linked list, taken when read: removing joints while walking it is safe.</summary>
        public JointEdge JointList
        {
            get
            {
                JointEdge first = null;
                for (int i = Joints.Count - 1; i >= 0; i--)
                    first = new JointEdge(Joints[i], first);
                return first;
            }
        }

        /// <summary>This body and the other no longer touch, until RestoreCollisionWith.</summary>
        public void IgnoreCollisionWith(Body other)
        {
            ignored.Add(other);
            other.ignored.Add(this);
        }

        public void RestoreCollisionWith(Body other)
        {
            ignored.Remove(other);
            other.ignored.Remove(this);
        }

        internal bool Ignores(Body other) => ignored.Contains(other);

        internal bool IsDynamic => bodyType == BodyType.Dynamic;

        /// <summary>Calls every handler with (own fixture, other fixture, contact); false if any refuses.</summary>
        internal bool RaiseOnCollision(Fixture other, Contact contact)
        {
            bool accept = true;
            if (OnCollision != null)
            {
                foreach (OnCollisionEventHandler handler in OnCollision.GetInvocationList())
                    accept &= handler(Fixture, other, contact);
            }
            return accept;
        }

        internal Vector2 GetWorldPoint(Vector2 localPoint) => Position + Geometry.Rotate(localPoint, Rotation);

        internal Vector2 GetLocalPoint(Vector2 worldPoint) => Geometry.Rotate(worldPoint - Position, -Rotation);

        internal Vector2 GetLocalVector(Vector2 worldVector) => Geometry.Rotate(worldVector, -Rotation);

        /// <summary>The velocity of the point at offset r from the centre.</summary>
        internal Vector2 VelocityAt(Vector2 r) => Velocity + Geometry.Cross(Spin, r);

        /// <summary>The inverse mass the body shows to a push along n at offset r from its centre.</summary>
        internal float InvMassAlong(Vector2 r, Vector2 n)
        {
            float rn = Geometry.Cross(r, n);
            return InvMass + InvInertia * rn * rn;
        }

        private void UpdateMass()
        {
            InvMass = 0;
            InvInertia = 0;
            if (bodyType == BodyType.Static)
                return;
            Shape shape = Fixture.Shape;
            float mass = shape.Density * shape.Area;
            if (mass <= 0)
                mass = 1;
            InvMass = 1 / mass;
            float inertia = mass * shape.AreaInertia / shape.Area;
            if (!fixedRotation && inertia > 0)
                InvInertia = 1 / inertia;
        }
    }
}
