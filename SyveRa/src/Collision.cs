/*
 * Static 2D overlap tests used as pure functions: an axis-aligned box against a circle, a point or
 * another box, and an oriented box against an oriented box by the separating axis theorem.
 * Boundaries count as contact in every test, because each comparison is inclusive.
 */
using Microsoft.Xna.Framework;
using System;

namespace SyveRa
{
    public class Collision
    {
        public static bool IntersectAABBoxCircle(AABBox2D box, Vector2 c, float radius)
        {
            Vector2 extents = (box.MaxVector - box.MinVector) * 0.5f;
            Vector2 center = box.MinVector + extents;

            c = c - center;
            // Clamping the circle centre's offset into the half extents gives the box point
            // nearest the centre. Example: box (0,0)-(4,2) has centre (2,1) and extents (2,1); a
            // circle at (7,1) gives offset (5,0), nearest point (2,0) and squared distance 9, so
            // radius 3 just touches.
            Vector2 cd = new Vector2(c.X.Clamp(-extents.X, extents.X), c.Y.Clamp(-extents.Y, extents.Y));
            float d = (cd - c).LengthSquared();

            if (d <= (radius * radius))
            {
                return true;
            }
            return false;
        }

        public static bool IntersectAABBoxPoint(AABBox2D box, Vector2 point)
        {

            if (point.X >= box.MinVector.X && point.X <= box.MaxVector.X &&
                point.Y >= box.MinVector.Y && point.Y <= box.MaxVector.Y)
            {
                return true;
            }
            return false;
        }

        public static bool IntersectAABBox(AABBox2D box1, AABBox2D box2)
        {
            // Both vectors are doubled quantities, so nothing needs halving: t is twice the centre
            // distance and s is the sum of the full sizes. Example: (0,0)-(2,2) against
            // (2,0)-(4,2) gives t.X = 4 and s.X = 4, an edge contact that counts.
            Vector2 t = box1.MinVector + box1.MaxVector - box2.MinVector - box2.MaxVector;
            t.X = Math.Abs(t.X);
            t.Y = Math.Abs(t.Y);
            Vector2 s = box1.MaxVector - box1.MinVector + box2.MaxVector - box2.MinVector;

            if (t.X <= s.X && t.Y <= s.Y)
            {
                return true;
            }
            return false;
        }

        public static bool IntersectOBBox(OBBox2D A, OBBox2D B)
        {

            /**
             * compute the 2 axis vectors for both bounding boxes and
             * their projected length
             */
            Vector2 cA = A.C0 + (A.C2 - A.C0) / 2;
            // Corners C1 and C3 are taken as adjacent to C0 and C2 as opposite it. The centre is
            // the midpoint of the C0-C2 diagonal, and each half length is half an edge.
            Vector2 aX = A.C1 - A.C0;
            float aXlength = (float)aX.Length() / 2;
            aX.Normalize();

            Vector2 aY = A.C3 - A.C0;
            float aYlength = (float)aY.Length() / 2;
            aY.Normalize();

            Vector2 cB = B.C0 + (B.C2 - B.C0) / 2;
            Vector2 bX = B.C1 - B.C0;
            float bXlength = (float)bX.Length() / 2;
            bX.Normalize();

            Vector2 bY = B.C3 - B.C0;
            float bYlength = (float)bY.Length() / 2;
            bY.Normalize();

            // compute the translation vector between the two boxes
            Vector2 t = cB - cA;

            /**
             * Apply separating axis theorem for all 4 axis
             */
            if (Math.Abs(Vector2.Dot(t, aX)) > aXlength + Math.Abs(Vector2.Dot(bXlength * bX, aX)) + Math.Abs(Vector2.Dot(bYlength * bY, aX)))
            {
                return false;
            }

            if (Math.Abs(Vector2.Dot(t, aY)) > aYlength + Math.Abs(Vector2.Dot(bXlength * bX, aY)) + Math.Abs(Vector2.Dot(bYlength * bY, aY)))
            {
                return false;
            }

            if (Math.Abs(Vector2.Dot(t, bX)) > bXlength + Math.Abs(Vector2.Dot(aXlength * aX, bX)) + Math.Abs(Vector2.Dot(aYlength * aY, bX)))
            {
                return false;
            }

            if (Math.Abs(Vector2.Dot(t, bY)) > bYlength + Math.Abs(Vector2.Dot(aXlength * aX, bY)) + Math.Abs(Vector2.Dot(aYlength * aY, bY)))
            {
                return false;
            }

            return true;
        }
    }
}
