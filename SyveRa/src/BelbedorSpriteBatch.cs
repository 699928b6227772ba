using System;
using Ninject;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SyveRa
{
    /// <summary>
    /// TurboGameEngine Sprite Batch wrapping MonoGame Sprite Batch.
    /// Call Begin() before using Draw() methods.
    /// Draw methods build sprite batch items and hand them to the BelbedorSpriteBatcher,
    /// grouped by texture.
    /// </summary>
    public class BelbedorSpriteBatch
    {
        [Inject]
        public NinjectKernelWrapper m_kernelWrapper { protected get; set; }

        private BelbedorSpriteBatcher m_batcher;
        public BelbedorSpriteBatcher Batcher { get { return m_batcher; } }

        private Rectangle m_tempRect = new Rectangle(0, 0, 0, 0);
        private Vector2 m_texCoordTL = new Vector2(0, 0);
        private Vector2 m_texCoordBR = new Vector2(0, 0);

        [Inject]
        public ISceneManager m_sceneManager { private get; set; }

        public BelbedorSpriteBatch()
        {
        }

        /// <summary>
        /// The batcher is created here rather than injected, so its properties must be injected by
        /// hand before Initialize uses them.
        /// </summary>
        public void Initialize(int prebuildTextureBatchs, int prebuildBatchItems)
        {
            m_batcher = new BelbedorSpriteBatcher(prebuildTextureBatchs, prebuildBatchItems);
            m_kernelWrapper.GetKernel().InjectProperties<BelbedorSpriteBatcher>(m_batcher);
            m_batcher.Initialize();
        }

        /// <summary>
        /// Parameter order differs from the batcher's Begin, which takes blend state first.
        /// </summary>
        public void Begin(SpriteSortMode sortMode, BlendState blendState)
        {
            m_batcher.Begin(blendState, sortMode);
        }

        public void Draw(BelbedorTexture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effect, float depth)
        {
            // A source rectangle overrides the texture size, e.g. a 32x16 region at scale 2 gives
            // a 64x32 destination.
            float destWidth = texture.Width * scale.X;
            float destHeight = texture.Height * scale.Y;
            if (sourceRectangle != null)
            {
                destWidth = sourceRectangle.Value.Width * scale.X;
                destHeight = sourceRectangle.Value.Height * scale.Y;
            }
            // Origin is scaled here because DrawInternal expects it in destination pixels, not
            // texture pixels.
            DrawInternal(texture, new Vector4(position.X, position.Y, destWidth, destHeight), sourceRectangle, color, rotation, origin * scale, effect, depth);
        }

        public void Draw(BelbedorTexture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effect, float depth)
        {
            // Same as the Vector2 overload with a uniform scale.
            float destWidth = texture.Width * scale;
            float destHeight = texture.Height * scale;
            if (sourceRectangle != null)
            {
                destWidth = sourceRectangle.Value.Width * scale;
                destHeight = sourceRectangle.Value.Height * scale;
            }
            DrawInternal(texture, new Vector4(position.X, position.Y, destWidth, destHeight), sourceRectangle, color, rotation, origin * scale, effect, depth);
        }

        public void Draw(BelbedorTexture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effect, float depth)
        {
            // Origin is rescaled from source pixels to destination pixels. A zero-width or
            // zero-height source rectangle falls back to the texture size to avoid dividing by
            // zero. Example: origin 8 on a 16 wide source drawn 64 wide becomes 32.
            DrawInternal(texture, new Vector4(destinationRectangle.X, destinationRectangle.Y, destinationRectangle.Width, destinationRectangle.Height),
                         sourceRectangle, color, rotation, new Vector2(origin.X * ((float)destinationRectangle.Width/(float)((sourceRectangle != null && sourceRectangle.Value.Width != 0) ? sourceRectangle.Value.Width : texture.Width)), 
                                                                       (origin.Y * destinationRectangle.Height/((sourceRectangle != null && sourceRectangle.Value.Height != 0) ? sourceRectangle.Value.Height : texture.Height))), 
                                                                       effect, depth);
        }

        internal void DrawInternal(BelbedorTexture2D belbedorTexture, Vector4 destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effect, float depth)
        {
            // Correction to have coordinates relative to screen instead of batch
            Vector2 corr = new Vector2(destinationRectangle.X, destinationRectangle.Y);
            // Only the position goes through the global transform; width and height are not scaled
            // by it.
            corr = Vector2.Transform(corr, m_sceneManager.GlobalTransform);
            // Truncating to int snaps sprites to whole pixels in screen space.
            destinationRectangle.X = (int)corr.X;
            destinationRectangle.Y = (int)corr.Y;

            Texture2D texture = belbedorTexture.Texture;

            // Looked up before the item is built so the item lands in the batch for this texture.
            int batchItemIndexToUse = m_batcher.GetBatchItemIndexForTexture(belbedorTexture); 

            SpriteBatchItem spriteBatchItem = new SpriteBatchItem();

            // if sprite batchs are in the default order, it will rarely need to change
            // the depth of the current texture so this is not a performance issue

            if( ! belbedorTexture.UseAtlas )
                belbedorTexture.LayerDepth = depth;

            spriteBatchItem.Depth = depth;

            // An explicit source rectangle wins; for atlas textures it is used as given, without
            // atlas correction.
            if (sourceRectangle != null)
                m_tempRect = sourceRectangle.Value;
            else if (belbedorTexture.UseAtlas)
            {
                m_tempRect = belbedorTexture.AtlasStruct.SourceRectangle;
                // Atlas sub-images may be trimmed, so position and origin are shifted to match the
                // packed region.
                SceneManager.AtlasCorrection(belbedorTexture, ref destinationRectangle, ref origin);
            }
            else
            {
                m_tempRect.X = 0;
                m_tempRect.Y = 0;
                m_tempRect.Width = texture.Width;
                m_tempRect.Height = texture.Height;
            }

            // Texture coordinates are normalized against the full texture, e.g. x 64 on a 256 wide
            // texture gives 0.25.
            m_texCoordTL.X = m_tempRect.X / (float)texture.Width;
            m_texCoordTL.Y = m_tempRect.Y / (float)texture.Height;
            m_texCoordBR.X = ( m_tempRect.X + m_tempRect.Width ) / (float)texture.Width;
            m_texCoordBR.Y = ( m_tempRect.Y + m_tempRect.Height ) / (float)texture.Height;

            // Flipping swaps the coordinate pair instead of mirroring geometry, so origin and
            // rotation stay unchanged.
            if ((effect & SpriteEffects.FlipVertically) == SpriteEffects.FlipVertically)
            {
                float temp = m_texCoordBR.Y;
                m_texCoordBR.Y = m_texCoordTL.Y;
                m_texCoordTL.Y = temp;
            }
            if ((effect & SpriteEffects.FlipHorizontally) == SpriteEffects.FlipHorizontally)
            {
                float temp = m_texCoordBR.X;
                m_texCoordBR.X = m_texCoordTL.X;
                m_texCoordTL.X = temp;
            }

            // vertex rotation slower but avoid rectilinear disalignment
            spriteBatchItem.Set(
                destinationRectangle.X,
                destinationRectangle.Y,
                -origin.X,
                -origin.Y,
                destinationRectangle.Z,
                destinationRectangle.W,
                (float)Math.Sin((double)rotation),
                (float)Math.Cos((double)rotation),
                color,
                m_texCoordTL,
                m_texCoordBR
                );
            // The item is copied into the batcher's slot, so the shared temp fields can be reused
            // on the next call.
            m_batcher.SetSpriteBatchItem(spriteBatchItem, batchItemIndexToUse);
        }

        // Parameters are purposedly as in the default MonoGame sprite batch
        #region shortcuts

        /// <summary>
        /// Adds a sprite to the batch of sprites to be rendered.
        /// </summary>
        /// <param name="texture">A texture.</param>
        /// <param name="position">The drawing location on screen.</param>
        /// <param name="sourceRectangle">An optional region on the texture to draw. If null, the entire texture is drawn.</param>
        /// <param name="color">A color mask.</param>
        public void Draw(BelbedorTexture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color)
        {
            // Shortcuts default depth to the texture's current layer depth, which earlier
            // non-atlas draws may have changed.
            Draw(texture, position, sourceRectangle, color, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, texture.LayerDepth);
        }

        /// <summary>
        /// Adds a sprite to the batch of sprites to be rendered.
        /// </summary>
        /// <param name="texture">A texture.</param>
        /// <param name="destinationRectangle">The drawing area on screen.</param>
        /// <param name="sourceRectangle">An optional region on the texture to draw. If null, the entire texture is drawn.</param>
        /// <param name="color">A color mask.</param>
        public void Draw(BelbedorTexture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
        {
            Draw(texture, destinationRectangle, sourceRectangle, color, 0, Vector2.Zero, SpriteEffects.None, texture.LayerDepth);
        }

        /// <summary>
        /// Adds a sprite to the batch of sprites to be rendered, using full Texture.
        /// </summary>
        /// <param name="texture">A texture.</param>
        /// <param name="position">The drawing location on screen.</param>
        /// <param name="color">A color mask.</param>
        public void Draw(BelbedorTexture2D texture, Vector2 position, Color color)
        {
            Draw(texture, position, null, color);
        }

        /// <summary>
        /// Adds a sprite to the batch of sprites to be rendered, using full Texture.
        /// </summary>
        /// <param name="texture">A texture.</param>
        /// <param name="rectangle">The drawing area on screen.</param>
        /// <param name="color">A color mask.</param>
        public void Draw(BelbedorTexture2D texture, Rectangle rectangle, Color color)
        {
            Draw(texture, rectangle, null, color);
        }

        #endregion
    }
}
