/*
 * A touch rectangle button that, when enabled, also draws its ItemCount string in the small font
 * near its right edge. A null or empty count draws only the base button.
 */
using SyveRa;
using Microsoft.Xna.Framework;

namespace LorraDor
{
    public class ItemButton : TouchRectButton
    {
        private string m_itemCount;

        public string ItemCount
        {
            get { return m_itemCount; }
            set { m_itemCount = value; }
        }

        public ItemButton(ISystemInfo systemInfo) : base(systemInfo)
        {
            m_itemCount = null;
        }

        public override void Draw(BelbedorSpriteBatch spriteBatch)
        {
            if (m_enable)
            {
                base.Draw(spriteBatch);

                if (!string.IsNullOrEmpty(m_itemCount))
                {
                    if (m_font != null)
                    {
                        // Without its own font the renderer keeps whatever font is already active.
                        m_textRenderer.SetFont(m_font);
                    }

                    m_textRenderer.GetActiveFont().Size = BelbedorFont.SizeFromString("S");

                    Vector2 textPos = new Vector2(m_upperRight.X, m_lowerLeft.Y);
                    float acc = (m_upperRight.X - m_lowerLeft.X);
                    Vector2 size = m_textRenderer.GetActiveFont().MeasureString(m_itemCount);
                    // Right-aligns the text with a margin of a tenth of the width: X from 100 to
                    // 300 with text width 30 gives 300 - 30 - 20 = 250.
                    textPos -= new Vector2(size.X + (acc / 10), 0);

                    m_textRenderer.DrawText(m_itemCount, textPos, m_textColor);
                }
            }
        }
    }
}
