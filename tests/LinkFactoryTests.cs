using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Xunit;

namespace Tests
{
    public class LinkFactoryTests
    {
        [Fact]
        public void ChainLiesAlongTheLineAndStaysJoinedWhileItFalls()
        {
            World world = new World(new Vector2(0, -10));
            Vector2 start = new Vector2(-5, 2), end = new Vector2(5, 2);
            const int count = 6;
            const float halfHeight = 1; // links are 2 long, as far apart as their centres

            LinkFactory.CreateChain(world, start, end, 0.25f, halfHeight, true, false, count, 1);

            // The links lie evenly along the line, the first at its start and the last at its end.
            List<Body> links = new List<Body>();
            for (int i = 0; i < count; i++)
            {
                Vector2 expected = Vector2.Lerp(start, end, i / (float)(count - 1));
                List<Fixture> found = world.TestPointAll(expected);
                Assert.Single(found);
                Assert.True(Vector2.Distance(expected, found[0].Body.Position) < 0.001f);
                links.Add(found[0].Body);
            }

            // Only the start is pinned: the chain swings down and stays joined, link to link.
            for (int step = 0; step < 180; step++)
                world.Step(1 / 60f);

            Assert.True(links[count - 1].Position.Y < start.Y - 3);
            Assert.True(Vector2.Distance(start, links[0].Position) <= halfHeight);
            for (int i = 1; i < count; i++)
                Assert.True(Vector2.Distance(links[i - 1].Position, links[i].Position) < 2 * halfHeight + 0.05f);
        }
    }
}
