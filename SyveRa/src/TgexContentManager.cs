using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SyveRa
{
    /// <summary>
    /// The game's content manager. Next to loading, it can bring a texture that the content loader
    /// already handed out back to the graphics device, keeping the texture object.
    /// </summary>
    public class TgexContentManager : ContentManager
    {
        /// <summary>
        /// The content loader that loads through this manager; set by ContentLoader.SetContentManager.
        /// </summary>
        public ContentLoader m_contentLoader;

        public TgexContentManager(IServiceProvider serviceProvider) : base(serviceProvider)
        {
        }

        /// <summary>
        /// Loads the asset again (by its localised name, as the content loader loaded it) and gives
        /// the existing texture the new GL texture, e.g. after the device lost its context. Every
        /// holder of the texture object keeps a valid texture.
        /// </summary>
        public void ReloadTexture(string assetName, Texture2D texture)
        {
            Texture2D reloaded = Load<Texture2D>(Extensions.m_localizer.GetResource(assetName));
            texture.glTexture = reloaded.glTexture;
        }
    }
}
