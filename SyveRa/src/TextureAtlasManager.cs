using System.Collections.Generic;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SyveRa
{
    /// <summary>
    /// Maps texture paths to sub-images of atlas textures. An atlas file (read like every data
    /// file, under Content/) names its sheet texture and one Sprite per sub-image:
    /// <code>
    /// &lt;TextureAtlas texture="level_1/enemy/enemy_atlas"&gt;
    ///   &lt;Sprite name="level_1/enemy/enemy_a" x="0" y="0" width="60" height="58"
    ///           originalWidth="64" originalHeight="64" xOffset="2" yOffset="3" /&gt;
    /// &lt;/TextureAtlas&gt;
    /// </code>
    /// texture: the sheet, a content path as for LoadTexture2D. name: the path the game loads the
    /// texture by. x, y, width, height: the packed (trimmed) region in the sheet, in pixels.
    /// originalWidth, originalHeight: the untrimmed size (default: width and height). xOffset,
    /// yOffset: where the trimmed region starts inside the untrimmed image (default 0).
    /// </summary>
    public class TextureAtlasManager : ITextureAtlasManager
    {
        [Inject]
        public IContentLoader m_contentLoader { protected get; set; }

        private Dictionary<string, AtlasTextureStruct> m_atlasTextures = new Dictionary<string, AtlasTextureStruct>();

        /// <summary>
        /// Atlas files read since the last Clear, with their scopes, for ReadAtlasFiles.
        /// </summary>
        private List<KeyValuePair<string, string>> m_atlasFiles = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// The sheet texture is loaded with the scope as its content context, so
        /// UnloadTextures(scope) releases it. An entry of the same name replaces an earlier one.
        /// </summary>
        public void ReadAtlasFile(string atlasFile, string scope)
        {
            XElement atlas = m_contentLoader.LoadDataFile(atlasFile).Root;

            Texture2D texture = m_contentLoader.LoadTexture2D(atlas.Attribute("texture").Value, scope);

            foreach (XElement sprite in atlas.Elements("Sprite"))
            {
                AtlasTextureStruct atlasTexture = new AtlasTextureStruct();
                atlasTexture.Texture = texture;
                atlasTexture.SourceRectangle = new Rectangle(ReadInt(sprite, "x", 0), ReadInt(sprite, "y", 0),
                                                             ReadInt(sprite, "width", 0), ReadInt(sprite, "height", 0));
                atlasTexture.Width = ReadInt(sprite, "originalWidth", atlasTexture.SourceRectangle.Width);
                atlasTexture.Height = ReadInt(sprite, "originalHeight", atlasTexture.SourceRectangle.Height);
                atlasTexture.XOffset = ReadInt(sprite, "xOffset", 0);
                atlasTexture.YOffset = ReadInt(sprite, "yOffset", 0);

                m_atlasTextures[sprite.Attribute("name").Value] = atlasTexture;
            }

            m_atlasFiles.Add(new KeyValuePair<string, string>(atlasFile, scope));
        }

        private static int ReadInt(XElement element, string name, int defaultValue)
        {
            XAttribute attribute = element.Attribute(name);
            if (attribute == null)
            {
                return defaultValue;
            }

            return int.Parse(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads again every atlas file read since the last Clear.
        /// </summary>
        public void ReadAtlasFiles()
        {
            List<KeyValuePair<string, string>> atlasFiles = m_atlasFiles;
            m_atlasFiles = new List<KeyValuePair<string, string>>();

            foreach (KeyValuePair<string, string> atlasFile in atlasFiles)
            {
                ReadAtlasFile(atlasFile.Key, atlasFile.Value);
            }
        }

        /// <summary>
        /// Forgets all entries; the sheet textures stay with the content loader until their scope
        /// is unloaded.
        /// </summary>
        public void Clear()
        {
            m_atlasTextures.Clear();
            m_atlasFiles.Clear();
        }

        public bool GetAtlasTexture(string texturePath, ref AtlasTextureStruct textureStruct)
        {
            AtlasTextureStruct atlasTexture;
            if (m_atlasTextures.TryGetValue(texturePath, out atlasTexture))
            {
                textureStruct = atlasTexture;
                return true;
            }

            return false;
        }
    }
}
