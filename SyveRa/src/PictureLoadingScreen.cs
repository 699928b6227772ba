using Microsoft.Xna.Framework;

namespace SyveRa
{
    /// <summary>
    /// Loading screen showing one picture centred on the GUI screen, as wide as the given fraction
    /// of the screen width. Drawn in the "default" batch, the only one there is before loading.
    /// </summary>
    public class PictureLoadingScreen : ILoadingScreen
    {
        [Inject]
        public IContentLoader m_contentLoader { protected get; set; }

        [Inject]
        public ISceneManager m_sceneManager { protected get; set; }

        private string m_textureName;
        private float m_width;
        private BelbedorTexture2D m_texture;
        private bool m_firstDraw;

        public bool FirstDraw { get { return m_firstDraw; } set { m_firstDraw = value; } }

        public PictureLoadingScreen(string texture, float width)
        {
            m_textureName = texture;
            m_width = width;
        }

        public void Initialize()
        {
            m_texture = m_contentLoader.LoadBelbedorTexture2D(m_textureName, "gui");
        }

        /// <summary>
        /// The picture does not change while loading.
        /// </summary>
        public void Update()
        {
        }

        /// <summary>
        /// The first Draw sets FirstDraw, which lets the game start loading once the picture is on
        /// screen.
        /// </summary>
        public void Draw()
        {
            m_sceneManager.StartBatch("default");
            m_sceneManager.DrawGuiSpriteByWidthCentered(m_texture, new Vector2(0.5f, 0.5f), m_width);
            m_sceneManager.EndBatch();

            m_firstDraw = true;
        }
    }
}
