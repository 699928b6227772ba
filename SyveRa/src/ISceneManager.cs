using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace SyveRa
{
    /// <summary>
    /// Provides methods for drawing game and GUI sprites.
    /// </summary>
    public interface ISceneManager
    {
        /// <summary>
        /// Adds a new spriteBatch with SpriteSortMode and BlendState
        /// to render queue. Gets reinitialized after every EndBatch.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="sortMode"></param>
        /// <param name="blendState"></param>
        /// <param name="prebuildTextureBatchs"></param>
        /// <param name="prebuildBatchItems"></param>
        void AddRenderBatch(
           string name, 
            SpriteSortMode sortMode, BlendState blendState,
            int prebuildTextureBatchs, int prebuildBatchItems);

        /// <summary>
        /// Draws a game sprite at a given location with GLOBAL resolution independency.
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="position"></param>
        /// <param name="size"></param>
        void DrawGameSprite(BelbedorTexture2D texture, Vector2 position, Vector2 size);

        /// <summary>
        /// Height is derived from the texture's aspect ratio, so only the width is needed.
        /// </summary>
        void DrawGameSpriteByWidth(BelbedorTexture2D texture, Vector2 position, float width);

        /// <summary>
        /// Draws a sprite on Height-related Resolution, using the CENTER-POSTION. Considers REMOVAL.
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="middlePosition"></param>
        /// <param name="width"></param>
        void DrawGameSpriteByWidthCentered(BelbedorTexture2D texture, Vector2 middlePosition, float width);

        /// <summary>
        /// Depth sets the sort order within the batch and color tints the sprite.
        /// </summary>
        void DrawGameSpriteByWidthCentered(BelbedorTexture2D texture, Vector2 middlePosition, float width, float depth, Color color);

        /// <summary>
        /// Draws a sprite at a given location, with GLOBAL resolution independency.
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="position"></param>
        /// <param name="size"></param>
        void DrawGuiSprite(BelbedorTexture2D texture, Vector2 position, Vector2 size);

        /// <summary>
        /// GUI variant of the width-based draw, using GUI canvas coordinates instead of game ones.
        /// </summary>
        void DrawGuiSpriteByWidth(BelbedorTexture2D texture, Vector2 position, float width);

        /// <summary>
        /// Draws a sprite on Width-related Resolution, using the CENTER-POSITION and CONSIDERS REMOVAL!
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="middlePosition"></param>
        /// <param name="width"></param>
        void DrawGuiSpriteByWidthCentered(BelbedorTexture2D texture, Vector2 middlePosition, float width);

        /// <summary>
        /// Ends a batch explicitly, normally not needed.
        /// </summary>
        void EndBatch();

        /// <summary>
        /// Text uses a separate SpriteBatch, so it must be opened and closed around text drawing.
        /// </summary>
        void StartTextBatch();

        void EndTextBatch();

        /// <summary>
        /// Tests whether the BeginBatch() method was called in this frame.
        /// </summary>
        bool BatchOpen { get; }

        /// <summary>
        /// Restores all batches with their original sortModes etc.
        /// </summary>
        void ReinitBatches();

        /// <summary>
        /// Gets the SpriteBatch for Text-Writing purposes.
        /// </summary>
        SpriteBatch GetTextBatch();

        /// <summary>
        /// Gets the BelbedorSpriteBatch instance of the particular RenderBatch.
        /// </summary>
        BelbedorSpriteBatch GetSpriteBatch();

        /// <summary>
        /// Starts the particular RenderBatch.
        /// </summary>
        /// <param name="name"></param>
        void StartBatch(string name);

        /// <summary>
        /// Transform applied to the sprite batches, for example for scaling to the screen.
        /// </summary>
        Matrix GlobalTransform { get; set; }
    }
}
