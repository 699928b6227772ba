using System;
using Microsoft.Xna.Framework;

namespace SyveRa
{
    /// <summary>
    /// Picture that is pressed while a touch lies inside its rectangle, with an optional label
    /// drawn in its font, size and orientation. A selected button is drawn darkened.
    /// </summary>
    public class TouchRectButton : SIPicture
    {
        [Inject]
        public ITextRenderer m_textRenderer { protected get; set; }

        [Inject]
        public ITouchInput m_touchInput { protected get; set; }

        //text
        protected string m_label;
        protected string m_font;
        protected float m_fontSize = 1.0f;
        protected Color m_textColor = Color.White;
        protected TextOrientation m_textOrientation = TextOrientation.Left;

        protected bool m_selected;

        public string Label { get { return m_label; } set { m_label = value; } }

        public string Font { get { return m_font; } set { m_font = value; } }

        public Color TextColor { get { return m_textColor; } set { m_textColor = value; } }

        public TextOrientation TextOrientation { get { return m_textOrientation; } set { m_textOrientation = value; } }

        public bool Selected { get { return m_selected; } set { m_selected = value; } }

        public override string TypeName { get { return "TouchRectButton"; } }

        /// <summary>
        /// The touch input and text renderer come through InjectProperties.
        /// </summary>
        public TouchRectButton(ISystemInfo systemInfo) : base(systemInfo)
        {
        }

        public TouchRectButton(ISystemInfo systemInfo, ITouchInput touchInput) : base(systemInfo)
        {
            m_touchInput = touchInput;
        }

        public TouchRectButton(LayoutButton layoutButton, LayoutProfile layoutProfile, IContentLoader contentLoader,
                               ISystemInfo systemInfo, ITouchInput touchInput)
            : base(layoutButton, contentLoader, systemInfo)
        {
            m_touchInput = touchInput;

            m_label = layoutButton.Label;
            m_font = layoutButton.Font;
            SetFontSize(layoutButton.FontSize);

            // Matched ignoring case, as TextPanel does; another value keeps Left.
            if (layoutButton.TextOrientation != null && layoutButton.TextOrientation.ToUpper() == "CENTER")
            {
                m_textOrientation = TextOrientation.Center;
            }
        }

        public void SetFontSize(string fontSize)
        {
            m_fontSize = BelbedorFont.SizeFromString(fontSize);
        }

        /// <summary>
        /// True while an enabled button has a touch inside its rectangle; callers check the touch
        /// event themselves for a new press.
        /// </summary>
        public bool IsPressed()
        {
            if (!m_enable)
            {
                return false;
            }

            foreach (BelbedorTouchLocation touch in m_touchInput.TouchList)
            {
                Vector2 position = touch.GuiPositionCanvas * m_systemInfo.GuiScreenSize;

                if (position.X >= m_rectangle.X && position.X < m_rectangle.X + m_rectangle.Width &&
                    position.Y >= m_rectangle.Y && position.Y < m_rectangle.Y + m_rectangle.Height)
                {
                    return true;
                }
            }

            return false;
        }

        public override void Draw(BelbedorSpriteBatch spriteBatch)
        {
            if (!m_enable)
            {
                return;
            }

            if (m_texture != null)
            {
                spriteBatch.Draw(m_texture, m_rectangle, m_selected ? new Color(0.6f, 0.6f, 0.6f, 1.0f) : m_textureColor);
            }

            if (!String.IsNullOrEmpty(m_label))
            {
                if (m_font != null)
                {
                    m_textRenderer.SetFont(m_font);
                }
                m_textRenderer.GetActiveFont().Size = m_fontSize;

                // The label is placed in GUI canvas units within the pixel rectangle, vertically
                // centred; Center also centres it horizontally.
                Vector2 lowerLeft = new Vector2(m_rectangle.X, m_rectangle.Y) / m_systemInfo.GuiScreenSize;
                Vector2 size = new Vector2(m_rectangle.Width, m_rectangle.Height) / m_systemInfo.GuiScreenSize;
                Vector2 textSize = m_textRenderer.GetActiveFont().MeasureString(m_label);

                Vector2 position = lowerLeft + (size - textSize) * 0.5f;
                if (m_textOrientation == TextOrientation.Left)
                {
                    position.X = lowerLeft.X;
                }

                m_textRenderer.DrawText(m_label, position, m_textColor);
            }
        }
    }
}
