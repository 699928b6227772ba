/*
 * Draws three background texture layers, each rotated by the value of its own float property on
 * the owning entity and centred on the game screen. Texture names arrive through AddParameter and
 * are stored per layer. Initialize then looks up the rotation properties and loads all three
 * textures. A name changed after Initialize reloads every layer at once. Update does nothing, so
 * any turning of the layers comes from whatever writes those entity properties, and Draw only
 * reads them each frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SyveRa;

namespace LorraDor
{
    public class RotatingBackgroundModule : Module
    {
        /// <summary>
        /// Sizes all three per-layer arrays and bounds both loops, but AddParameter and Initialize
        /// hard-code indices 0 to 2, so changing it means changing those too.
        /// </summary>
        private const int m_numOfLayers = 3;
   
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
        public Player m_player { private get; set; }

        /// <summary>
        /// Parallel arrays: index i of names, textures and rotations all describe the same layer.
        /// </summary>
        private string[] m_textureNames;
        private BelbedorTexture2D[] m_textures;
        private FloatProperty[] m_layerRotation;

        /// <summary>
        /// False until Initialize has loaded textures; AddLayerTextures checks it to choose between
        /// only storing a name and reloading right away.
        /// </summary>
        private bool m_initialized;

        [Inject]
        public ISceneManager m_sceneManager { protected get; set; }

        /******************************************************
        * Methods:
        *******************************************************/
        public RotatingBackgroundModule()
        {
            m_textureNames = new string[m_numOfLayers];
            m_textures = new BelbedorTexture2D[m_numOfLayers];
            m_layerRotation = new FloatProperty[m_numOfLayers];
            m_initialized = false;
        }

        /// <summary>
        /// Cloning is not supported for this module; any caller that clones it gets
        /// NotSupportedException.
        /// </summary>
        public override IModule Clone()
        {
            throw new System.NotSupportedException();
        }

        public override void Initialize()
        {
            base.Initialize();
            // The cast throws if a property found under this name is not a FloatProperty; Draw
            // later reads these by layer index.
            m_layerRotation[0] = (FloatProperty)m_entity.GetPropertyByName("Layer1Rotation");
            m_layerRotation[1]= (FloatProperty)m_entity.GetPropertyByName("Layer2Rotation");
            m_layerRotation[2] = (FloatProperty)m_entity.GetPropertyByName("Layer3Rotation");

            // Any layer whose name was never supplied still holds null here, and that null is
            // passed to the loader.
            LoadTextures();
            m_initialized = true;
        }

        private void LoadTextures()
        {
            for (int i = 0 ; i < m_numOfLayers;i++)
            {
                m_textures[i] = m_contentLoader.LoadBelbedorTexture2D(m_textureNames[i], "level");
            }
        }


        public override void OnStart()
        {
            base.OnStart();
        }

        /// <summary>
        /// Left empty: rotation is read fresh from the properties in Draw, so nothing needs
        /// advancing here.
        /// </summary>
        public override void Update()
        {
        }


        /// <summary>
        /// Maps TextureLayer1, 2 and 3 to layers 0, 1 and 2; the value is cast to string, which
        /// throws for a non-string value, and other names fall through untouched.
        /// </summary>
        public override void AddParameter(InstanceParameter parameter)
        {
            switch (parameter.name)
            {
                case "TextureLayer1":
                    AddLayerTextures((string)parameter.value, 0);
                    break;
                case "TextureLayer2":
                    AddLayerTextures((string)parameter.value, 1);
                    break;
                case "TextureLayer3":
                    AddLayerTextures((string)parameter.value, 2);
                    break;
                default:
                    break;
            }
            // Every parameter, matched or not, is still forwarded to the base module.
            base.AddParameter(parameter);
        }

        private void AddLayerTextures(string textureName, int layerId)
        {
            m_textureNames[layerId]         =   textureName; 
            // After Initialize a single name change reloads all three textures, not only the
            // changed layer.
            if(m_initialized)
            {
                LoadTextures();
            }
        }

        /******************************************************
        * Draw:
        *******************************************************/
        public override void Draw()
        {
            // The destination is 1.5 times the screen; for an 800 by 480 screen the rectangle is
            // 1200 by 720.
            Vector2 cameraRotationRadius    =   m_systemInfo.GameScreenSize * 1.5f;
            Rectangle  rect = new Microsoft.Xna.Framework.Rectangle();
            rect.Width  =   (int)cameraRotationRadius.X;
            rect.Height =    (int)cameraRotationRadius.Y;
            // With an origin set, X and Y mark where that origin lands; for an 800 by 480 screen
            // with zero offset that is (400, 240), the screen centre.
            rect.X      =   (int)(m_systemInfo.GameScreenWidth/2 + m_systemInfo.GameScreenOffset.X);
            rect.Y      =   (int)(m_systemInfo.GameScreenHeight/2 + m_systemInfo.GameScreenOffset.Y);

            for (int i = 0; i < m_numOfLayers; i++)
            {
                var texture             =   m_textures[i];
                // Layer 0 gets 0.5, layer 1 gets 0.4 and layer 2 gets 0.3; the same value is
                // passed to the draw call below.
                texture.LayerDepth      =   0.5f - (i * 0.1f);
                // Pivoting on the texture centre makes each layer spin in place around the screen
                // centre.
                Vector2 rotationOrigin = new Vector2(texture.Width/2,texture.Height/2);

                // The rotation value is in radians for SpriteBatch, and the null source rectangle
                // draws the whole texture.
                m_sceneManager.GetSpriteBatch().Draw(texture, rect, new Rectangle?(), Color.White, m_layerRotation[i].Value, rotationOrigin, SpriteEffects.None, 0.5f - (i * 0.1f));
            }

        }
    }
}
