/*
 * Shows a short text on a background panel for a fixed time measured by the injected game clock.
 * Display records the start time and clears the cached wrapped text. Draw shows the message while
 * the current time is before start plus duration, or while a blocking display is active, wrapping
 * the text once and caching the result. Initialize must run before Draw to load the panel texture
 * and set the font name. EndDisplay moves the start time back so the message expires at once.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;


namespace SyveRa
{
    public class TimedMessage
    {
        //Fields
        private BelbedorTexture2D        m_textPanel;       //Background of text

        private Vector2             m_position;        //Position of textfield in GUI screen canvas coords
        private Vector2             m_size;            //Size in GUI screen canvas coords

        private string              m_text;            //The text to display
        private float               m_displayDuration; //Duration of the display
        private float               m_alpha;           //Transparency of background

        private String              m_font;            //Font to use for text rendering
        private String              m_fontSize;

        private Color               m_color;           //Color of the text

        private float               m_displayStart;    //Timestamp when the display was turned on

        private string              m_wrappedText;     //Already wrapped text

        private bool                m_blocking;

        //Constructors
        public TimedMessage()
        {
            m_position          = new Vector2(0.5f, 0.5f);
            // Position and size are fractions of the GUI canvas, converted to pixels in Draw.
            m_size              = new Vector2(0.3f, 0.07f);
            m_alpha             = 0.8f;
            // Measured in the same units as m_gameTime.GetTotalGameTime().
            m_displayDuration   = 1000.0f;
            m_color             = Color.Black;
            m_fontSize          = "M";

            // A start far in the past hides the message before the first Display: with a duration
            // of 1000, start plus duration is -999000, below any game time of zero or more.
            m_displayStart      = -1000000.0f;

            m_blocking          = false;
        }

        //Dependency-Injections
        [Inject]
        public IGameTime        m_gameTime { private get; set; }

        [Inject]
        public ISceneManager    m_sceneManager { protected get; set; }

        [Inject]
        public ITextRenderer    m_textRenderer { protected get; set; }

        [Inject]
        public IContentLoader   m_contentLoader { protected get; set; }

        [Inject]
        public ISystemInfo      m_systemInfo { protected get;  set; }



        //Accessors
        public Vector2 Position
        {
            get { return m_position; }
            set { m_position = value; }
        }
        public Vector2 Size
        {
            get { return m_size; }
            set { m_size = value; }
        }
        public String Text
        {
            get { return m_text; }
            set { m_text = value; }
        }
        public float DisplayDuration
        {
            get { return m_displayDuration; }
            set { m_displayDuration = value; }
        }
        public float Alpha
        {
            get { return m_alpha; }
            set { m_alpha = value; }
        }
        public String Font
        {
            get { return m_font; }
            set { m_font = value; }
        }
        public String FontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }
        public Color Color
        {
            get { return m_color; }
            set { m_color = value; }
        }

        /// <summary>
        /// Read-only. It is set by DisplayBlocking and cleared only by EndDisplay, so a blocking
        /// message stays visible past its duration until then.
        /// </summary>
        public bool Blocking
        {
            get
            {
                return m_blocking;
            }
        }


        //Methods
        public void Initialize()
        {
            // Both Initialize overloads set the font name to defaultFont, overwriting any Font
            // assigned before they run.
            m_textPanel = m_contentLoader.LoadBelbedorTexture2D("menu/text_panel", "gui");
            m_font = "defaultFont";
        }

        public void Initialize(string texture)
        {
            m_textPanel = m_contentLoader.LoadBelbedorTexture2D(texture, "gui");
            m_font = "defaultFont";
        }

        /// <summary>
        /// Calling Display again restarts the timer and forces the new text to be wrapped on the
        /// next Draw. It does not change m_blocking.
        /// </summary>
        public void Display(String text)
        {
            m_text = text;
            m_displayStart = m_gameTime.GetTotalGameTime();
            m_wrappedText = null;
        }

        public void DisplayBlocking(string text)
        {
            m_blocking = true;
            Display(text);
        }

        public void EndDisplay()
        {
            // Example: at time 5000 with a duration of 1000, the start becomes 4000, and the check
            // in Draw, 5000 < 5000, fails, so the message disappears.
            m_displayStart = m_gameTime.GetTotalGameTime() - m_displayDuration;
            m_blocking = false;
        }

        public void Draw()
        {
            if (m_blocking || m_gameTime.GetTotalGameTime() < (m_displayStart + m_displayDuration))
            {
                //Background
                Vector2 s = m_size * m_systemInfo.GuiScreenSize;
                Vector2 p = m_systemInfo.GuiCanvasToScreen(m_position);
                Vector2 ul = s * 0.5f;

                Rectangle rect = new Rectangle((int)(p.X - ul.X + 0.5f), (int)(p.Y - ul.Y + 0.5f), (int)(s.X + 0.5f), (int)(s.Y + 0.5f));

                // Multiplying Color.White by m_alpha scales all four channels, with 0.8 by
                // default.
                m_sceneManager.GetSpriteBatch().Draw(m_textPanel, rect, Color.White * m_alpha);

                m_textRenderer.SetFont(m_font);
                // The active font's size is saved here and restored after drawing, so other text
                // drawn through the same renderer keeps its size.
                var oldSize = m_textRenderer.GetActiveFont().Size;
                m_textRenderer.GetActiveFont().Size = BelbedorFont.SizeFromString(m_fontSize);

                // The wrapped text is reused on every Draw. Assigning Text, Size or FontSize
                // directly does not clear this cache; only Display does.
                if (null == m_wrappedText)
                {
                    m_wrappedText = m_textRenderer.WrapText(m_text, m_size.X);
                }
                // Only the Y position is passed, so m_position.X does not affect where the text
                // goes.
                m_textRenderer.DrawTextCentered(m_wrappedText, m_position.Y, m_color);
                m_textRenderer.GetActiveFont().Size = oldSize;
            }
        }
    }
}
