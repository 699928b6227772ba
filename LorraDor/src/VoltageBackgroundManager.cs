/*
 * Draws vertically scrolling, horizontally parallaxed background layers. Each layer holds its own
 * textures, ordered by position. Each frame, the level time is turned into a vertical world
 * offset. Each layer scales that offset by its scroll factor to pick a texture and a screen Y, and
 * each layer is drawn twice, one screen height apart, so the seam scrolls through. Horizontal
 * placement follows the player's X position, scaled by the layer's parallax factor, unless
 * parallax has been switched off. The shared worldOffset global property is the link to the rest
 * of the game, so Initialize must run before Update or Draw.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SyveRa;

namespace LorraDor
{
    public class VoltageBackgroundManager : IBackgroundManager
    {
        [Inject]
        public IContentLoader m_contentLoader { private get; set; }

        [Inject]
        public IGlobalProperties m_globalProperties { private get; set; }

        [Inject]
        public ISystemInfo m_systemInfo { private get; set; }

        [Inject]
        public IGraphicsDeviceWrapper m_graphicsWrapper { private get; set; }

        [Inject]
        public IGameTime m_gameTime { private get; set; }

        [Inject]
        public ISceneManager m_sceneManager { protected get; set; }

        [Inject]
        public IGameStateManager m_stateManager { private get; set; }

        private Vector2Property m_worldOffsetProp;
        private int m_numOfLayers;
        /// <summary>
        /// Counts Draw calls; it is incremented but not read in this class.
        /// </summary>
        private int m_frameNumber;

        /// <summary>
        /// Starts false and is only ever set true, by Update when exactly two layers exist; Clear
        /// does not reset it.
        /// </summary>
        private bool m_parallaxOff;

        /// <summary>
        /// Struct: one texture placed at a position along the layer's scroll axis.
        /// </summary>
        private struct BackGroundElement
        {
            public BackGroundElement(BelbedorTexture2D tex, float pos)
            {
                position = pos;
                texture = tex;
            }

            public float position;
            public BelbedorTexture2D texture;
        }
        /// <summary>
        /// Struct, so List indexing returns a copy; every method that edits a layer copies it,
        /// changes it and writes it back.
        /// </summary>
        private struct BackGroundLayer
        {
            public BackGroundLayer(float scrollFactor, float xParallaxFactor)
            {
                ScrollFactor = scrollFactor;
                XParallaxFactor = xParallaxFactor;
                Backgrounds = new List<BackGroundElement>();
            }

            public List<BackGroundElement> Backgrounds;
            public float ScrollFactor;
            public float XParallaxFactor;
        }

        List<BackGroundLayer> m_backGroundLayers;

        public VoltageBackgroundManager()
        {
            m_backGroundLayers = new List<BackGroundLayer>();
            m_frameNumber = 0;
            m_parallaxOff = false;
        }
        public void Initialize()
        {
            // Without this lookup m_worldOffsetProp stays null and Update and Draw throw; the cast
            // throws if the property is another type.
            m_worldOffsetProp       =   (Vector2Property)m_globalProperties.GetPropertyByName("worldOffset"); 
        }
        public void Clear()
        {
            m_backGroundLayers.Clear();
        }
        public void AddLayer(float scrollFactor, float xParallaxFactor)
        {
            m_backGroundLayers.Add(new BackGroundLayer(scrollFactor, xParallaxFactor));
            // Counts AddLayer calls; Clear empties the list but leaves this count as it is.
            m_numOfLayers++;
        }
        public void AddBackground(BackGroundElementDefinition background, int layerId)
        {
            
            var layer = m_backGroundLayers[layerId];

            BelbedorTexture2D texture = m_contentLoader.LoadBelbedorTexture2D(background.textureName, "level");
            layer.Backgrounds.Add( new BackGroundElement(texture, background.position) );
            // OrderBy builds a new list, so the layer copy must be stored back below. It keeps
            // backgrounds ascending by position, which the first-match search in GetBGTexture
            // relies on.
            layer.Backgrounds = layer.Backgrounds.OrderBy(bg => { return bg.position; }).ToList();
            m_backGroundLayers[layerId] = layer;
        }

        public void SetLayerScrollSpeed(int layerId, float scrollFactor)
        {
            var layer = m_backGroundLayers[layerId];
            layer.ScrollFactor = scrollFactor;
            m_backGroundLayers[layerId] = layer;
        }

        public void SetLayerParallax(int layerId, float parallax)
        {
            var layer = m_backGroundLayers[layerId];
            layer.XParallaxFactor = parallax;
            m_backGroundLayers[layerId] = layer;
        }

        public void Update()
        {
            // A sticky switch: once two layers are seen, parallax stays off even if layers change
            // later.
            if(m_backGroundLayers.Count == 2)
                m_parallaxOff = true;
            // Only Y is rewritten, and X is kept; a level time of 250 gives Y = -0.25.
            m_worldOffsetProp.Value = new Vector2(m_worldOffsetProp.Value.X, 
                                                    -0.001f*m_gameTime.GetLevelTime() );
        }

        public void Draw()
        {
            Draw(1.0f);
        }

        public void Draw(float alpha)
        {
            // Repeats Update's offset write, so Draw is correct even when Update has not run this
            // frame.
            m_worldOffsetProp.Value = new Vector2(m_worldOffsetProp.Value.X, 
                                                    -0.001f*m_gameTime.GetLevelTime() );

            m_frameNumber += 1;

            Rectangle rectangle = new Rectangle();
            rectangle.Width = m_systemInfo.GameScreenWidth;
            rectangle.Height = m_systemInfo.GameScreenHeight;
            rectangle.X = 0;

            float depth = 0.1f;

            foreach (var layer in m_backGroundLayers)
            {
                // Truncated to whole units: offset Y -0.25 with scroll factor 1 gives 0, which
                // selects the texture for position 0.
                float realHeight = (int)(-m_worldOffsetProp.Value.Y * layer.ScrollFactor);

                rectangle.Y = GetScrollPosition(rectangle, layer);

                BelbedorTexture2D texture = GetBGTexture(realHeight, layer);
                float width = (float)texture.Width;
                float height = (float)texture.Height;
                float scaleXFac = (float)width / (float)height;
                // The width keeps the texture's aspect ratio at full screen height; a 1024 by 512
                // texture on a 480-high screen becomes 960 wide.
                rectangle.Width = (int)(rectangle.Height * scaleXFac);
                rectangle.X = -GetParallaxedXPosition(layer.XParallaxFactor, rectangle.Width);

                // Multiplying by alpha scales every channel, fading the whole layer.
                Color color = Color.White * alpha;

                m_sceneManager.GetSpriteBatch().Draw(texture, rectangle, null, color, 0, new Vector2(), SpriteEffects.None, depth);
                // The second copy sits one screen height above the first, filling the gap the
                // scroll opens; its texture is the next position, realHeight + 1.
                rectangle.Y = rectangle.Y - rectangle.Height;

                texture = GetBGTexture(realHeight + 1.0f, layer);
                m_sceneManager.GetSpriteBatch().Draw(texture, rectangle, null, color, 0, new Vector2(), SpriteEffects.None, depth);
                // Depth rises 0.1, 0.2, 0.3 in the order the layers were added.
                depth += 0.1f;
            }
        }

        private int GetScrollPosition(Rectangle rect, BackGroundLayer layer)
        {
            // C# % keeps the dividend's sign. With offset Y -0.25, factor 1 and height 480: -120 %
            // 480 = -120, plus 0.5 is -119.5, truncation gives -119, and negating yields Y = 119.
            int scrollPosition = -(int)((m_worldOffsetProp.Value.Y * layer.ScrollFactor * m_systemInfo.GameScreenHeight) % rect.Height + 0.5f);
            return scrollPosition; 
        }

        private BelbedorTexture2D GetBGTexture(float height, BackGroundLayer layer)
        {
            // Wraps the height over the number of backgrounds; with 3 backgrounds, 4.2 becomes
            // 1.2, and negative heights stay negative.
            height %= layer.Backgrounds.Count;
  
            // Falls back to the highest-positioned texture when no position reaches the height; an
            // empty layer makes Last throw.
            BelbedorTexture2D texture = layer.Backgrounds.Last().texture;
            foreach ( var background in layer.Backgrounds)
            {
                if(background.position >= height)
                {
                    texture = background.texture;
                    break;
                }
            }
            return texture;
        }

        private int GetParallaxedXPosition(float xParallaxFactor, int textureWidth)
        {
            // The cast throws unless the active state is ILevelData; the mapping below treats X as
            // 0 to 1, with 0.5 the centre.
            float playerXPosition = ((ILevelData)m_stateManager.GetActiveState()).GetPlayerPosition().X;

            // Centres the texture: a 1000-wide texture on an 800-wide screen gives 100, which the
            // caller negates to -100.
            int originalTextureX = (textureWidth - m_systemInfo.GameScreenWidth) / 2;

            if (m_parallaxOff) return originalTextureX;

            // Continuing that example with parallax 1: xMax is 80, player X 0.75 normalises to
            // 0.5, so xPos is 100 + 40 = 140 before the offset.
            float xMax = m_systemInfo.GameScreenWidth * 0.1f * xParallaxFactor;
            float playerNormalizedXPosition = playerXPosition - 0.5f;
            playerNormalizedXPosition /= 0.5f;
            int xPos = originalTextureX + (int)(playerNormalizedXPosition * xMax);
            // Only the parallax path subtracts the screen offset; the early return above skips it.
            xPos -= (int)m_systemInfo.GameScreenOffset.X;
            return xPos;
        }

    }
}
