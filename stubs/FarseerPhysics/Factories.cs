// Small replacement for the Farseer physics library: making bodies and joints, and laying bodies
// along a path as LinkFactory.CreateChain (the game's own file) does.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;

namespace FarseerPhysics.Factories
{
    /// <summary>Bodies start static; sizes are in world units (ten pixels each).</summary>
    public static class BodyFactory
    {
        public static Body CreateCircle(World world, float radius, float density, Vector2 position, object userData = null)
        {
            return Create(world, new CircleShape(radius, density), position, userData);
        }

        /// <summary>A rectangle of the full width and height, centred on position.</summary>
        public static Body CreateRectangle(World world, float width, float height, float density, Vector2 position, object userData = null)
        {
            return Create(world, new PolygonShape(PolygonTools.CreateRectangle(width / 2, height / 2), density), position, userData);
        }

        internal static Body Create(World world, Shape shape, Vector2 position, object userData)
        {
            Body body = new Body(shape, position, userData);
            world.AddBody(body);
            return body;
        }
    }

    public static class JointFactory
    {
        /// <summary>Pins bodyB's point anchor (in bodyB's frame) to where it now lies on bodyA.</summary>
        public static RevoluteJoint CreateRevoluteJoint(World world, Body bodyA, Body bodyB, Vector2 anchor)
        {
            Vector2 onA = bodyA.GetLocalPoint(bodyB.GetWorldPoint(anchor));
            RevoluteJoint joint = new RevoluteJoint(bodyA, bodyB, onA, anchor);
            world.AddJoint(joint);
            return joint;
        }

        /// <summary>Pins the body's point bodyAnchor (in its frame) to the world point worldAnchor.</summary>
        public static RevoluteJoint CreateFixedRevoluteJoint(World world, Body body, Vector2 bodyAnchor, Vector2 worldAnchor)
        {
            RevoluteJoint joint = new RevoluteJoint(world.Ground, body, worldAnchor, bodyAnchor);
            world.AddJoint(joint);
            return joint;
        }

        /// <summary>Holds the bodies as they are now, pinned at bodyB's point anchor (in bodyB's frame).</summary>
        public static WeldJoint CreateWeldJoint(World world, Body bodyA, Body bodyB, Vector2 anchor)
        {
            Vector2 onA = bodyA.GetLocalPoint(bodyB.GetWorldPoint(anchor));
            WeldJoint joint = new WeldJoint(bodyA, bodyB, onA, anchor);
            world.AddJoint(joint);
            return joint;
        }
    }

    public static class PathManager
    {
        /// <summary>
        /// Makes copies bodies of the shape, the first at the path's start and the last at its end,
        /// evenly spaced along it, each turned so its local +y axis points along the path.
        /// </summary>
        public static List<Body> EvenlyDistributeShapesAlongPath(World world, Path path, Shape shape, BodyType type, int copies)
        {
            List<Body> result = new List<Body>();
            float spacing = copies > 1 ? path.Length / (copies - 1) : 0;
            for (int i = 0; i < copies; i++)
            {
                Vector2 position = path.PointAt(i * spacing, out Vector2 direction);
                Body body = BodyFactory.Create(world, shape, position, null);
                body.Rotation = (float)Math.Atan2(-direction.X, direction.Y);
                body.BodyType = type;
                result.Add(body);
            }
            return result;
        }

        /// <summary>
        /// Joins each body to the one before it with a revolute joint at localAnchorA on the body
        /// and localAnchorB on the one before (and the first to the last if connectFirstAndLast).
        /// </summary>
        public static List<RevoluteJoint> AttachBodiesWithRevoluteJoint(World world, List<Body> bodies, Vector2 localAnchorA,
                                                                        Vector2 localAnchorB, bool connectFirstAndLast, bool collideConnected)
        {
            List<RevoluteJoint> result = new List<RevoluteJoint>();
            for (int i = 1; i < bodies.Count; i++)
                result.Add(Join(world, bodies[i], bodies[i - 1], localAnchorA, localAnchorB, collideConnected));
            if (connectFirstAndLast && bodies.Count > 2)
                result.Add(Join(world, bodies[0], bodies[bodies.Count - 1], localAnchorA, localAnchorB, collideConnected));
            return result;
        }

        private static RevoluteJoint Join(World world, Body bodyA, Body bodyB, Vector2 localAnchorA, Vector2 localAnchorB, bool collideConnected)
        {
            RevoluteJoint joint = new RevoluteJoint(bodyA, bodyB, localAnchorA, localAnchorB) { CollideConnected = collideConnected };
            world.AddJoint(joint);
            return joint;
        }
    }
}
