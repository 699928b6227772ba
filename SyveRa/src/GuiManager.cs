/*
 * Draws a rectangular highlight frame from a plain white texture and shows timed on-screen
 * messages, including a blocking one. Initialize must run before DrawHighlight, because it loads
 * the texture and sets the default border of 5 and the SeaGreen color. The message methods choose
 * which TimedMessage Draw forwards to. Draw opens a gui batch around it only when the scene
 * manager has no batch open.
 */
using Ninject;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SyveRa
{
    public class GuiManager
    {
        [Inject]
        public IContentLoader m_contentLoader { protected get; set; }

        [Inject]
        public ISystemInfo m_systemInfo { protected get; set; }

        [Inject]
        public ISceneManager m_sceneManager { private get; set; }

        [Inject]
        public TimedMessage m_timedMessage { protected get; set; }

        /// <summary>
        /// This is the message that Draw forwards to. Each Display call replaces it and nothing
        /// resets it to null, so once it is set, Draw keeps forwarding to it.
        /// </summary>
        private TimedMessage m_displayMessage;

        private int m_highlightBorder;
        public int HighlightBorder { get { return m_highlightBorder; } set { m_highlightBorder = value; } }

        private Color m_highlightColor;
        public Color HighlightColor { get { return m_highlightColor; } set { m_highlightColor = value; } }

        private bool m_useGamepad;
        public bool UseGamepad { get { return m_useGamepad; } set { m_useGamepad = value; } }

        private bool m_blocking;
        public bool Blocking { get { return m_blocking; } set { m_blocking = value; } }

        private BelbedorTexture2D m_whiteTexture;

        public void Initialize()
        {
            m_whiteTexture = m_contentLoader.LoadBelbedorTexture2D("white", "menu");
            m_highlightBorder = 5;
            m_highlightColor = Color.SeaGreen;
            m_useGamepad = false;
        }

        /// <summary>
        /// Draws four bars, each 2 * border thick, centred on the edges of rect, so the frame
        /// reaches border pixels inside and outside. With rect (10, 20, 100, 50) and border 5: top
        /// (5, 15, 110, 10), bottom (5, 65, 110, 10), left (5, 15, 10, 60), right (105, 15, 10,
        /// 60). The corner squares are drawn twice.
        /// </summary>
        public void DrawHighlight(BelbedorSpriteBatch batch, Rectangle rect)
        {
            batch.Draw(m_whiteTexture,
                       new Rectangle(
                           rect.X - m_highlightBorder,
                           rect.Y - m_highlightBorder,
                           rect.Width + 2 * m_highlightBorder,
                           2 * m_highlightBorder),
                       m_highlightColor);

            batch.Draw(m_whiteTexture,
                       new Rectangle(
                           rect.X - m_highlightBorder,
                           rect.Y + rect.Height - m_highlightBorder,
                           rect.Width + 2 * m_highlightBorder,
                           2 * m_highlightBorder),
                       m_highlightColor);

            batch.Draw(m_whiteTexture,
                       new Rectangle(
                           rect.X - m_highlightBorder,
                           rect.Y - m_highlightBorder,
                           2 * m_highlightBorder,
                           rect.Height + 2 * m_highlightBorder),
                       m_highlightColor);

            batch.Draw(m_whiteTexture,
                       new Rectangle(
                           rect.X + rect.Width - m_highlightBorder,
                           rect.Y - m_highlightBorder,
                           2 * m_highlightBorder,
                           rect.Height + 2 * m_highlightBorder),
                       m_highlightColor);
        }

        /// <summary>
        /// Shows the caller's message as it is, without the default layout that InitializeMessage
        /// applies to the shared message.
        /// </summary>
        public void DisplayMessage(TimedMessage timedMessage, string text)
        {
            m_displayMessage = timedMessage;
            m_displayMessage.Display(text);
        }

        public void DisplayMessage(string text)
        {
            // The shared message is re-initialized on every call, so any layout set on it earlier
            // is replaced by the defaults.
            InitializeMessage();
            m_displayMessage = m_timedMessage;
            m_timedMessage.Display(text);
        }

        private void InitializeMessage()
        { 
            m_timedMessage.Initialize();
            m_timedMessage.Position = new Vector2(0.5f, 0.5f);
            m_timedMessage.Size = new Vector2(0.4f, 0.3f);
            m_timedMessage.DisplayDuration = 4000.0f;
            m_timedMessage.Font = "defaultFont";
            m_timedMessage.FontSize = "L";
            m_timedMessage.Alpha = 0.9f;
        }

        public void DisplayBlockingMessage(string text)
        {
            m_displayMessage = m_timedMessage;
            m_blocking = true;
            InitializeMessage();
            m_timedMessage.DisplayBlocking(text);
        }

        /// <summary>
        /// Always ends the shared injected message, even if the current message came from the
        /// two-argument DisplayMessage.
        /// </summary>
        public void EndDisplayMessage()
        {
            m_blocking = false;
            m_timedMessage.EndDisplay();
        }

        /// <summary>
        /// Call Draw after your scene draw.
        /// If no batch is open, a "gui" batch is opened for the message and closed afterwards.
        /// </summary>
        public void Draw()
        { 
            if (m_displayMessage != null)
            {
                // Checking whether a batch is already open keeps this from starting a second batch
                // inside the scene's batch or closing a batch it did not open.
                bool alreadyOpen = m_sceneManager.BatchOpen;

                if( ! alreadyOpen)
                    m_sceneManager.StartBatch("gui");


                m_displayMessage.Draw();

                if (!alreadyOpen)
                    m_sceneManager.EndBatch();
            }
        }

    }
}
