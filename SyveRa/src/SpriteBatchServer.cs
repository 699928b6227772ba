using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SyveRa
{
    /// <summary>
    /// Holds the MonoGame sprite batch shared by the scene.
    /// </summary>
    public class SpriteBatchServer : ISpriteBatchServer
    {
        /// <summary>
        /// Single shared instance; GetSpriteBatch returns null until SetSpriteBatch is called.
        /// </summary>
        private SpriteBatch m_spriteBatch;

        public void SetSpriteBatch(SpriteBatch spriteBatch)
        { 
            m_spriteBatch = spriteBatch;
        }

        public SpriteBatch GetSpriteBatch()
        {
            return m_spriteBatch;
        }    
    }
}
