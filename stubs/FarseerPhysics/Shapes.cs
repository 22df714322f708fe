// Small replacement for the Farseer physics library: the shapes a body can have, a circle or a
// convex polygon centred on the body origin, with their area, inertia and point test.
using System;
using Microsoft.Xna.Framework;
using FarseerPhysics.Common;

namespace FarseerPhysics.Collision.Shapes
{
    public abstract class Shape
    {
        internal float Density;

        internal abstract float Area { get; }

        /// <summary>The integral of r² over the area about the origin; inertia = mass * this / Area.</summary>
        internal abstract float AreaInertia { get; }

        /// <summary>The distance from the origin to the farthest point of the shape.</summary>
        internal abstract float OuterRadius { get; }

        /// <summary>The distance from the origin to the nearest edge of the shape.</summary>
        internal abstract float InnerRadius { get; }

        internal abstract bool TestPoint(Vector2 localPoint);
    }

    internal sealed class CircleShape : Shape
    {
        internal readonly float Radius;

        internal CircleShape(float radius, float density)
        {
            Radius = radius;
            Density = density;
        }

        internal override float Area => (float)Math.PI * Radius * Radius;
        internal override float AreaInertia => Area * Radius * Radius / 2;
        internal override float OuterRadius => Radius;
        internal override float InnerRadius => Radius;

        internal override bool TestPoint(Vector2 localPoint)
        {
            return localPoint.LengthSquared() <= Radius * Radius;
        }
    }

    /// <summary>A convex polygon; its corners are kept counter-clockwise with outward edge normals.</summary>
    public sealed class PolygonShape : Shape
    {
        internal readonly Vector2[] Vertices;
        internal readonly Vector2[] Normals;
        private readonly float area, areaInertia, outerRadius, innerRadius;

        public PolygonShape(Vertices vertices, float density)
        {
            Density = density;
            Vertices = vertices.ToArray();

            float signedArea = 0;
            for (int i = 0; i < Vertices.Length; i++)
                signedArea += Geometry.Cross(Vertices[i], Vertices[(i + 1) % Vertices.Length]) / 2;
            if (signedArea < 0)
                Array.Reverse(Vertices);
            area = Math.Abs(signedArea);

            Normals = new Vector2[Vertices.Length];
            innerRadius = float.MaxValue;
            for (int i = 0; i < Vertices.Length; i++)
            {
                Vector2 a = Vertices[i];
                Vector2 b = Vertices[(i + 1) % Vertices.Length];
                Vector2 edge = b - a;
                Normals[i] = Vector2.Normalize(new Vector2(edge.Y, -edge.X));
                areaInertia += Geometry.Cross(a, b) * (a.LengthSquared() + Vector2.Dot(a, b) + b.LengthSquared()) / 12;
                outerRadius = Math.Max(outerRadius, a.Length());
                innerRadius = Math.Min(innerRadius, Vector2.Dot(Normals[i], a));
            }
        }

        internal override float Area => area;
        internal override float AreaInertia => areaInertia;
        internal override float OuterRadius => outerRadius;
        internal override float InnerRadius => innerRadius;

        internal override bool TestPoint(Vector2 localPoint)
        {
            for (int i = 0; i < Vertices.Length; i++)
            {
                if (Vector2.Dot(Normals[i], localPoint - Vertices[i]) > 0)
                    return false;
            }
            return true;
        }
    }
}
