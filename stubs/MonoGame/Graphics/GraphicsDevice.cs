// Stand-in for MonoGame's Microsoft.Xna.Framework.Graphics.GraphicsDevice and Viewport: the
// viewport is the preferred back-buffer size; nothing is drawn.
namespace Microsoft.Xna.Framework.Graphics
{
    public class GraphicsDevice
    {
        private Viewport m_viewport;

        internal GraphicsDevice(int width, int height)
        {
            m_viewport = new Viewport(width, height);
        }

        public Viewport Viewport { get { return m_viewport; } }

        public void Clear(Color color)
        {
        }
    }

    public struct Viewport
    {
        private int m_width;
        private int m_height;

        internal Viewport(int width, int height)
        {
            m_width = width;
            m_height = height;
        }

        public int Width { get { return m_width; } }
        public int Height { get { return m_height; } }
    }
}
