/*
 * A modal-style dialog made of a text panel and a row of touch buttons, laid out in coordinates
 * given as fractions of the GUI screen size. Initialize must run after m_systemInfo and
 * m_touchInput are set through their [Inject] properties, and before any positioning or Text
 * access, since it creates the panel and buttons that those members use. SetPosition or
 * SetCenterSize stores the normalized bounds, converts them to a pixel rectangle and places the
 * child widgets. Each frame, Update reports which button index was tapped, or -1, and Draw renders
 * the background, the text and then the buttons.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Content;
using System.Xml.Linq;

namespace SyveRa
{
    public class MessageDialog : IWidget, IInteractionWidget
    {
        protected TextPanel m_textPanel;
        protected TouchRectButton[] m_buttons;
        protected int m_numOfButtons;
        protected Vector2 m_buttonSize;
        protected Vector2 m_lowerLeft;
        protected Vector2 m_upperRight;
        protected Rectangle m_rectangle;
        protected float m_margin;
        protected BelbedorTexture2D m_texture;
        protected bool m_show;
        protected string m_name;
        /// <summary>
        /// Starts at 1 so a touch already held when the dialog appears is not taken as a tap.
        /// </summary>
        private int m_prevTouchCount = 1;

        [Inject]
        public ISystemInfo m_systemInfo { protected get; set; }

        [Inject]
        public ITouchInput m_touchInput { protected get; set; }

        protected bool m_enable = true;

        protected string m_text = "";

        #region Accessors

        public bool Enable
        {
            set { m_enable = value; }
            get { return m_enable; }
        }

        public int NumOfButtons
        {
            get { return m_numOfButtons; }
        }

        public Vector2 ButtonSize
        {
            get { return m_buttonSize; }
            set { m_buttonSize = value; }
        }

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

        public float Margin
        {
            get { return m_margin; }
            set { m_margin = value; }
        }

        public Color TextColor
        {
            set { m_textPanel.TextColor = value; }
            get { return m_textPanel.TextColor; }
        }

        public String Text
        {
            set { m_textPanel.Text = value; }
            get { return m_textPanel.Text; }
        }

        public BelbedorTexture2D Texture
        {
            set { m_texture = value; }
            get { return m_texture; }
        }

        public bool Show
        {
            set { m_show = value; }
            get { return m_show; }
        }

        public string Name
        {
            set { m_name = value; }
            get { return m_name; }
        }

        public string TypeName
        {
            get { return "MessageDialog"; }
        }

        #endregion

        //-----------------------------------------------------

        public MessageDialog()
        {
            m_show = false;
        }

        //-----------------------------------------------------

        public void Initialize(int numOfButtons)
        {
            m_textPanel = new TextPanel(m_systemInfo);

            m_numOfButtons = numOfButtons;
            
            // Default button size as a fraction of the screen: 20% wide and 7% high.
            m_buttonSize = new Vector2(0.2f, 0.07f);
            m_buttons = new TouchRectButton[m_numOfButtons];
            for (int buttonId = 0; buttonId < m_numOfButtons; ++buttonId)
            {
                m_buttons[buttonId] = new TouchRectButton(m_systemInfo, m_touchInput);
            }
        }

        //-----------------------------------------------------

        public void SetButtonTexture(BelbedorTexture2D texture, int buttonId)
        {
            // Out-of-range ids are ignored rather than throwing.
            if (buttonId >= m_numOfButtons)
            {
                return;
            }
            m_buttons[buttonId].Texture = texture;
        }

        //-----------------------------------------------------

        public void RecalcRectangle()
        {
            Microsoft.Xna.Framework.Vector2 size = m_systemInfo.GuiScreenSize;
            // Converts normalized bounds to pixels, rounding by adding 0.5 before truncation. For
            // a 480-wide screen with X bounds 0.1 to 0.9, the left edge is 48.5 → 48 and the width
            // is 384.5 → 384.
            m_rectangle = new Rectangle((int)(m_lowerLeft.X * size.X + 0.5f),
                (int)(m_lowerLeft.Y * size.Y + 0.5f),
                (int)((m_upperRight.X - m_lowerLeft.X) * size.X + 0.5f),
                (int)((m_upperRight.Y - m_lowerLeft.Y) * size.Y + 0.5f));
        }

        //-----------------------------------------------------

        public void SetCenterSize(float xPosition, float yPosition, float width, float height)
        {
            float widthHalf = width * 0.5f;
            float heightHalf = height * 0.5f;

            m_lowerLeft = new Microsoft.Xna.Framework.Vector2(xPosition - widthHalf, yPosition - heightHalf);
            m_upperRight = new Microsoft.Xna.Framework.Vector2(xPosition + widthHalf, yPosition + heightHalf);
            RecalcRectangle();

            PositionWidgets();
        }

        //-----------------------------------------------------

        public void SetPosition(float left, float right, float lower, float upper)
        {
            m_lowerLeft = new Vector2(left, lower);
            m_upperRight = new Vector2(right, upper);
            RecalcRectangle();

            PositionWidgets();
        }

        //-----------------------------------------------------

        public void PositionWidgets()
        {
            // Space reserved for the button row along the upperRight.Y edge, with one margin on
            // each side of the buttons. The text panel gets the remaining area inset by the
            // margin.
            float buttonsHeight = 2.0f * m_margin + m_buttonSize.Y;
            m_textPanel.SetPosition(m_lowerLeft.X + m_margin, m_upperRight.X - Margin,
                m_lowerLeft.Y + m_margin, m_upperRight.Y - buttonsHeight);

            // Buttons are spaced evenly across the full dialog width, each centered in its own
            // slot. Take a width of 0.8 with two buttons: deltaX is 0.4, so the centers land at
            // left + 0.2 and left + 0.6. With a margin of 0.02 and a button height of 0.07,
            // centerY is upper − 0.055.
            float deltaX = (m_upperRight.X - m_lowerLeft.X) / m_numOfButtons;
            float centerX = m_lowerLeft.X + deltaX * 0.5f;
            float centerY = m_upperRight.Y - buttonsHeight * 0.5f;
            for (int buttonId = 0; buttonId < m_numOfButtons; ++buttonId)
            {
                m_buttons[buttonId].SetCenterSize(centerX, centerY, m_buttonSize.X, m_buttonSize.Y);
                centerX += deltaX;
            }
        }

        //-----------------------------------------------------

        public int Update()
        {
            int buttonPressed = -1;
            if (!m_enable)
            {
                return buttonPressed;
            }

            // Acts only on the transition from no touch to exactly one touch, so holding a finger
            // down or touching with several fingers does not re-trigger a press.
            if (m_touchInput.TouchCount == 1 && m_prevTouchCount == 0)
            {
                // Look for any buttons being pressed
                for (int buttonId = 0; buttonId < m_numOfButtons; ++buttonId)
                {
                    TouchRectButton button = m_buttons[buttonId];
                    // Check whether button has been pressed
                    if (button.IsPressed())
                    {
                        m_prevTouchCount = 1;
                        // The loop does not break, so if several buttons report pressed, the
                        // highest index is returned.
                        buttonPressed = buttonId;
                    }
                }
            }
            // Recorded every enabled frame so the next call can detect a fresh touch-down.
            m_prevTouchCount = m_touchInput.TouchCount;

            return buttonPressed;
        }

        //-----------------------------------------------------
      
        public void Draw(BelbedorSpriteBatch spriteBatch)
        {
            // Drawn in this order so the buttons and text appear over the background texture.
            if (m_enable)
            {
                if (m_texture != null)
                {
                    spriteBatch.Draw(m_texture, m_rectangle, Color.White);
                }

                m_textPanel.Draw(spriteBatch);

                for (int buttonId = 0; buttonId < m_numOfButtons; ++buttonId)
                {
                    m_buttons[buttonId].Draw(spriteBatch);
                }
            }
        }      
    }
}
