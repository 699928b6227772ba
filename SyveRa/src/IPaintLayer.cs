/*
 * Declares a paint layer sized through Initialize, whose pixels are exposed as a byte array; it
 * can be filled, set per pixel with an alpha, drawn whole or into a rectangle, cloned and merged
 * with another layer, and carries a Dirty flag.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SyveRa
{
    public interface IPaintLayer
    {
        IPaintLayer Clone();

        void Initialize(int width, int height);

        bool Dirty { get; set; }

        void Draw(BelbedorSpriteBatch sprite);

        void Draw(BelbedorSpriteBatch sprite, Rectangle rect);

        void FillColor(Color color);

        void SetPixel(int x, int y, float alpha);

        /// <summary>
        /// Both pixel lists are passed by ref, so an implementation may replace the caller's list
        /// instances as well as fill them.
        /// </summary>
        void MergeLayer(IPaintLayer otherLayer, ref List<PaintLayer.CanvasPixel> originalPixel, ref List<PaintLayer.CanvasPixel> resultPixel);

        byte[] PaintCanvas { get; set; }

    }
}
