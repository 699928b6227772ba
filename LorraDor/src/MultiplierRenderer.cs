/*
 * Draws a multiplier value as an "x" glyph followed by up to three digit sprites, placed left to
 * right. Initialize loads the glyph textures and the scale property, and Draw depends on both.
 * SeparateDigits caps the value at the scoring maximum and splits it into hundreds, tens and
 * units, which Draw uses directly as texture indices.
 */
using System;
using System.Linq;
using SyveRa;
using Microsoft.Xna.Framework;

namespace LorraDor
{
    public class MultiplierRenderer
    {
        [Inject]
        public IContentLoader m_contentLoader { protected get; set; }
        [Inject]
        public ISceneManager m_sceneManager { protected get; set; }
        [Inject]
        public IGameTime m_gameTime { protected get; set; }
        [Inject]
        public Scoring m_scoring { protected get; set; }
        [Inject]
        public IGlobalProperties m_globalProperties { private get; set; }


        /// <summary>
        /// Indices 0 to 9 hold the digit glyphs and index 10 holds the "x" glyph.
        /// </summary>
        private BelbedorTexture2D[] m_multiplier;
        private FloatProperty m_multiplierScaleProp;

        public void Initialize()
        {
            m_multiplierScaleProp = (FloatProperty)m_globalProperties.GetPropertyByName("multiplierItemScale");

            m_multiplier = new BelbedorTexture2D[11];
            m_multiplier[0] = m_contentLoader.LoadBelbedorTexture2D("level_shared/multiplier_0_e", "level");
            m_multiplier[1] = m_contentLoader.LoadBelbedorTexture2D("level_shared/multiplier_1_e", "level");
            m_multiplier[2] = m_contentLoader.LoadBelbedorTexture2D("level_shared/multiplier_2_e", "level");
            m_multiplier[3] = m_contentLoader.LoadBelbedorTexture2D("level_shared/multiplier_3_e", "level");
            m_multiplier[4] = m_contentLoader.LoadBelbedorTexture2D("level_shared/multiplier_4_e", "level");
            m_multiplier[5] = m_contentLoader.LoadBelbedorTexture2D("level_shared/multiplier_5_e", "level");
            m_multiplier[6] = m_contentLoader.LoadBelbedorTexture2D("level_shared/multiplier_6_e", "level");
            m_multiplier[7] = m_contentLoader.LoadBelbedorTexture2D("level_shared/multiplier_7_e", "level");
            m_multiplier[8] = m_contentLoader.LoadBelbedorTexture2D("level_shared/multiplier_8_e", "level");
            m_multiplier[9] = m_contentLoader.LoadBelbedorTexture2D("level_shared/multiplier_9_e", "level");
            m_multiplier[10] = m_contentLoader.LoadBelbedorTexture2D("level_shared/multiplier_x_e", "level");
        }

        public void Draw(int number, Vector2 position)
        {
            int zeroDigit, firstDigit, secondDigit;
            number = SeparateDigits(number, out zeroDigit, out firstDigit, out secondDigit);

            m_sceneManager.DrawGameSpriteByWidth(m_multiplier[10], position, m_multiplierScaleProp.Value);
            // The advance is the scale times the fraction of the texture that the visible pixels
            // reach, so the next glyph starts where this one's ink ends. For a 64-wide texture
            // with a 40-wide source rectangle at offset 8, the fraction is 0.75, and at scale 0.05
            // the pen moves 0.0375.
            float rightPaddingPercentage = (float)(m_multiplier[10].AtlasStruct.SourceRectangle.Width + m_multiplier[10].AtlasStruct.XOffset) / (float)m_multiplier[10].Width;
            position += new Vector2(m_multiplierScaleProp.Value, 0) * rightPaddingPercentage;

            // Only the hundreds digit is skipped when it is zero, and the tens digit is always
            // drawn. So 5 renders as "x05" and 123 renders as "x123".
            if (zeroDigit != 0)
            {
                m_sceneManager.DrawGameSpriteByWidth(m_multiplier[zeroDigit], position, m_multiplierScaleProp.Value);
                rightPaddingPercentage = (float)(m_multiplier[zeroDigit].AtlasStruct.SourceRectangle.Width + m_multiplier[zeroDigit].AtlasStruct.XOffset) / (float)m_multiplier[zeroDigit].Width;
                position += new Vector2(m_multiplierScaleProp.Value, 0) * rightPaddingPercentage;
            }

            m_sceneManager.DrawGameSpriteByWidth(m_multiplier[firstDigit], position, m_multiplierScaleProp.Value);
            rightPaddingPercentage = (float)(m_multiplier[firstDigit].AtlasStruct.SourceRectangle.Width + m_multiplier[firstDigit].AtlasStruct.XOffset) / (float)m_multiplier[firstDigit].Width;
            position += new Vector2(m_multiplierScaleProp.Value, 0) * rightPaddingPercentage;

            m_sceneManager.DrawGameSpriteByWidth(m_multiplier[secondDigit], position, m_multiplierScaleProp.Value);
        }

        private int SeparateDigits(int number, out int zeroDigit, out int firstDigit, out int secondDigit)
        {
            // The digits index m_multiplier directly, so the clamped value must lie within 0 to
            // 999.
            number = Math.Min(m_scoring.MaxMultiplier, number);
            // For 237, the hundreds digit is 2 and the remainder 37 splits into 3 and 7.
            zeroDigit = number / 100;
            int temp = number - zeroDigit * 100;

            firstDigit = temp / 10;
            secondDigit = temp % 10;

            return number;
        }
    }
}
