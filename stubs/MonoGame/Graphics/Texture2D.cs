// Stand-in for MonoGame's Microsoft.Xna.Framework.Graphics.GraphicsResource, Texture and
// Texture2D: a texture knows its size (read from its PNG file) and has a unique GL texture id;
// no pixels are kept.
using System;
using System.Threading;

namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class GraphicsResource : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public abstract class Texture : GraphicsResource
    {
        private static int s_lastGlTexture;

        /// <summary>
        /// The GL texture name; each texture gets its own.
        /// </summary>
        public int glTexture;

        protected Texture()
        {
            glTexture = Interlocked.Increment(ref s_lastGlTexture);
        }
    }

    public class Texture2D : Texture
    {
        private int m_width;
        private int m_height;

        internal Texture2D(int width, int height)
        {
            m_width = width;
            m_height = height;
        }

        public int Width { get { return m_width; } }
        public int Height { get { return m_height; } }
        public Rectangle Bounds { get { return new Rectangle(0, 0, m_width, m_height); } }
    }
}
