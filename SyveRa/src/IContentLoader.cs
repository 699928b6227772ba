/*
 * Contract for loading assets: XML data files from several sources, plain XNA textures and engine
 * textures tagged with a context string, fonts, sound effects and songs. Textures can be unloaded
 * per context or reloaded. SetContentManager supplies the XNA ContentManager, while the two layout
 * profiles and the content source path are settable state shared with callers.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;

using System.Xml.Linq;

namespace SyveRa
{
    public interface IContentLoader
    {
        void                SetContentManager(ContentManager contentManager);

        XDocument           LoadDataFile(string dataFilePath);
        XDocument           LoadEncryptedDataFile(string dataFilePath);
        XDocument           LoadDataFileContentSource(string dataFilePath);
        XDocument           LoadDataFileRaw(string dataFilePath);
        Texture2D           LoadTexture2D(string texturePath, string context);

        void                ReloadTextures(); 

        BelbedorTexture2D        LoadBelbedorTexture2D(string texturePath, string context);
        void                UnloadTextures(string context);

        BelbedorFont             LoadBelbedorFont(string fontPath);

        SoundEffect         LoadSound(string resource);
        Song                LoadSong(string resource);

        LayoutProfile       LayoutProfile { get; set; }

        LayoutProfile       GameCanvasLayoutProfile { get; set; }

        string              ContentSourcePath { get; set; }
    }
}
