/*
 * Owns a fixed stack of full-screen paint layers and composites them. Initialize must run first:
 * it sizes every layer to the GUI screen, clears each one to transparent and fills layer 0 with
 * the background color. EraseAll and EraseActiveLayer keep layer 0 as that background. CreateThumb
 * and ExportImage alpha-blend the layers in list order into an opaque RGBA byte buffer. The Draw
 * methods render the layers in the same order, either stacked or as a grid of framed previews.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Ninject;

namespace SyveRa
{
    public class LayerManager
    {
        [Inject]
        public ISystemInfo m_systemInfo { private get; set; }

        [Inject]
        public PainterContext m_painterContext { private get; set; }

        [Inject]
        public NinjectKernelWrapper m_kernelWrapper { private get; set; }

        List<IPaintLayer> m_layers;
        protected IPaintLayer m_activeLayer;
        protected int m_width;
        protected int m_height;
        /// <summary>
        /// Read only by Initialize, so a changed count must be set before it runs to change the
        /// number of layers.
        /// </summary>
        protected int m_numOfLayers = 6;

        public IPaintLayer ActiveLayer { get { return m_activeLayer; } set { m_activeLayer = value; } }

        public int NumOfLayers { get { return m_numOfLayers; } set { m_numOfLayers = value; } }

        public int Width { get { return m_width; } set { m_width = value; } }

        public int Height { get { return m_height; } set { m_height = value; } }

        public LayerManager()
        {
            m_layers = new List<IPaintLayer>();
        }

        public void Initialize()
        {
            m_width = m_systemInfo.GuiScreenWidth;
            m_height = m_systemInfo.GuiScreenHeight;

            for (int counter = 0; counter < m_numOfLayers; ++counter)
            {
                IPaintLayer newLayer = m_kernelWrapper.GetKernel().Get<IPaintLayer>();
                newLayer.Initialize(m_width, m_height);
                newLayer.FillColor(new Color(0, 0, 0, 0));
                m_layers.Add(newLayer);
            }

            m_activeLayer = m_layers[0];
            m_activeLayer.FillColor(m_painterContext.BackgroundColor);
        }

        public void EraseAll()
        {
            foreach (IPaintLayer layer in m_layers)
            {
                layer.FillColor(new Color(0, 0, 0, 0));
            }

            m_activeLayer = m_layers[0];
            m_activeLayer.FillColor(m_painterContext.BackgroundColor);
        }

        public void EraseActiveLayer()
        {
            // Layer 0 erases to the background color rather than to transparent, so the composite
            // keeps an opaque base.
            if (m_activeLayer == m_layers[0])
            {
                m_activeLayer.FillColor(m_painterContext.BackgroundColor);
            }
            else
            {
                m_activeLayer.FillColor(new Color(0, 0, 0, 0));
            }
        }

        /// <summary>
        /// Nearest-neighbour downscale: output pixel (x, y) samples source pixel
        /// (floor(x*m_width/width), floor(y*m_height/height)). With m_width 800 and width 200,
        /// wScale is 16, and x = 3 gives pos (int)(3*16/4)*4 = 48, which is the first byte of
        /// source pixel 12.
        /// </summary>
        public byte[] CreateThumb(int width, int height)
        {
            int numOfBytes = width * height * 4;

            byte[] data = new byte[numOfBytes];

            float wScale = (float)m_width / width * 4;
            float hScale = (float)m_height / height * 4;

            for (int loop1 = 0; loop1 < height; ++loop1)
            {
                int m_scanline = (int)(loop1 * hScale / 4) * m_width * 4;
                int loop1_times_width = loop1 * width * 4;

                for (int loop2 = 0; loop2 < width; ++loop2)
                {
                    int pos = (int)(loop2 * wScale / 4.0f) * 4;

                    int widthPos = m_scanline + pos;

                    //blend with alpha

                    int dataOffset = loop1_times_width + loop2 * 4;

                    // Every entry must be a PaintLayer, or the foreach cast throws. Each layer
                    // blends over the running result as old*(1-a)+new*a, with a = layer alpha/255,
                    // starting from zeroes. An opaque layer 0 replaces the zeroes, and a later
                    // layer with alpha 128 mixes in about half of its color; the byte cast
                    // truncates.
                    foreach (PaintLayer layer in m_layers)
                    {
                        float factor = layer.PaintCanvas[widthPos + 3] / 255.0f;
                        for (int loop = 0; loop < 3; ++loop)
                        {
                            data[dataOffset + loop] = (byte)(data[dataOffset + loop] * (1 - factor) + layer.PaintCanvas[widthPos + loop] * factor);
                        }
                    }

                    // The output alpha is forced opaque, whatever the layers held.
                    data[dataOffset + 3] = (byte)255;
                }
            }

            return data;
        }

        /// <summary>
        /// Applies the same blend as CreateThumb at full size, where canvas and output share byte
        /// offsets at four bytes per pixel.
        /// </summary>
        public byte[] ExportImage()
        {
            int bytesPerPixel = 4;
            int numOfBytes = m_width * m_height * bytesPerPixel;
            byte[] data = new byte[numOfBytes];
            for (int counter = 0; counter < numOfBytes; counter += bytesPerPixel)
            {
                foreach (PaintLayer layer in m_layers)
                {
                    float factor = layer.PaintCanvas[counter + 3] / 255.0f;
                    for (int loop = 0; loop < 3; ++loop)
                    {
                        data[counter + loop] = (byte)(data[counter + loop] * (1 - factor) + layer.PaintCanvas[counter + loop] * factor);
                    }
                }

                data[counter + 3] = (byte)255;
            }

            return data;
        }

        /// <summary>
        /// An id at or beyond the layer count leaves the active layer unchanged.
        /// </summary>
        public void SetActiveLayer(int id)
        {
            if (id < m_layers.Count)
            {
                m_activeLayer = m_layers[id];
            }
        }

        public IPaintLayer GetLayer(int id)
        {
            IPaintLayer result = null;
            if (id < m_layers.Count)
            {
                result = m_layers[id];
            }
            return result;
        }

        public void Draw(BelbedorSpriteBatch sprite)
        {
            foreach (IPaintLayer layer in m_layers)
            {
                layer.Draw(sprite);
            }
            
        }

        /// <summary>
        /// The operation plane is drawn right after the active layer, so layers above it cover it.
        /// </summary>
        public void Draw(BelbedorSpriteBatch sprite, IPaintLayer operationPlane)
        {
            foreach (IPaintLayer layer in m_layers)
            {
                layer.Draw(sprite);
                if (layer == m_activeLayer)
                {
                    operationPlane.Draw(sprite);
                }
            }
        }

        /// <summary>
        /// Each cell is width/cols wide with the screen's aspect ratio, and layer i sits in column
        /// i%cols and row i/cols. The frame fills the cell and the layer is inset 8 pixels on every
        /// side. With an 800x480 screen and cols 3, a cell is 266x159, and layer 4 sits at (274,
        /// 167), sized 250x143.
        /// </summary>
        public void DrawSeparate(BelbedorSpriteBatch sprite, int cols, BelbedorTexture2D frame, BelbedorTexture2D activeFrame)
        {
            int width = m_systemInfo.GuiScreenWidth;
            int height = m_systemInfo.GuiScreenHeight;

            int frameSize = 8;

            int columnWidth = (int)(width / cols);
            int columnHeight = (int)(columnWidth * ((float)height / (float)width));

            for (int i = 0; i < m_layers.Count; ++i)
            {
                int x = (i % cols) * columnWidth + frameSize;
                int y = ((int)(i / cols)) * columnHeight + frameSize;

                Rectangle layerRectangle = new Rectangle(x, y, columnWidth - (2 * frameSize), columnHeight - (2 * frameSize));
                Rectangle frameRectangle = new Rectangle(x - frameSize, y - frameSize, columnWidth, columnHeight);

                if (m_layers[i] == m_activeLayer)
                {
                    sprite.Draw(activeFrame, frameRectangle, Color.White);
                }
                else
                {
                    sprite.Draw(frame, frameRectangle, Color.White);
                }
                m_layers[i].Draw(sprite, layerRectangle);
            }
        }


    }
}
