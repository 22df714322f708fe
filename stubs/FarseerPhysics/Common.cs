// Small replacement for the Farseer physics library: the vertex list, path and rectangle helper
// that LinkFactory.CreateChain uses, and the vector arithmetic the rest of the replacement shares.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common
{
    /// <summary>A convex polygon's corners in a body's local units.</summary>
    public class Vertices : List<Vector2>
    {
    }

    /// <summary>A polyline through the points added to it, in world units.</summary>
    public class Path
    {
        internal readonly List<Vector2> Points = new List<Vector2>();

        public void Add(Vector2 point)
        {
            Points.Add(point);
        }

        internal float Length
        {
            get
            {
                float length = 0;
                for (int i = 1; i < Points.Count; i++)
                    length += Vector2.Distance(Points[i - 1], Points[i]);
                return length;
            }
        }

        /// <summary>The point the given distance along the path, and the path's direction there.</summary>
        internal Vector2 PointAt(float distance, out Vector2 direction)
        {
            direction = Vector2.UnitY;
            for (int i = 1; i < Points.Count; i++)
            {
                Vector2 from = Points[i - 1];
                Vector2 to = Points[i];
                float segment = Vector2.Distance(from, to);
                if (segment <= 0)
                    continue;
                direction = (to - from) / segment;
                if (distance <= segment || i == Points.Count - 1)
                    return from + direction * Math.Min(distance, segment);
                distance -= segment;
            }
            return Points.Count > 0 ? Points[0] : Vector2.Zero;
        }
    }

    public static class PolygonTools
    {
        /// <summary>
        /// A rectangle centred on the body origin, given by its half width and half height (so
        /// LinkFactory's joint anchors at (0, ±height) sit on a link's ends).
        /// </summary>
        public static Vertices CreateRectangle(float halfWidth, float halfHeight)
        {
            return new Vertices
            {
                new Vector2(-halfWidth, -halfHeight),
                new Vector2(halfWidth, -halfHeight),
                new Vector2(halfWidth, halfHeight),
                new Vector2(-halfWidth, halfHeight),
            };
        }
    }

    /// <summary>2D vector arithmetic shared by the physics code.</summary>
    internal static class Geometry
    {
        /// <summary>The z part of the cross product of a and b.</summary>
        public static float Cross(Vector2 a, Vector2 b)
        {
            return a.X * b.Y - a.Y * b.X;
        }

        /// <summary>The velocity of a point at offset r on a body turning at w radians a second.</summary>
        public static Vector2 Cross(float w, Vector2 r)
        {
            return new Vector2(-w * r.Y, w * r.X);
        }

        /// <summary>v turned counter-clockwise by angle radians.</summary>
        public static Vector2 Rotate(Vector2 v, float angle)
        {
            float cos = (float)Math.Cos(angle);
            float sin = (float)Math.Sin(angle);
            return new Vector2(v.X * cos - v.Y * sin, v.X * sin + v.Y * cos);
        }
    }
}
