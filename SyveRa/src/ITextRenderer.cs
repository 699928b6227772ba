/*
 * Draws text in a registered, selectable font at a position or centred at a given y position, and
 * wraps or truncates strings to a maximum line width.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
namespace SyveRa
{
    public interface ITextRenderer
    {
        void DrawText(string text, Vector2 position, Color color);

        void DrawTextCentered(string text, float yPosition, Color color);

        /// <summary>
        /// Array overload takes several lines of text at once.
        /// </summary>
        void DrawTextCentered(string[] text, float yPosition, Color color);

        void RegisterFont(string fontPath, string fontName);

        void SetFont(string fontName);

        BelbedorFont GetActiveFont();


        string WrapText(string text, float maxLineWidth);
        string TruncateString(string text, float maxLineWidth);
    }
}
