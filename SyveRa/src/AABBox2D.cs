/*
 * Keeps a 2D axis-aligned rectangle as a min and a max corner, and derives size, position and the
 * four corners from them on every read. Constructors and setters store the corners as given and
 * never reorder them. Scale and Translate move the two stored corners directly. Transform and the
 * SetFromOBB overloads instead rebuild the box as the tightest axis-aligned bounds around four
 * arbitrary points.
 */
using Microsoft.Xna.Framework;
namespace SyveRa
{
	public class AABBox2D
    {
        /// <summary>
        /// Both corners default to zero, so the parameterless constructor yields a zero-size box at
        /// the origin.
        /// </summary>
        private Vector2 m_minVector; 
        private Vector2 m_maxVector;

        public Vector2 MinVector { get { return m_minVector; } set { m_minVector = value; } }
        public Vector2 MaxVector { get { return m_maxVector; } set { m_maxVector = value; } }
        public float Width { get { return m_maxVector.X - m_minVector.X; } }
        public float Height { get { return m_maxVector.Y - m_minVector.Y; } }
        public float X { get { return m_minVector.X; } }
        public float Y { get { return m_maxVector.Y; } }
        public Vector2 Position { get { return m_minVector; } }
        public Vector2 Size { get { return m_maxVector - m_minVector; } }

        /// <summary>
        /// C0 to C3 walk the rectangle's outline in order: min, (max.X, min.Y), max, (min.X,
        /// max.Y). GetVertices emits them in this sequence.
        /// </summary>
        public Vector2 C0 { get { return m_minVector; } }
        public Vector2 C1 { get { return new Vector2(m_maxVector.X, m_minVector.Y); } }
        public Vector2 C2 { get { return m_maxVector; } }
        public Vector2 C3 { get { return new Vector2(m_minVector.X, m_maxVector.Y); } }


        public AABBox2D()
        {

        } 

		public AABBox2D (Vector2 upperLeft, Vector2 lowerRight)
		{
            m_minVector = upperLeft;
            m_maxVector = lowerRight;
		}

        /// <summary>
        /// The size is added to the given corner, so (1, 2, 3, 4) spans (1, 2) to (4, 6).
        /// </summary>
        public AABBox2D(float x, float y, float width, float height)
        {
            m_minVector = new Vector2(x, y);
            m_maxVector = m_minVector + new Vector2(width, height);
        }

        public void Set(AABBox2D box)
        {
            m_minVector = box.m_minVector;
            m_maxVector = box.m_maxVector;
        }

        public void SetMinHeight(float x, float y, float width, float height)
        {
            m_minVector = new Vector2(x, y);
            m_maxVector = m_minVector + new Vector2(width, height);
        }

        public void SetMinMax(Vector2 upperLeft, Vector2 lowerRight)
        {
            m_minVector = upperLeft;
            m_maxVector = lowerRight;
        }

        public void SetPositionSize(Vector2 position, Vector2 size)
        {
            m_minVector = position;
            m_maxVector = position + size;
        }

        /// <summary>
        /// The array must already hold at least four elements; it is filled in place and not
        /// resized.
        /// </summary>
        public void GetVertices(ref Vector2[] vertices)
        {
            vertices[0] = C0;
            vertices[1] = C1;
            vertices[2] = C2;
            vertices[3] = C3;
        }

        /// <summary>
        /// Both corners are multiplied component-wise, so the box scales about the origin rather
        /// than about its own centre: (1, 1)-(3, 2) scaled by (2, 2) becomes (2, 2)-(6, 4).
        /// </summary>
        public void Scale(Vector2 scale)
        {
            m_maxVector *= scale;
            m_minVector *= scale;
        }

        public void Translate(Vector2 translation)
        {
            m_minVector += translation;
            m_maxVector += translation;
        }

        /// <summary>
        /// All four corners are transformed, not just min and max, because a rotation can move any
        /// corner to an extreme. Rotating (0, 0)-(2, 2) by 45 degrees counter-clockwise about the
        /// origin gives bounds of about (-1.41, 0) to (1.41, 2.83).
        /// </summary>
        public void Transform(Matrix transform)
        {
            Vector2 c0 = C0;
            Vector2 c1 = C1;
            Vector2 c2 = C2;
            Vector2 c3 = C3;

            c0 = Vector2.Transform(c0, transform);
            c1 = Vector2.Transform(c1, transform);
            c2 = Vector2.Transform(c2, transform);
            c3 = Vector2.Transform(c3, transform);

            SetFromOBB(c0, c1, c2, c3);
        }

        public void SetFromOBB(OBBox2D obb)
        {
            SetFromOBB(obb.C0, obb.C1, obb.C2, obb.C3);
        }

        /// <summary>
        /// Seeds both corners from point 0, then widens them with points 1 to 3. The array needs at
        /// least four entries, and any entries past the fourth are ignored.
        /// </summary>
        public void SetFromOBB(Vector2[] obb)
        {
            m_minVector.X = m_maxVector.X = obb[0].X;
            m_minVector.Y = m_maxVector.Y = obb[0].Y;

            for (int i = 1; i < 4; ++i)
            {
                if (obb[i].X < m_minVector.X)
                    m_minVector.X = obb[i].X;
                if (obb[i].X > m_maxVector.X)
                    m_maxVector.X = obb[i].X;
                if (obb[i].Y < m_minVector.Y)
                    m_minVector.Y = obb[i].Y;
                if (obb[i].Y > m_maxVector.Y)
                    m_maxVector.Y = obb[i].Y;
            }
        }

        /// <summary>
        /// Performs the same bound search as the array overload, written out for four separate
        /// points so that no array is needed.
        /// </summary>
        public void SetFromOBB(Vector2 c0, Vector2 c1, Vector2 c2, Vector2 c3)
        {
            m_minVector.X = m_maxVector.X = c0.X;
            m_minVector.Y = m_maxVector.Y = c0.Y;

            if (c0.X < m_minVector.X)
                m_minVector.X = c0.X;
            if (c0.X > m_maxVector.X)
                m_maxVector.X = c0.X;
            if (c0.Y < m_minVector.Y)
                m_minVector.Y = c0.Y;
            if (c0.Y > m_maxVector.Y)
                m_maxVector.Y = c0.Y;

            if (c1.X < m_minVector.X)
                m_minVector.X = c1.X;
            if (c1.X > m_maxVector.X)
                m_maxVector.X = c1.X;
            if (c1.Y < m_minVector.Y)
                m_minVector.Y = c1.Y;
            if (c1.Y > m_maxVector.Y)
                m_maxVector.Y = c1.Y;

            if (c2.X < m_minVector.X)
                m_minVector.X = c2.X;
            if (c2.X > m_maxVector.X)
                m_maxVector.X = c2.X;
            if (c2.Y < m_minVector.Y)
                m_minVector.Y = c2.Y;
            if (c2.Y > m_maxVector.Y)
                m_maxVector.Y = c2.Y;

            if (c3.X < m_minVector.X)
                m_minVector.X = c3.X;
            if (c3.X > m_maxVector.X)
                m_maxVector.X = c3.X;
            if (c3.Y < m_minVector.Y)
                m_minVector.Y = c3.Y;
            if (c3.Y > m_maxVector.Y)
                m_maxVector.Y = c3.Y;
        }
    }
}
