using System;
using Microsoft.Xna.Framework;

namespace SyveRa
{
    /// <summary>
    /// Picture widget: a texture drawn over its rectangle. Positions are fractions of the GUI
    /// screen, scaled by the parent size and offset, as for TextPanel.
    /// </summary>
    public class SIPicture : IWidget
    {
        //position
        protected Vector2 m_lowerLeft;
        protected Vector2 m_upperRight;
        protected bool m_enable = true;

        public Vector2 LowerLeft { get { return m_lowerLeft; } set { m_lowerLeft = value; } }

        public Vector2 UpperRight { get { return m_upperRight; } set { m_upperRight = value; } }

        public bool Enable { get { return m_enable; } set { m_enable = value; } }

        //Rectangle
        protected Rectangle m_rectangle;

        /// <summary>
        /// Pixel rectangle. Setting it draws the picture there until the next RecalcRectangle.
        /// </summary>
        public Rectangle Rectangle { get { return m_rectangle; } set { m_rectangle = value; } }

        //texture
        protected BelbedorTexture2D m_texture = null;
        protected Color m_textureColor = Color.White;

        public BelbedorTexture2D Texture { get { return m_texture; } set { m_texture = value; } }

        public Color TextureColor { get { return m_textureColor; } set { m_textureColor = value; } }

        //other
        protected string m_name;
        protected Vector2 m_parentSize = Vector2.One;
        protected Vector2 m_parentOffset = Vector2.Zero;
        protected ISystemInfo m_systemInfo;

        public string Name { get { return m_name; } set { m_name = value; } }

        public virtual string TypeName { get { return "SIPicture"; } }

        public SIPicture(ISystemInfo systemInfo)
        {
            m_systemInfo = systemInfo;
        }

        public SIPicture(LayoutPicture layoutPicture, IContentLoader contentLoader, ISystemInfo systemInfo)
        {
            m_systemInfo = systemInfo;

            SetCenterSize(layoutPicture.Position.X, layoutPicture.Position.Y, layoutPicture.Size.X, layoutPicture.Size.Y);

            m_name = layoutPicture.Name;

            if (!String.IsNullOrEmpty(layoutPicture.Texture))
            {
                m_texture = contentLoader.LoadBelbedorTexture2D(layoutPicture.Texture, "gui");
            }

            m_enable = layoutPicture.Enable;
        }

        public void SetRelativeToParent(Vector2 parentSize, Vector2 parentOffset)
        {
            m_parentOffset = parentOffset;
            m_parentSize = parentSize;

            RecalcRectangle();
        }

        public void RecalcRectangle()
        {
            Vector2 realSize = m_systemInfo.GuiScreenSize;
            // The fraction is mapped into the parent, then scaled to pixels and rounded.
            int x = (int)((m_lowerLeft.X * m_parentSize.X + m_parentOffset.X) * realSize.X + 0.5f);
            int y = (int)((m_lowerLeft.Y * m_parentSize.Y + m_parentOffset.Y) * realSize.Y + 0.5f);
            int w = (int)((m_upperRight.X - m_lowerLeft.X) * m_parentSize.X * realSize.X + 0.5f);
            int h = (int)((m_upperRight.Y - m_lowerLeft.Y) * m_parentSize.Y * realSize.Y + 0.5f);
            m_rectangle = new Rectangle(x, y, w, h);
        }

        /// <summary>
        /// Position and size are fractions in the same units as LowerLeft and UpperRight.
        /// </summary>
        public void SetCenterSize(float xPosition, float yPosition, float width, float height)
        {
            float halfWidth = 0.5f * width;
            float halfHeight = 0.5f * height;
            m_lowerLeft = new Vector2(xPosition - halfWidth, yPosition - halfHeight);
            m_upperRight = new Vector2(xPosition + halfWidth, yPosition + halfHeight);

            RecalcRectangle();
        }

        public virtual void Draw(BelbedorSpriteBatch spriteBatch)
        {
            if (m_enable && m_texture != null)
            {
                spriteBatch.Draw(m_texture, m_rectangle, m_textureColor);
            }
        }
    }
}
