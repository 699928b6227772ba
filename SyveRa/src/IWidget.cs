/*
 * Drawable widget with a type name, name, enable flag and a rectangle bounded by settable
 * lower-left and upper-right corners.
 */
using Microsoft.Xna.Framework;

namespace SyveRa
{
    public interface IWidget
    {
        void Draw(BelbedorSpriteBatch spriteBatch);

        string TypeName { get; }

        string Name { get; }

        Rectangle Rectangle { get; }

        Vector2 LowerLeft { get; set; }


        Vector2 UpperRight { get; set; }
        bool Enable { get; set; }



        /// <summary>
        /// Exists separately from the corner setters, so after changing LowerLeft or UpperRight a
        /// caller may need it to refresh Rectangle.
        /// </summary>
        void RecalcRectangle();
    }
}
