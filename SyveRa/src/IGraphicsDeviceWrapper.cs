/*
 * Holds the XNA GraphicsDevice and GraphicsDeviceManager behind paired setters and getters, so
 * other code can reach both through one object.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
namespace SyveRa
{
    public interface IGraphicsDeviceWrapper
    {
        void SetDevice(GraphicsDevice graphicsDevice);
        GraphicsDevice GetDevice();

        void SetManager(GraphicsDeviceManager graphicsManager);
        GraphicsDeviceManager GetManager();
    }
}
