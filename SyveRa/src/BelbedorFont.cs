using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace SyveRa
{
    /// <summary>
    /// Bitmap font read from a bitmap-font XML description, "&lt;fontPath&gt;.fnt" under
    /// Content/. Its first page is the glyph texture, a file named relative to the font's folder
    /// and loaded without its extension, as every texture. Size scales the glyphs (1 = the font's
    /// pixel size on the reference screen).
    /// </summary>
    public class BelbedorFont
    {
        [Inject]
        public IContentLoader m_contentLoader { protected get; set; }

        [Inject]
        public ISystemInfo m_systemInfo { protected get; set; }

        private FontFile m_fontFile;
        private Dictionary<char, FontChar> m_characterMap = new Dictionary<char, FontChar>();
        private BelbedorTexture2D m_texture;
        private float m_size = 1.0f;

        public FontFile FontFile { get { return m_fontFile; } }

        public Dictionary<char, FontChar> CharacterMap { get { return m_characterMap; } }

        public BelbedorTexture2D Texture { get { return m_texture; } }

        public float Size { get { return m_size; } set { m_size = value; } }

        /// <summary>
        /// Layout size names: S, M, L and Normal; any other name gives the normal size.
        /// </summary>
        public static float SizeFromString(string size)
        {
            switch (size)
            {
                case "S":
                    return 0.6f;
                case "M":
                    return 0.8f;
                case "L":
                    return 1.2f;
                default:
                    return 1.0f;
            }
        }

        public void Load(string fontPath)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(FontFile));
            using (XmlReader reader = m_contentLoader.LoadDataFile(fontPath + ".fnt").CreateReader())
            {
                m_fontFile = (FontFile)serializer.Deserialize(reader);
            }

            m_characterMap.Clear();
            foreach (FontChar fontChar in m_fontFile.Chars)
            {
                m_characterMap[(char)fontChar.ID] = fontChar;
            }

            // "fonts/scoring" with page "scoring_0.png" gives the texture "fonts/scoring_0".
            string folder = fontPath.Substring(0, fontPath.LastIndexOf('/') + 1);
            string page = m_fontFile.Pages[0].File;
            int extension = page.LastIndexOf('.');
            if (extension >= 0)
            {
                page = page.Substring(0, extension);
            }

            m_texture = m_contentLoader.LoadBelbedorTexture2D(folder + page, "gui");
        }

        /// <summary>
        /// Screen pixels per font pixel: the size, scaled by the GUI screen's width against the
        /// reference screen's.
        /// </summary>
        public Vector2 GetFactor()
        {
            float factor = m_size * m_systemInfo.GuiScreenSize.X / m_systemInfo.ReferenceScreenSize.X;
            return new Vector2(factor, factor);
        }

        /// <summary>
        /// Size of the text in GUI canvas units, as TextRenderer.DrawText lays it out: the widest
        /// line's advances, and one line height per line.
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            Vector2 factor = GetFactor();
            int lineHeight = (int)(m_fontFile.Common.LineHeight * factor.Y);

            int width = 0;
            int lineWidth = 0;
            int height = lineHeight;
            FontChar fontChar;

            foreach (char c in text)
            {
                if (c == '\n')
                {
                    height += lineHeight;
                    lineWidth = 0;
                }
                if (m_characterMap.TryGetValue(c, out fontChar))
                {
                    lineWidth += (int)(fontChar.XAdvance * factor.X);
                }
                width = Math.Max(width, lineWidth);
            }

            return new Vector2(width, height) / m_systemInfo.GuiScreenSize;
        }
    }
}
