/*
 * Builds a chain of physics bodies between two points. A straight path from start to end is made,
 * and one rectangular polygon shape is spread as numberOfLinks dynamic bodies evenly along it. The
 * end bodies can be pinned to the world, and neighbouring bodies are then joined by revolute
 * joints.
 */
using Microsoft.Xna.Framework;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision.Shapes;

namespace FarseerPhysics.Factories
{
    public static class LinkFactory
    {
        /// <summary>
        /// Returns only the two-point path; the link bodies and joints reach the caller solely
        /// through the world passed in.
        /// </summary>
        public static Path CreateChain(World world, Vector2 start, Vector2 end, float linkWidth, float linkHeight,
                                       bool fixStart, bool fixEnd, int numberOfLinks, float linkDensity)
        {  

            // main path
            Path path = new Path();

            path.Add(start);
            path.Add(end);

            
            PolygonShape chainLinkPolygon = new PolygonShape(PolygonTools.CreateRectangle(linkWidth, linkHeight), linkDensity);

            // distribute shapes

            var distributedLinks = PathManager.EvenlyDistributeShapesAlongPath(world, path, chainLinkPolygon, BodyType.Dynamic, numberOfLinks);

            
            // Pins the first link with a fixed revolute joint whose world anchor is its current
            // position and whose local anchor is half a link height along negative local y.
            if (fixStart)
            {
                JointFactory.CreateFixedRevoluteJoint(world, distributedLinks[0], new Vector2(0, -(linkHeight / 2)),
                                                      distributedLinks[0].Position);
            }

            if (fixEnd)
            {
                // Mirrors the start pin on the last body, using plus half a link height as the
                // local anchor.
                JointFactory.CreateFixedRevoluteJoint(world, distributedLinks[distributedLinks.Count - 1],
                                                      new Vector2(0, linkHeight / 2),
                                                      distributedLinks[distributedLinks.Count - 1].Position);
            }

            // attach inner joints
            PathManager.AttachBodiesWithRevoluteJoint(world, distributedLinks, new Vector2(0, -linkHeight), new Vector2(0, linkHeight), false, false);

            return path;
        }
    }
}
