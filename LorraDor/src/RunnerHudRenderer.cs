/*
 * Draws the runner HUD: the distance with an " m" suffix at the top left and the coin count at x
 * 0.55, both in scoringFont and one fixed RGB colour. A single preallocated StringBuilder is
 * cleared and reused for both strings. The font is set back to defaultFont afterwards, so later
 * text drawing is unaffected.
 */
using Microsoft.Xna.Framework;
using SyveRa;
using System.Text;

namespace LorraDor
{
    public class RunnerHudRenderer
    {
        [Inject]
        public ITextRenderer m_textRenderer { private get; set; }
        
        [Inject]
        public IContentLoader m_contentLoader { private get; set; }
        
        [Inject]
        public ISystemInfo m_systemInfo { private get; set; }
        
        [Inject]
        public IGameTime m_gameTime { private get; set; }
        
        [Inject]
        public RunnerState m_runnerState { private get; set; }

        [Inject]
        public DataProxy m_dataProxy { private get; set; }

        private StringBuilder m_stringBuilder;
        
        public RunnerHudRenderer()
        {
            m_stringBuilder = new StringBuilder(128);
            
        }

        public void Draw()
        {
            m_stringBuilder.Clear();
            m_stringBuilder.ToScore(m_runnerState.Distance);
            m_stringBuilder.Append(" m");
  
            Color color = new Color(226, 203, 75);
            
            Vector2 textPosition = new Vector2(0.05f, 0.005f);
            
            m_textRenderer.SetFont("scoringFont");
            m_textRenderer.DrawText(m_stringBuilder.ToString(), textPosition, color);

            m_stringBuilder.Clear();
            m_stringBuilder.Append("Coins: ");
            m_stringBuilder.Append( m_runnerState.NumOfCoins.ToString());

            textPosition.X = 0.55f;
            m_textRenderer.DrawText(m_stringBuilder.ToString(), textPosition, color);
            
        
            m_textRenderer.SetFont("defaultFont");
            
            
        }
        
    }
}
