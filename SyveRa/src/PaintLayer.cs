using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SyveRa
{
    /// <summary>
    /// One layer of the painter's canvas: RGBA bytes, 4 per pixel, row by row. Nothing of the
    /// game paints; the layer keeps its pixels and draws nothing, since no texture is made from
    /// them here.
    /// </summary>
    public class PaintLayer : IPaintLayer
    {
        /// <summary>
        /// A pixel of a layer: its byte offset in the canvas and its RGBA value.
        /// </summary>
        public struct CanvasPixel
        {
            public int Offset;
            public byte R;
            public byte G;
            public byte B;
            public byte A;
        }

        protected byte[] m_paintCanvas;
        protected int m_width;
        protected int m_height;
        protected bool m_dirty;

        public byte[] PaintCanvas
        {
            get { return m_paintCanvas; }
            set { m_paintCanvas = value; }
        }

        public bool Dirty
        {
            get { return m_dirty; }
            set { m_dirty = value; }
        }

        public IPaintLayer Clone()
        {
            PaintLayer clone = new PaintLayer();
            clone.m_width = m_width;
            clone.m_height = m_height;
            clone.m_paintCanvas = (byte[])m_paintCanvas.Clone();
            clone.m_dirty = true;
            return clone;
        }

        public void Initialize(int width, int height)
        {
            m_width = width;
            m_height = height;
            m_paintCanvas = new byte[width * height * 4];
            m_dirty = true;
        }

        public void Draw(BelbedorSpriteBatch sprite)
        {
        }

        public void Draw(BelbedorSpriteBatch sprite, Rectangle rect)
        {
        }

        public void FillColor(Color color)
        {
            for (int offset = 0; offset < m_paintCanvas.Length; offset += 4)
            {
                m_paintCanvas[offset] = color.R;
                m_paintCanvas[offset + 1] = color.G;
                m_paintCanvas[offset + 2] = color.B;
                m_paintCanvas[offset + 3] = color.A;
            }
            m_dirty = true;
        }

        /// <summary>
        /// Sets the pixel's alpha (0..1); its color stays. Points outside the layer are ignored.
        /// </summary>
        public void SetPixel(int x, int y, float alpha)
        {
            if (x < 0 || y < 0 || x >= m_width || y >= m_height)
            {
                return;
            }
            m_paintCanvas[(y * m_width + x) * 4 + 3] = (byte)(MathHelper.Clamp(alpha, 0, 1) * 255);
            m_dirty = true;
        }

        /// <summary>
        /// Blends the other layer over this one by its alpha, as LayerManager composes layers, and
        /// lists each changed pixel before and after, so the merge can be undone.
        /// </summary>
        public void MergeLayer(IPaintLayer otherLayer, ref List<CanvasPixel> originalPixel, ref List<CanvasPixel> resultPixel)
        {
            byte[] other = otherLayer.PaintCanvas;
            for (int offset = 0; offset < m_paintCanvas.Length; offset += 4)
            {
                if (other[offset + 3] == 0)
                {
                    continue;
                }

                originalPixel.Add(GetPixel(offset));

                float factor = other[offset + 3] / 255.0f;
                for (int channel = 0; channel < 3; ++channel)
                {
                    m_paintCanvas[offset + channel] = (byte)(m_paintCanvas[offset + channel] * (1 - factor) + other[offset + channel] * factor);
                }
                m_paintCanvas[offset + 3] = (byte)System.Math.Max(m_paintCanvas[offset + 3], other[offset + 3]);

                resultPixel.Add(GetPixel(offset));
            }
            m_dirty = true;
        }

        private CanvasPixel GetPixel(int offset)
        {
            CanvasPixel pixel = new CanvasPixel();
            pixel.Offset = offset;
            pixel.R = m_paintCanvas[offset];
            pixel.G = m_paintCanvas[offset + 1];
            pixel.B = m_paintCanvas[offset + 2];
            pixel.A = m_paintCanvas[offset + 3];
            return pixel;
        }
    }
}
