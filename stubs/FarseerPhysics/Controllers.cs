// Small replacement for the Farseer physics library: controllers, which act on the world's bodies
// every step. The gravity controller makes its bodies pull (or push) all other moving bodies.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;

namespace FarseerPhysics.Controllers
{
    public abstract class Controller
    {
        /// <summary>Changes the velocities of the enabled bodies for a step of dt seconds.</summary>
        internal abstract void Apply(List<Body> bodies, float dt);
    }

    public enum GravityType
    {
        /// <summary>The pull falls off as 1 / distance².</summary>
        DistanceSquared,
    }

    public class GravityController : Controller
    {
        private readonly List<Body> sources = new List<Body>();
        private readonly float strength;

        /// <summary>
        /// A negative strength pulls bodies towards the controller's bodies, a positive one
        /// pushes them away: at distance d a body speeds up by |strength| / d² units a
        /// second each second, whatever its mass. Inside a source's
        /// shape the pull stays what it is at the shape's edge.
        /// </summary>
        public GravityController(float strength)
        {
            this.strength = strength;
        }

        public GravityType GravityType { get; set; } = GravityType.DistanceSquared;

        public void AddBody(Body body)
        {
            if (!sources.Contains(body))
                sources.Add(body);
        }

        internal override void Apply(List<Body> bodies, float dt)
        {
            foreach (Body source in sources)
            {
                if (source.World == null || !source.Enabled)
                    continue;
                foreach (Body body in bodies)
                {
                    if (!body.IsDynamic || sources.Contains(body))
                        continue;
                    Vector2 away = body.Position - source.Position;
                    float distance = away.Length();
                    if (distance < 1e-4f)
                        continue;
                    float d = Math.Max(distance, source.Fixture.Shape.OuterRadius);
                    float acceleration = strength / (d * d);
                    body.Velocity += away / distance * (acceleration * dt);
                }
            }
        }
    }
}
