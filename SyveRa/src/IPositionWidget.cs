using Microsoft.Xna.Framework;

namespace SyveRa
{
    /// <summary>
    /// Internal contract for widgets that expose a read-only Vector2 position.
    /// </summary>
    interface IPositionWidget
    {
        Vector2 Position { get; }
    }
}
