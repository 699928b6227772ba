/*
 * Widget that draws an optional texture and a text string inside a box given in screen fractions
 * by its lower-left and upper-right corners. The box is mapped into a parent by a size and an
 * offset. RecalcRectangle then converts it to pixels through the GUI screen size; SetCenterSize,
 * SetPosition and SetRelativeToParent call it, but the LowerLeft and UpperRight setters do not.
 * The text is wrapped or truncated to the box width once and cached. Setting Text or Truncate, or
 * changing the parent mapping, clears the cache so Draw rebuilds it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Linq;
using Ninject;

namespace SyveRa
{
    public class TextPanel : IWidget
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

        public Rectangle Rectangle { get { return m_rectangle; } }

        //text
        protected string m_font;
        protected float m_fontSize;
        TextOrientation m_textOrientation;
        protected float m_margin;
        protected Color m_textColor = Color.Black;
        protected string m_text = "";
        /// <summary>
        /// Null means Draw must rebuild it; changing the font or the position does not clear it.
        /// </summary>
        string m_wrappedText = null;        

        [Inject]
        public ITextRenderer m_textRenderer { protected get; set; }

        public string Font { get { return m_font; } set { m_font = value; } }

        public TextOrientation TextOrientation { get { return m_textOrientation; } set { m_textOrientation = value; } }

        /// <summary>
        /// Matching ignores case; any other value leaves the orientation as it was.
        /// </summary>
        public void SetTextOrientation(string orientation) 
        {
            switch (orientation.ToUpper()) 
            {
                case "LEFT":
                    m_textOrientation = TextOrientation.Left;
                    break;
                case "CENTER":
                    m_textOrientation = TextOrientation.Center;
                    break;
            }
        }

        public float Margin { get { return m_margin; } set { m_margin = value; } }

        public Color TextColor { get { return m_textColor; } set { m_textColor = value; } }

        public string Text { get { return m_text; } set { m_text = value; m_wrappedText = null; } }

        //texture
        protected BelbedorTexture2D m_texture = null;
        protected Color m_textureColor = Color.White;

        public BelbedorTexture2D Texture { get { return m_texture; } set { m_texture = value; } }

        public Color TextureColor { get { return m_textureColor; } set { m_textureColor = value; } }


        //other
        protected string m_name;
        /// <summary>
        /// A size of one and an offset of zero make the panel's fractions relative to the whole
        /// screen.
        /// </summary>
        private Vector2 m_parentSize = Vector2.One;
        private Vector2 m_parentOffset = Vector2.Zero;
        private ISystemInfo m_systemInfo;
        private bool m_truncate = false;
        private bool m_relativeToParent = false;

        public string Name { get { return m_name; } set { m_name = value; } }

        public string TypeName { get { return "TextPanel"; } }

        public bool Truncate { get { return m_truncate; } set { m_wrappedText = null; m_truncate = value; } }

        /// <summary>
        /// No rectangle is computed here; it stays empty until a position setter or
        /// SetRelativeToParent runs.
        /// </summary>
        public TextPanel(ISystemInfo systemInfo)
        {
            m_systemInfo = systemInfo;
        }

        /// <summary>
        /// The layout gives the position as a center and a size. A texture that fails to load is
        /// skipped, leaving the panel without one, and an unknown orientation keeps the default.
        /// </summary>
        public TextPanel(LayoutTextPanel layoutText, LayoutProfile layoutProfile, IContentLoader contentLoader, ISystemInfo systemInfo)
        {
            m_systemInfo = systemInfo;

            //position
            SetCenterSize(layoutText.Position.X, layoutText.Position.Y, layoutText.Size.X, layoutText.Size.Y);

            //name
            this.Name = layoutText.Name;

            //margin
            this.Margin = layoutText.Margin;

            //font
            m_font = layoutText.Font;
            m_fontSize = BelbedorFont.SizeFromString(layoutText.FontSize);

            m_truncate = layoutText.Truncate;

            //texture
            if (layoutText.Texture != null && layoutText.Texture != "") 
            {
                try 
                {
                    BelbedorTexture2D texture = contentLoader.LoadBelbedorTexture2D(layoutText.Texture, "gui");
                    this.Texture = texture;
                }
                catch (Exception) { }
            }

            this.Margin = layoutText.Margin; 

            this.Text = layoutText.Text;

            this.m_enable = layoutText.Enable;

            SetTextOrientation(layoutText.TextOrientation);            
        }

        public void SetRelativeToParent(Vector2 parentSize, Vector2 parentOffset)
        {
            m_relativeToParent = true ;
            m_parentOffset = parentOffset;
            m_parentSize = parentSize;
            m_wrappedText = null;

            RecalcRectangle();
        }

        /// <summary>
        /// Each pixel value is the mapped fraction times the screen size, plus 0.5, then truncated,
        /// which rounds non-negative values to the nearest integer. With corners (0.25, 0.1) and
        /// (0.75, 0.3), no parent mapping and an 800x480 screen, the rectangle is at x 200, y 48,
        /// 400 wide and 96 high.
        /// </summary>
        public void RecalcRectangle()
        {
            Vector2 realSize = m_systemInfo.GuiScreenSize;
            int x, y, w, h;
            x = (int)((m_lowerLeft.X * m_parentSize.X + m_parentOffset.X) * realSize.X + 0.5f);
            y = (int)((m_lowerLeft.Y * m_parentSize.Y + m_parentOffset.Y) * realSize.Y + 0.5f);
            w = (int)((m_upperRight.X - m_lowerLeft.X) * m_parentSize.X * realSize.X + 0.5f);
            h = (int)((m_upperRight.Y - m_lowerLeft.Y) * m_parentSize.Y * realSize.Y + 0.5f);
            m_rectangle = new Rectangle(x, y, w, h);
        }

        /// <summary>
        /// Center (0.5, 0.5) and size (0.4, 0.2) give corners (0.3, 0.4) and (0.7, 0.6).
        /// </summary>
        public void SetCenterSize(float xPosition, float yPosition, float width, float height)
        {
            float halfWidth = 0.5f * width;
            float halfHeight = 0.5f * height;
            m_lowerLeft = new Vector2(xPosition - halfWidth, yPosition - halfHeight);
            m_upperRight = new Vector2(xPosition + halfWidth, yPosition + halfHeight);

            RecalcRectangle();
        }

        /// <summary>
        /// Takes the horizontal bounds first, then the vertical ones: left, right, lower, upper.
        /// </summary>
        public void SetPosition(float left, float right, float lower, float upper)
        {
            m_lowerLeft = new Vector2(left, lower);
            m_upperRight = new Vector2(right, upper);

            RecalcRectangle();
        }

        /// <summary>
        /// The texture is stretched over the pixel rectangle, while the text uses fraction
        /// coordinates mapped into the parent. The font and its size are set on the shared renderer
        /// on each draw, before any measuring.
        /// </summary>
        public void Draw(BelbedorSpriteBatch spriteBatch)
        {
            if (m_enable)
            {
                if (m_texture != null)
                {
                    spriteBatch.Draw(m_texture, m_rectangle, m_textureColor);
                }

                if (!String.IsNullOrEmpty(m_text))
                {                                                    
                    m_textRenderer.SetFont(m_font);
                    m_textRenderer.GetActiveFont().Size = m_fontSize;

                    Vector2 mappedLowerLeft = m_lowerLeft * m_parentSize + m_parentOffset;
                    Vector2 mappedUpperRight = m_upperRight * m_parentSize + m_parentOffset;

                    // Wrapping runs only while the cache is empty, so repeated draws reuse the
                    // same string.
                    if (m_wrappedText == null)
                    {
                        if (m_truncate)
                        {
                            // The width passed on is the panel span mapped into the parent, in
                            // fraction units, not the pixel width of m_rectangle.
                            m_wrappedText = m_textRenderer.TruncateString(m_text,
                                                                          mappedUpperRight.X - mappedLowerLeft.X);
                        }
                        else
                        {
                            m_wrappedText = m_textRenderer.WrapText(m_text,
                                                                    mappedUpperRight.X - mappedLowerLeft.X);
                        }
                    }

					Vector2 position = mappedLowerLeft;
					// Centered text starts at the box midpoint minus half its measured size: a box
					// from (0.3, 0.4) to (0.7, 0.6) with a measured size of (0.2, 0.05) draws from
					// (0.4, 0.475). Left-aligned text starts at the mapped lower-left corner.
					if (m_textOrientation == TextOrientation.Center) 
					{
						Vector2 offset = m_textRenderer.GetActiveFont().MeasureString (m_wrappedText) / 2;
						position = mappedLowerLeft + (mappedUpperRight - mappedLowerLeft) * 0.5f;
						position -= offset;
					}

					m_textRenderer.DrawText (m_wrappedText, position, m_textColor);
                }
            }
        }
    }
}
