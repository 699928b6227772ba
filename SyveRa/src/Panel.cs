/*
 * A GUI panel whose edges are stored as fractions of the GUI screen size and turned into a pixel
 * rectangle by RecalcRectangle, which reads that size from the ISystemInfo given at construction.
 * SetCenterSize and SetPosition both recompute the rectangle, but assigning LowerLeft or
 * UpperRight directly does not, so RecalcRectangle must be called afterwards. Draw paints the
 * optional texture over the rectangle, then each child widget in list order, and skips everything
 * while disabled.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SyveRa
{
    class Panel : IWidget
    {
        protected Vector2               m_lowerLeft;
        protected Vector2               m_upperRight;
        protected Rectangle             m_rectangle;
        protected bool                  m_enable = true;
        protected float                 m_margin = 0.0f;
        protected BelbedorTexture2D          m_texture;
        protected List<IWidget>         m_widgets = new List<IWidget>();
        protected string                m_name;
        private ISystemInfo             m_systemInfo;

        public Vector2 LowerLeft
        {
            get { return m_lowerLeft; }
            set { m_lowerLeft = value; }
        }

        public Vector2 UpperRight
        {
            get { return m_upperRight; }
            set { m_upperRight = value; }
        }

        public Rectangle Rectangle
        {
            get { return m_rectangle; }
        }

        public bool Enable
        {
            get { return m_enable; }
            set { m_enable = value; }
        }

        public float Margin
        {
            get { return m_margin; }
            set { m_margin = value; }
        }

        public BelbedorTexture2D Texture
        {
            get { return m_texture; }
            set { m_texture = value; }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public string TypeName
        {
            get { return "Panel"; }
        }
        public List<IWidget> Widgets
        {
            get { return m_widgets; }
            set { m_widgets = value; }
        }

        /// <summary>
        /// Keeps outside code from creating a Panel without system info, which RecalcRectangle
        /// needs.
        /// </summary>
        private Panel()
        {
        }

        public Panel(ISystemInfo systemInfo)
        {
            m_systemInfo = systemInfo;
        }

        public void RecalcRectangle()
        {
            Vector2 screensize = m_systemInfo.GuiScreenSize;
            // Adding 0.5 before the int cast rounds non-negative values to the nearest pixel.
            // Example: lowerLeft (0.25, 0.1), upperRight (0.75, 0.3) on an 800x600 screen gives x
            // 200, y 60, width 400, height 120. The width and height assume upperRight is not
            // below lowerLeft.
            m_rectangle = new Rectangle((int)(m_lowerLeft.X * screensize.X + 0.5f),
                                        (int)(m_lowerLeft.Y * screensize.Y + 0.5f),
                                        (int)((m_upperRight.X - m_lowerLeft.X) * screensize.X + 0.5f),
                                        (int)((m_upperRight.Y - m_lowerLeft.Y) * screensize.Y + 0.5f));
        }

        /// <summary>
        /// Width and height are split evenly around the center. Example: center (0.5, 0.5) with
        /// size (0.2, 0.1) gives lowerLeft (0.4, 0.45) and upperRight (0.6, 0.55).
        /// </summary>
        public void SetCenterSize(float xPosition, float yPosition, float width, float height)
        {
            var halfWidth   = width * 0.5f;
            var halfHeight  = height * 0.5f;

            m_lowerLeft = new Vector2(xPosition - halfWidth, yPosition - halfHeight);
            m_upperRight = new Vector2(xPosition + halfWidth, yPosition + halfHeight);
            RecalcRectangle();
        }

        /// <summary>
        /// The parameters come as left, right, lower, upper, which is not the x, y order of the
        /// Vector2 they fill.
        /// </summary>
        public void SetPosition(float left, float right, float lower, float upper)
        {
            m_lowerLeft     = new Vector2(left, lower);
            m_upperRight    = new Vector2(right, upper);
            RecalcRectangle();
        }

        /// <summary>
        /// A disabled panel hides its children as well, because the widget loop sits inside the
        /// same check.
        /// </summary>
        public void Draw(BelbedorSpriteBatch spriteBatch)
        {
            if (m_enable)
            {
                if (m_texture != null)
                    spriteBatch.Draw(m_texture, m_rectangle, Color.White);

                foreach (IWidget widget in m_widgets)
                {
                    widget.Draw(spriteBatch);
                }
            }
        }
    }
}
