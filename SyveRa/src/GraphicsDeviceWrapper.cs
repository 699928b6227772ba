/*
 * Holds the graphics device and its manager so they can be injected where needed. Both must be set
 * by their owner before use.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SyveRa
{
    public class GraphicsDeviceWrapper : IGraphicsDeviceWrapper
    {
        private GraphicsDevice m_graphicsDevice = null;
        private GraphicsDeviceManager m_graphicsManager = null;

        public void SetDevice(GraphicsDevice graphicsDevice)
        {
            m_graphicsDevice = graphicsDevice;
        }

        public GraphicsDevice GetDevice()
        {
            // Fails fast with a message when the device is requested before SetDevice. GetManager,
            // by contrast, returns null in that case.
            if( m_graphicsDevice == null )
            {
                throw new System.NullReferenceException("GraphicDeviceWrapper: try to get null device");
            }

            return m_graphicsDevice;
        }

        public void SetManager(GraphicsDeviceManager graphicsManager)
        {
            m_graphicsManager = graphicsManager;
        }

        public GraphicsDeviceManager GetManager()
        {
            return m_graphicsManager;
        }
    }
}
