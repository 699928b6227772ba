using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SyveRa
{
    /// <summary>
    /// Keeps the named render batches. One batch is open at a time: StartBatch begins it and
    /// EndBatch hands its sprites to the batch's BelbedorSpriteBatcher, which draws them.
    /// Game sprites are placed in game canvas units, GUI sprites in GUI canvas units.
    /// </summary>
    public class SceneManager : ISceneManager
    {
        [Inject]
        public NinjectKernelWrapper m_kernelWrapper { protected get; set; }

        [Inject]
        public ISystemInfo m_systemInfo { protected get; set; }

        private class RenderBatch
        {
            public BelbedorSpriteBatch SpriteBatch;
            public SpriteSortMode SortMode;
            public BlendState BlendState;
            public int PrebuildTextureBatchs;
            public int PrebuildBatchItems;
        }

        private Dictionary<string, RenderBatch> m_renderBatches = new Dictionary<string, RenderBatch>();

        /// <summary>
        /// The batch between StartBatch and EndBatch; null while no batch is open.
        /// </summary>
        private RenderBatch m_activeBatch;

        private Matrix m_globalTransform = Matrix.Identity;

        public Matrix GlobalTransform
        {
            get { return m_globalTransform; }
            set { m_globalTransform = value; }
        }

        public bool BatchOpen
        {
            get { return m_activeBatch != null; }
        }

        public void AddRenderBatch(string name, SpriteSortMode sortMode, BlendState blendState,
            int prebuildTextureBatchs, int prebuildBatchItems)
        {
            RenderBatch renderBatch = new RenderBatch();
            renderBatch.SortMode = sortMode;
            renderBatch.BlendState = blendState;
            renderBatch.PrebuildTextureBatchs = prebuildTextureBatchs;
            renderBatch.PrebuildBatchItems = prebuildBatchItems;
            renderBatch.SpriteBatch = CreateSpriteBatch(renderBatch);

            m_renderBatches[name] = renderBatch;
        }

        private BelbedorSpriteBatch CreateSpriteBatch(RenderBatch renderBatch)
        {
            BelbedorSpriteBatch spriteBatch = m_kernelWrapper.GetKernel().Get<BelbedorSpriteBatch>();
            spriteBatch.Initialize(renderBatch.PrebuildTextureBatchs, renderBatch.PrebuildBatchItems);
            return spriteBatch;
        }

        /// <summary>
        /// Builds every batch anew with its sort mode, blend state and sizes, e.g. after the
        /// graphics context was lost with the batchers' shader programs.
        /// </summary>
        public void ReinitBatches()
        {
            foreach (RenderBatch renderBatch in m_renderBatches.Values)
            {
                renderBatch.SpriteBatch = CreateSpriteBatch(renderBatch);
            }
        }

        public void StartBatch(string name)
        {
            m_activeBatch = m_renderBatches[name];
            m_activeBatch.SpriteBatch.Begin(m_activeBatch.SortMode, m_activeBatch.BlendState);
        }

        public void EndBatch()
        {
            if (m_activeBatch == null)
            {
                return;
            }

            m_activeBatch.SpriteBatch.Batcher.DrawBatch(m_activeBatch.BlendState, m_activeBatch.SortMode);
            m_activeBatch = null;
        }

        /// <summary>
        /// The sprite batch of the open render batch, or null when none is open.
        /// </summary>
        public BelbedorSpriteBatch GetSpriteBatch()
        {
            if (m_activeBatch == null)
            {
                return null;
            }

            return m_activeBatch.SpriteBatch;
        }

        /// <summary>
        /// Text is drawn through the open render batch (TextRenderer uses GetSpriteBatch), so there
        /// is no separate text batch to open or close.
        /// </summary>
        public void StartTextBatch()
        {
        }

        public void EndTextBatch()
        {
        }

        public SpriteBatch GetTextBatch()
        {
            return null;
        }

        public void DrawGameSprite(BelbedorTexture2D texture, Vector2 position, Vector2 size)
        {
            DrawSprite(texture, m_systemInfo.GameCanvasToScreen(position), size * m_systemInfo.GameScreenSize,
                       texture.LayerDepth, Color.White);
        }

        public void DrawGameSpriteByWidth(BelbedorTexture2D texture, Vector2 position, float width)
        {
            Vector2 size = SizeByWidth(texture, width * m_systemInfo.GameScreenSize.X);
            DrawSprite(texture, m_systemInfo.GameCanvasToScreen(position), size, texture.LayerDepth, Color.White);
        }

        public void DrawGameSpriteByWidthCentered(BelbedorTexture2D texture, Vector2 middlePosition, float width)
        {
            DrawGameSpriteByWidthCentered(texture, middlePosition, width, texture.LayerDepth, Color.White);
        }

        public void DrawGameSpriteByWidthCentered(BelbedorTexture2D texture, Vector2 middlePosition, float width, float depth, Color color)
        {
            Vector2 size = SizeByWidth(texture, width * m_systemInfo.GameScreenSize.X);
            DrawSprite(texture, m_systemInfo.GameCanvasToScreen(middlePosition) - size * 0.5f, size, depth, color);
        }

        public void DrawGuiSprite(BelbedorTexture2D texture, Vector2 position, Vector2 size)
        {
            DrawSprite(texture, m_systemInfo.GuiCanvasToScreen(position), size * m_systemInfo.GuiScreenSize,
                       texture.LayerDepth, Color.White);
        }

        public void DrawGuiSpriteByWidth(BelbedorTexture2D texture, Vector2 position, float width)
        {
            Vector2 size = SizeByWidth(texture, width * m_systemInfo.GuiScreenSize.X);
            DrawSprite(texture, m_systemInfo.GuiCanvasToScreen(position), size, texture.LayerDepth, Color.White);
        }

        public void DrawGuiSpriteByWidthCentered(BelbedorTexture2D texture, Vector2 middlePosition, float width)
        {
            Vector2 size = SizeByWidth(texture, width * m_systemInfo.GuiScreenSize.X);
            DrawSprite(texture, m_systemInfo.GuiCanvasToScreen(middlePosition) - size * 0.5f, size, texture.LayerDepth, Color.White);
        }

        /// <summary>
        /// Pixel size of a sprite drawn pixelWidth wide, the height following the texture's aspect
        /// ratio (the untrimmed size for atlas textures).
        /// </summary>
        private Vector2 SizeByWidth(BelbedorTexture2D texture, float pixelWidth)
        {
            return new Vector2(pixelWidth, pixelWidth * texture.Height / (float)texture.Width);
        }

        /// <summary>
        /// Draws into the open batch with the upper left corner at a screen position. No source
        /// rectangle is passed, so the sprite batch corrects trimmed atlas textures itself.
        /// </summary>
        private void DrawSprite(BelbedorTexture2D texture, Vector2 screenPosition, Vector2 pixelSize, float depth, Color color)
        {
            Rectangle rect = new Rectangle((int)(screenPosition.X + 0.5f),
                                           (int)(screenPosition.Y + 0.5f),
                                           (int)(pixelSize.X + 0.5f),
                                           (int)(pixelSize.Y + 0.5f));

            GetSpriteBatch().Draw(texture, rect, null, color, 0, Vector2.Zero, SpriteEffects.None, depth);
        }

        /// <summary>
        /// Atlas sub-images are stored trimmed. destinationRectangle (x, y, width, height) and the
        /// origin, both in destination pixels, describe the untrimmed image; they become the packed
        /// region's size and an origin moved by the trim offset, so the sprite lands where the
        /// untrimmed image would. Textures that are no atlas entries stay as they are.
        /// </summary>
        public static void AtlasCorrection(BelbedorTexture2D texture, ref Vector4 destinationRectangle, ref Vector2 origin)
        {
            if (!texture.UseAtlas)
            {
                return;
            }

            AtlasTextureStruct atlasStruct = texture.AtlasStruct;
            float scaleX = destinationRectangle.Z / atlasStruct.Width;
            float scaleY = destinationRectangle.W / atlasStruct.Height;

            origin.X -= atlasStruct.XOffset * scaleX;
            origin.Y -= atlasStruct.YOffset * scaleY;
            destinationRectangle.Z = atlasStruct.SourceRectangle.Width * scaleX;
            destinationRectangle.W = atlasStruct.SourceRectangle.Height * scaleY;
        }

        /// <summary>
        /// Same correction for a size in destination pixels and an origin in texture pixels of the
        /// untrimmed image: the size shrinks to the packed region's share and the origin is moved
        /// by the trim offset.
        /// </summary>
        public static void AtlasCorrection(BelbedorTexture2D texture, ref Vector2 size, ref Vector2 origin)
        {
            if (!texture.UseAtlas)
            {
                return;
            }

            AtlasTextureStruct atlasStruct = texture.AtlasStruct;

            size.X *= atlasStruct.SourceRectangle.Width / (float)atlasStruct.Width;
            size.Y *= atlasStruct.SourceRectangle.Height / (float)atlasStruct.Height;
            origin.X -= atlasStruct.XOffset;
            origin.Y -= atlasStruct.YOffset;
        }
    }
}
