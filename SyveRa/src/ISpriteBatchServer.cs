using Microsoft.Xna.Framework.Graphics;

namespace SyveRa
{
    /// <summary>
    /// If your class needs a SpriteBatch, but you don't want to create a new one for performance reasons,
    /// implement this interface. Class have to get injected through setter-based Injection.
    /// </summary>
    public interface ISpriteBatchServer
    {
        /// <summary>
        /// Shares one SpriteBatch across classes instead of creating more.
        /// </summary>
        SpriteBatch GetSpriteBatch();
        void SetSpriteBatch(SpriteBatch spriteBatch);
    }
}
