/*
 * Oriented 2D box stored as four corners plus the axis-aligned box they started from. Transform
 * applies a matrix to the current corners, so successive calls compound. ResetTransform restores
 * the corners of the stored box, so calling it before each Transform applies that matrix to the
 * original shape only. Set rebuilds the stored box from new corners through SetFromOBB, and
 * SetFromAABBox copies a box and its corners.
 */
using Microsoft.Xna.Framework;

namespace SyveRa
{
    public class OBBox2D
    {
        private Vector2 m_c0;
        private Vector2 m_c1;
        private Vector2 m_c2;
        private Vector2 m_c3;
        private AABBox2D m_origAABBox;

        public Vector2 C0
        {
            get { return m_c0; }
            set { m_c0 = value; }
        }

        public Vector2 C1
        {
            get { return m_c1; }
            set { m_c1 = value; }
        }

        public Vector2 C2
        {
            get { return m_c2; }
            set { m_c2 = value; }
        }

        public Vector2 C3
        {
            get { return m_c3; }
            set { m_c3 = value; }
        }

        public AABBox2D OriginalAABBox
        {
            get { return m_origAABBox; }
            set { m_origAABBox = value; }
        }

        /// <summary>
        /// The corners keep their default Vector2 value of zero here.
        /// </summary>
        public OBBox2D()
        { 
            m_origAABBox = new AABBox2D();
        }

        public OBBox2D(AABBox2D aabbox)
        {
            m_c0 = Vector2.Zero;
            m_c1 = Vector2.Zero;
            m_c2 = Vector2.Zero;
            m_c3 = Vector2.Zero;
            m_origAABBox = new AABBox2D();
            m_origAABBox.Set(aabbox);
            ResetTransform();
        }

        /// <summary>
        /// The corners are assigned before SetFromOBB is given this object, so it sees the new
        /// values.
        /// </summary>
        public OBBox2D(Vector2 c0, Vector2 c1, Vector2 c2, Vector2 c3)
        {
            m_origAABBox = new AABBox2D();
            m_c0 = c0;
            m_c1 = c1;
            m_c2 = c2;
            m_c3 = c3;
            m_origAABBox.SetFromOBB(this);
        }

        public void Set(Vector2 c0, Vector2 c1, Vector2 c2, Vector2 c3)
        {
            m_c0 = c0;
            m_c1 = c1;
            m_c2 = c2;
            m_c3 = c3;
            m_origAABBox.SetFromOBB(this);
        }

        public void SetFromAABBox(AABBox2D aabbox)
        {
            m_origAABBox.Set(aabbox);
            m_c0 = aabbox.C0;
            m_c1 = aabbox.C1;
            m_c2 = aabbox.C2;
            m_c3 = aabbox.C3;
        }

        public void ResetTransform()
        {
            m_c0 = m_origAABBox.C0;
            m_c1 = m_origAABBox.C1;
            m_c2 = m_origAABBox.C2;
            m_c3 = m_origAABBox.C3;
        }

        public void Transform(Matrix transform)
        {
            // For example, translating by (1, 0) twice without ResetTransform moves each corner by
            // (2, 0).
            m_c0 = Vector2.Transform(m_c0, transform);
            m_c1 = Vector2.Transform(m_c1, transform);
            m_c2 = Vector2.Transform(m_c2, transform);
            m_c3 = Vector2.Transform(m_c3, transform);
        }

    }
}
