// Small replacement for the Farseer physics library: a touching pair of bodies, as the contact
// handlers get it. It lives from the step the two start touching until they part.
using FarseerPhysics.Collision;

namespace FarseerPhysics.Dynamics.Contacts
{
    public class Contact
    {
        /// <summary>The first body is the polygon when a polygon meets a circle.</summary>
        internal readonly Fixture FixtureA, FixtureB;
        internal readonly ContactPoint[] Points = new ContactPoint[2];
        internal int PointCount;
        /// <summary>Unit normal from A to B, in world units.</summary>
        internal Microsoft.Xna.Framework.Vector2 Normal;
        /// <summary>False when a handler refused the contact: the pair passes through until it parts.</summary>
        internal bool Accepted = true;

        internal Contact(Fixture fixtureA, Fixture fixtureB)
        {
            FixtureA = fixtureA;
            FixtureB = fixtureB;
        }

        public Manifold Manifold { get; internal set; }
    }
}
