// Small replacement for the Farseer physics library: finding where two shapes touch (circle and
// circle, polygon and circle, polygon and polygon) and what a contact handler is told about it.
using System;
using Microsoft.Xna.Framework;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;

namespace FarseerPhysics.Collision
{
    /// <summary>
    /// Where a contact touches, in the frame of the contact's first body (the polygon when a
    /// polygon meets a circle): the unit normal pointing from it to the other body, and the
    /// touching point on its surface.
    /// </summary>
    public struct Manifold
    {
        public Vector2 LocalNormal;
        public Vector2 LocalPoint;
    }

    /// <summary>One touching point: the deepest points of each body, kept in the bodies' own frames.</summary>
    internal struct ContactPoint
    {
        public Vector2 LocalA, LocalB;
        /// <summary>Normal speed (B relative to A) when the point was found; negative when closing.</summary>
        public float ClosingSpeed;
        /// <summary>What this step's position and velocity corrections have pushed so far.</summary>
        public float PositionImpulse, NormalImpulse, TangentImpulse;
    }

    internal static class Narrowphase
    {
        /// <summary>
        /// Finds the contact's normal and touching points from where its bodies are now; false when
        /// the shapes are farther apart than margin.
        /// </summary>
        public static bool Collide(Contact contact, float margin)
        {
            contact.PointCount = 0;
            Body a = contact.FixtureA.Body;
            Body b = contact.FixtureB.Body;
            Shape shapeA = contact.FixtureA.Shape;
            Shape shapeB = contact.FixtureB.Shape;
            bool touching;
            if (shapeA is PolygonShape polygonA && shapeB is PolygonShape polygonB)
                touching = PolygonPolygon(contact, a, polygonA, b, polygonB, margin);
            else if (shapeA is PolygonShape polygon)
                touching = PolygonCircle(contact, a, polygon, b, (CircleShape)shapeB, margin);
            else
                touching = CircleCircle(contact, a, (CircleShape)shapeA, b, (CircleShape)shapeB, margin);

            if (touching)
            {
                contact.Manifold = new Manifold
                {
                    LocalNormal = a.GetLocalVector(contact.Normal),
                    LocalPoint = contact.Points[0].LocalA,
                };
            }
            return touching;
        }

        private static bool CircleCircle(Contact contact, Body a, CircleShape circleA, Body b, CircleShape circleB, float margin)
        {
            Vector2 d = b.Position - a.Position;
            float distance = d.Length();
            if (distance > circleA.Radius + circleB.Radius + margin)
                return false;
            Vector2 n = distance > 1e-6f ? d / distance : Vector2.UnitY;
            contact.Normal = n;
            AddPoint(contact, a.Position + n * circleA.Radius, b.Position - n * circleB.Radius);
            return true;
        }

        private static bool PolygonCircle(Contact contact, Body a, PolygonShape polygon, Body b, CircleShape circle, float margin)
        {
            Vector2[] vertices = WorldVertices(a, polygon);
            Vector2[] normals = WorldNormals(a, polygon);
            Vector2 center = b.Position;

            int face = 0;
            float maxSeparation = float.MinValue;
            for (int i = 0; i < vertices.Length; i++)
            {
                float s = Vector2.Dot(normals[i], center - vertices[i]);
                if (s > maxSeparation)
                {
                    maxSeparation = s;
                    face = i;
                }
            }
            if (maxSeparation > circle.Radius + margin)
                return false;

            if (maxSeparation <= 0)
            {
                // The centre is inside: push out through the nearest face.
                Vector2 n = normals[face];
                contact.Normal = n;
                AddPoint(contact, center - n * maxSeparation, center - n * circle.Radius);
                return true;
            }

            Vector2 closest = vertices[0];
            float best = float.MaxValue;
            for (int i = 0; i < vertices.Length; i++)
            {
                Vector2 p = ClosestOnSegment(vertices[i], vertices[(i + 1) % vertices.Length], center);
                float distance = Vector2.DistanceSquared(p, center);
                if (distance < best)
                {
                    best = distance;
                    closest = p;
                }
            }
            float gap = (float)Math.Sqrt(best);
            if (gap > circle.Radius + margin)
                return false;
            Vector2 normal = (center - closest) / gap;
            contact.Normal = normal;
            AddPoint(contact, closest, center - normal * circle.Radius);
            return true;
        }

        /// <summary>
        /// Separating-axis test; when they overlap, the face of least overlap is the reference
        /// face and the other polygon's most opposed edge, clipped to that face's width, gives up
        /// to two points.
        /// </summary>
        private static bool PolygonPolygon(Contact contact, Body a, PolygonShape polygonA, Body b, PolygonShape polygonB, float margin)
        {
            Vector2[] verticesA = WorldVertices(a, polygonA), normalsA = WorldNormals(a, polygonA);
            Vector2[] verticesB = WorldVertices(b, polygonB), normalsB = WorldNormals(b, polygonB);

            float separationA = MaxSeparation(verticesA, normalsA, verticesB, out int faceA);
            if (separationA > margin)
                return false;
            float separationB = MaxSeparation(verticesB, normalsB, verticesA, out int faceB);
            if (separationB > margin)
                return false;

            // Prefer A's face unless B's is clearly better, so the choice does not flicker.
            bool flip = separationB > separationA + 0.001f;
            Vector2[] reference = flip ? verticesB : verticesA;
            Vector2[] referenceNormals = flip ? normalsB : normalsA;
            Vector2[] incident = flip ? verticesA : verticesB;
            Vector2[] incidentNormals = flip ? normalsA : normalsB;
            int face = flip ? faceB : faceA;

            Vector2 v1 = reference[face];
            Vector2 v2 = reference[(face + 1) % reference.Length];
            Vector2 faceNormal = referenceNormals[face];

            int edge = 0;
            float mostOpposed = float.MaxValue;
            for (int i = 0; i < incident.Length; i++)
            {
                float dot = Vector2.Dot(incidentNormals[i], faceNormal);
                if (dot < mostOpposed)
                {
                    mostOpposed = dot;
                    edge = i;
                }
            }
            Vector2 w1 = incident[edge];
            Vector2 w2 = incident[(edge + 1) % incident.Length];

            Vector2 tangent = Vector2.Normalize(v2 - v1);
            if (!Clip(ref w1, ref w2, -tangent, -Vector2.Dot(tangent, v1)) ||
                !Clip(ref w1, ref w2, tangent, Vector2.Dot(tangent, v2)))
                return false;

            contact.Normal = flip ? -faceNormal : faceNormal;
            foreach (Vector2 p in new[] { w1, w2 })
            {
                float s = Vector2.Dot(faceNormal, p - v1);
                if (s > margin)
                    continue;
                Vector2 onFace = p - faceNormal * s;
                if (flip)
                    AddPoint(contact, p, onFace);
                else
                    AddPoint(contact, onFace, p);
            }
            return contact.PointCount > 0;
        }

        /// <summary>The largest gap between one of the polygon's faces and all of the other's corners.</summary>
        private static float MaxSeparation(Vector2[] vertices, Vector2[] normals, Vector2[] other, out int face)
        {
            face = 0;
            float max = float.MinValue;
            for (int i = 0; i < vertices.Length; i++)
            {
                float min = float.MaxValue;
                foreach (Vector2 v in other)
                    min = Math.Min(min, Vector2.Dot(normals[i], v - vertices[i]));
                if (min > max)
                {
                    max = min;
                    face = i;
                }
            }
            return max;
        }

        /// <summary>Cuts the segment to where Dot(normal, p) is at most offset; false if nothing is left.</summary>
        private static bool Clip(ref Vector2 p1, ref Vector2 p2, Vector2 normal, float offset)
        {
            float d1 = Vector2.Dot(normal, p1) - offset;
            float d2 = Vector2.Dot(normal, p2) - offset;
            if (d1 > 0 && d2 > 0)
                return false;
            if (d1 > 0)
                p1 += (p2 - p1) * (d1 / (d1 - d2));
            else if (d2 > 0)
                p2 += (p1 - p2) * (d2 / (d2 - d1));
            return true;
        }

        private static Vector2 ClosestOnSegment(Vector2 a, Vector2 b, Vector2 p)
        {
            Vector2 ab = b - a;
            float t = Vector2.Dot(p - a, ab) / Math.Max(ab.LengthSquared(), 1e-12f);
            return a + ab * MathHelper.Clamp(t, 0, 1);
        }

        private static Vector2[] WorldVertices(Body body, PolygonShape polygon)
        {
            Vector2[] result = new Vector2[polygon.Vertices.Length];
            for (int i = 0; i < result.Length; i++)
                result[i] = body.GetWorldPoint(polygon.Vertices[i]);
            return result;
        }

        private static Vector2[] WorldNormals(Body body, PolygonShape polygon)
        {
            Vector2[] result = new Vector2[polygon.Normals.Length];
            for (int i = 0; i < result.Length; i++)
                result[i] = Geometry.Rotate(polygon.Normals[i], body.Rotation);
            return result;
        }

        /// <summary>Adds a point given by the deepest point of each body, in world units.</summary>
        private static void AddPoint(Contact contact, Vector2 onA, Vector2 onB)
        {
            contact.Points[contact.PointCount++] = new ContactPoint
            {
                LocalA = contact.FixtureA.Body.GetLocalPoint(onA),
                LocalB = contact.FixtureB.Body.GetLocalPoint(onB),
            };
        }
    }
}
