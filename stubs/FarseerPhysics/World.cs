// Small replacement for the Farseer physics library: the world that steps the bodies. Each step
// is cut into short sub-steps; a sub-step moves the bodies by their velocity (and gravity), finds
// the contacts and calls the handlers of pairs that start touching, then moves the bodies apart
// and holds the joints by correcting positions, takes the new velocities from how far the bodies
// moved, and finally makes touching bodies bounce (Restitution) and rub (Friction). Every pair is
// tested; there is no broad phase, no islands and no sleeping.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Collision;
using FarseerPhysics.Common;
using FarseerPhysics.Controllers;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;

namespace FarseerPhysics.Dynamics
{
    public class World
    {
        /// <summary>Shapes closer than this count as touching, so resting contacts do not flicker.</summary>
        private const float Margin = 0.02f;
        private const float MaxSubStep = 1 / 240f;
        private const int MaxSubSteps = 64;
        /// <summary>Slower impacts (world units a second) do not bounce.</summary>
        private const float BounceThreshold = 1f;

        private readonly List<Body> bodies = new List<Body>();
        private readonly List<Joint> joints = new List<Joint>();
        private readonly List<Controller> controllers = new List<Controller>();
        private Dictionary<(int, int), Contact> contacts = new Dictionary<(int, int), Contact>();

        public World(Vector2 gravity)
        {
            Gravity = gravity;
            Ground = new Body(new Collision.Shapes.CircleShape(0, 0), Vector2.Zero, null);
        }

        public Vector2 Gravity { get; set; }

        /// <summary>The static body that fixed joints hold on to; it is not in the body list.</summary>
        internal Body Ground { get; }

        public void Step(float dt)
        {
            if (dt <= 0)
                return;
            int count = (int)Math.Ceiling(dt / MaxSubStep);
            if (Settings.ContinuousPhysics)
            {
                foreach (Body body in bodies)
                {
                    if (body.Enabled && body.IsDynamic && body.IsBullet && !body.IgnoreCCD)
                    {
                        // A bullet moves at most half its thickness per sub-step.
                        float travel = body.Velocity.Length() * dt;
                        float allowed = Math.Max(body.Fixture.Shape.InnerRadius, 0.01f) / 2;
                        count = Math.Max(count, (int)Math.Ceiling(travel / allowed));
                    }
                }
            }
            count = Math.Min(count, MaxSubSteps);
            for (int i = 0; i < count; i++)
                SubStep(dt / count);
        }

        public void AddJoint(Joint joint)
        {
            if (joint.World != null)
                return;
            joint.World = this;
            joints.Add(joint);
            joint.BodyA.Joints.Add(joint);
            joint.BodyB.Joints.Add(joint);
        }

        public void RemoveJoint(Joint joint)
        {
            if (joint.World != this)
                return;
            joint.World = null;
            joints.Remove(joint);
            joint.BodyA.Joints.Remove(joint);
            joint.BodyB.Joints.Remove(joint);
        }

        /// <summary>Removes the body with its joints; removing a body that is not here does nothing.</summary>
        public void RemoveBody(Body body)
        {
            if (body.World != this)
                return;
            foreach (Joint joint in body.Joints.ToArray())
                RemoveJoint(joint);
            bodies.Remove(body);
            body.World = null;
        }

        public void AddController(Controller controller)
        {
            if (!controllers.Contains(controller))
                controllers.Add(controller);
        }

        public void RemoveController(Controller controller)
        {
            controllers.Remove(controller);
        }

        /// <summary>Removes every body, joint and controller.</summary>
        public void Clear()
        {
            foreach (Body body in bodies.ToArray())
                RemoveBody(body);
            foreach (Joint joint in joints.ToArray())
                RemoveJoint(joint);
            controllers.Clear();
            contacts.Clear();
        }

        /// <summary>The fixtures of enabled bodies whose shape holds the point.</summary>
        public List<Fixture> TestPointAll(Vector2 point)
        {
            List<Fixture> result = new List<Fixture>();
            foreach (Body body in bodies)
            {
                if (body.Enabled && body.Fixture.Shape.TestPoint(body.GetLocalPoint(point)))
                    result.Add(body.Fixture);
            }
            return result;
        }

        internal void AddBody(Body body)
        {
            body.World = this;
            bodies.Add(body);
        }

        private void SubStep(float h)
        {
            List<Body> active = bodies.FindAll(b => b.Enabled);
            foreach (Controller controller in controllers.ToArray())
                controller.Apply(active, h);

            var start = new (Vector2 Position, float Rotation)[active.Count];
            for (int i = 0; i < active.Count; i++)
            {
                Body body = active[i];
                start[i] = (body.Position, body.Rotation);
                body.VelocitySet = false;
                body.SpinSet = false;
                if (!body.IsDynamic)
                    continue;
                if (!body.IgnoreGravity)
                    body.Velocity += Gravity * h;
                body.Position += body.Velocity * h;
                body.Rotation += body.Spin * h;
            }

            List<Contact> touching = FindContacts(active);

            List<Joint> activeJoints = joints.FindAll(j => j.IsActive);
            for (int iteration = 0; iteration < Math.Max(Settings.PositionIterations, 1); iteration++)
            {
                foreach (Joint joint in activeJoints)
                {
                    if (joint.IsActive)
                        joint.Solve();
                }
                foreach (Contact contact in touching)
                {
                    if (Responds(contact))
                        PushApart(contact);
                }
            }

            for (int i = 0; i < active.Count; i++)
            {
                Body body = active[i];
                if (!body.IsDynamic)
                    continue;
                if (!body.VelocitySet)
                    body.Velocity = (body.Position - start[i].Position) / h;
                if (!body.SpinSet && !body.FixedRotation)
                    body.Spin = (body.Rotation - start[i].Rotation) / h;
            }

            for (int iteration = 0; iteration < Math.Max(Settings.VelocityIterations, 1); iteration++)
            {
                foreach (Contact contact in touching)
                {
                    if (Responds(contact))
                        BounceAndRub(contact, h);
                }
            }
        }

        /// <summary>
        /// Finds every touching pair. Pairs that were not touching before get a new contact, and
        /// after all are found, their bodies' handlers are called.
        /// </summary>
        private List<Contact> FindContacts(List<Body> active)
        {
            var previous = contacts;
            contacts = new Dictionary<(int, int), Contact>();
            List<Contact> started = new List<Contact>();
            for (int i = 0; i < active.Count; i++)
            {
                for (int j = i + 1; j < active.Count; j++)
                {
                    Body a = active[i], b = active[j];
                    if (!ShouldCollide(a, b))
                        continue;
                    float reach = a.Fixture.Shape.OuterRadius + b.Fixture.Shape.OuterRadius + Margin;
                    if (Vector2.DistanceSquared(a.Position, b.Position) > reach * reach)
                        continue;

                    var key = a.Id < b.Id ? (a.Id, b.Id) : (b.Id, a.Id);
                    if (!previous.TryGetValue(key, out Contact contact))
                    {
                        // A circle meeting a polygon: the polygon comes first.
                        bool swap = b.Fixture.Shape is Collision.Shapes.PolygonShape && !(a.Fixture.Shape is Collision.Shapes.PolygonShape);
                        contact = swap ? new Contact(b.Fixture, a.Fixture) : new Contact(a.Fixture, b.Fixture);
                    }
                    if (!Narrowphase.Collide(contact, Margin))
                        continue;
                    if (!previous.ContainsKey(key))
                        started.Add(contact);
                    contacts[key] = contact;
                    RecordClosingSpeeds(contact);
                }
            }

            foreach (Contact contact in started)
            {
                Body a = contact.FixtureA.Body, b = contact.FixtureB.Body;
                if (!a.Enabled || !b.Enabled || a.World != this || b.World != this)
                    continue;
                bool acceptA = a.RaiseOnCollision(contact.FixtureB, contact);
                bool acceptB = b.RaiseOnCollision(contact.FixtureA, contact);
                contact.Accepted = acceptA && acceptB;
            }
            return new List<Contact>(contacts.Values);
        }

        private static bool ShouldCollide(Body a, Body b)
        {
            if (!a.IsDynamic && !b.IsDynamic)
                return false;
            if (a.Ignores(b))
                return false;
            if (a.CollisionGroup != 0 && a.CollisionGroup == b.CollisionGroup &&
                (Settings.UseFPECollisionCategories || a.CollisionGroup < 0))
                return false;
            foreach (Joint joint in a.Joints)
            {
                if (!joint.CollideConnected && (joint.BodyA == b || joint.BodyB == b))
                    return false;
            }
            return true;
        }

        /// <summary>Whether the contact pushes and bounces: accepted, no sensor, both bodies still here.</summary>
        private bool Responds(Contact contact)
        {
            Body a = contact.FixtureA.Body, b = contact.FixtureB.Body;
            return contact.Accepted && !a.IsSensor && !b.IsSensor && a.Enabled && b.Enabled &&
                   a.World == this && b.World == this;
        }

        private static void RecordClosingSpeeds(Contact contact)
        {
            Body a = contact.FixtureA.Body, b = contact.FixtureB.Body;
            for (int i = 0; i < contact.PointCount; i++)
            {
                ref ContactPoint point = ref contact.Points[i];
                Vector2 ra = a.GetWorldPoint(point.LocalA) - a.Position;
                Vector2 rb = b.GetWorldPoint(point.LocalB) - b.Position;
                point.ClosingSpeed = Vector2.Dot(b.VelocityAt(rb) - a.VelocityAt(ra), contact.Normal);
            }
        }

        private static void PushApart(Contact contact)
        {
            Body a = contact.FixtureA.Body, b = contact.FixtureB.Body;
            for (int i = 0; i < contact.PointCount; i++)
            {
                ref ContactPoint point = ref contact.Points[i];
                Vector2 pa = a.GetWorldPoint(point.LocalA);
                Vector2 pb = b.GetWorldPoint(point.LocalB);
                float depth = Vector2.Dot(pa - pb, contact.Normal);
                if (depth > 0)
                    point.PositionImpulse += Correct(a, pa, b, pb, contact.Normal, depth);
            }
        }

        /// <summary>
        /// Sets each point's normal speed between no closing and the bounce (Restitution times
        /// the speed it closed at), never faster apart than the bounce or than it was already
        /// parting; then friction takes away sliding, up to Friction times the push.
        /// </summary>
        private static void BounceAndRub(Contact contact, float h)
        {
            Body a = contact.FixtureA.Body, b = contact.FixtureB.Body;
            float restitution = Math.Max(a.Restitution, b.Restitution);
            float friction = (float)Math.Sqrt(Math.Max(a.Friction, 0) * Math.Max(b.Friction, 0));
            Vector2 n = contact.Normal;
            Vector2 t = new Vector2(-n.Y, n.X);
            for (int i = 0; i < contact.PointCount; i++)
            {
                ref ContactPoint point = ref contact.Points[i];
                Vector2 pa = a.GetWorldPoint(point.LocalA);
                Vector2 pb = b.GetWorldPoint(point.LocalB);
                if (Vector2.Dot(pa - pb, n) < -Margin)
                    continue;
                Vector2 ra = pa - a.Position, rb = pb - b.Position;

                float bounce = point.ClosingSpeed < -BounceThreshold ? -restitution * point.ClosingSpeed : 0;
                float normalSpeed = Vector2.Dot(b.VelocityAt(rb) - a.VelocityAt(ra), n);
                float wanted = MathHelper.Clamp(normalSpeed, bounce, Math.Max(bounce, point.ClosingSpeed));
                float invMass = a.InvMassAlong(ra, n) + b.InvMassAlong(rb, n);
                if (invMass <= 0)
                    continue;
                float impulse = (wanted - normalSpeed) / invMass;
                point.NormalImpulse += impulse;
                ApplyImpulse(a, ra, b, rb, n * impulse);

                float invMassT = a.InvMassAlong(ra, t) + b.InvMassAlong(rb, t);
                float limit = friction * Math.Max(point.PositionImpulse / h + point.NormalImpulse, 0);
                if (invMassT <= 0 || limit <= 0)
                    continue;
                float slide = Vector2.Dot(b.VelocityAt(rb) - a.VelocityAt(ra), t);
                float total = MathHelper.Clamp(point.TangentImpulse - slide / invMassT, -limit, limit);
                ApplyImpulse(a, ra, b, rb, t * (total - point.TangentImpulse));
                point.TangentImpulse = total;
            }
        }

        /// <summary>
        /// Moves body A against n and body B along n, at the points pa and pb, so that their
        /// distance along n grows by amount (shrinks when negative); heavier bodies move less.
        /// Returns the push, in mass times length.
        /// </summary>
        internal static float Correct(Body a, Vector2 pa, Body b, Vector2 pb, Vector2 n, float amount)
        {
            Vector2 ra = pa - a.Position, rb = pb - b.Position;
            float invMass = a.InvMassAlong(ra, n) + b.InvMassAlong(rb, n);
            if (invMass <= 0)
                return 0;
            float push = amount / invMass;
            a.Position -= n * (push * a.InvMass);
            a.Rotation -= a.InvInertia * Geometry.Cross(ra, n) * push;
            b.Position += n * (push * b.InvMass);
            b.Rotation += b.InvInertia * Geometry.Cross(rb, n) * push;
            return push;
        }

        /// <summary>Gives B the impulse and A the opposite, at offsets ra and rb from their centres.</summary>
        private static void ApplyImpulse(Body a, Vector2 ra, Body b, Vector2 rb, Vector2 impulse)
        {
            a.Velocity -= impulse * a.InvMass;
            a.Spin -= a.InvInertia * Geometry.Cross(ra, impulse);
            b.Velocity += impulse * b.InvMass;
            b.Spin += b.InvInertia * Geometry.Cross(rb, impulse);
        }
    }
}
