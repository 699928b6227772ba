/*
 * Loads the game in one synchronous pass. LoadGameData sets up the proxies, fits the game area to
 * the screen, and picks the layout profile for the nearest of several screen aspect ratios. It
 * then registers render batches and fonts, and prepares the loading screen, highscores, sequence
 * templates and the menu state before marking itself finished.
 */
using System;
using SyveRa;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Linq;

namespace LorraDor
{
    public class GameLoader : IGameLoader
    {
        /// <summary>
        /// Set true near the end of LoadGameData, before the purchase manager is set up; since the
        /// call is synchronous, callers only see it after the whole method returns.
        /// </summary>
        private bool m_hasFinished;

        [Inject]
        public MenuState m_startState { private get; set; }

        [Inject]
        public IGameStateManager m_stateManager { private get; set; }

        [Inject]
        public IGameDataLoader m_gameDataLoader { private get; set; }

        [Inject]
        public ISequenceFactory m_sequenceFactory { private get; set; }

        [Inject]
        public ISoundManager m_soundManager { private get; set; }

        [Inject]
        public IBackgroundManager m_backgroundManager { private get; set; }

        [Inject]
        public IContentLoader m_contentLoader { protected get; set; }

        [Inject]
        public ITextRenderer m_textRenderer { private get; set; }

        [Inject]
        public ISceneManager m_sceneManager { private get; set; }

        [Inject]
        public ISystemInfo m_systemInfo { private get; set; }

        [Inject]
        public DataProxy m_dataProxy { private get; set; }

        [Inject]
        public ControlInput m_controlInput { private get; set; }

        [Inject]
        public RunnerParameterProxy m_runnerParamterProxy { protected get; set; }

        [Inject]
        public LevelLoadingScreen m_loadingScreen { protected get; set; }

        [Inject]
        public HighscoreManager m_highscoreManager { private get; set; }

        [Inject]
        public ITextureAtlasManager m_textureAtlasManager { protected get; set; }

        [Inject]
        public ISequenceTemplateManager m_sequenceTemplateManager { private get; set; }

        [Inject]
        public ISysIndependent m_sysIndependent { protected get; set; }

        [Inject]
        public IPurchaseManager m_purchaseManager { protected get; set; }

        public bool HasFinished()
        {
            return m_hasFinished;
        }

        /// <summary>
        /// LoadGameData runs in one go, so there is nothing to step or draw while it loads.
        /// </summary>
        public void Update()
        {
        }

        public void Draw()
        {
        }

        public void LoadGameData()
        {
            m_runnerParamterProxy.Initialize();

            m_dataProxy.Initialize();

            // Must follow m_dataProxy.Initialize, because SetupScreenSize reads the save-area
            // flag. It also sets GameScreenHeight, which the save-area rectangle below relies on.
            SetupScreenSize();

            // Load layout profiles

            m_hasFinished = false;

            string path = "scripts/layout.xml";
            XDocument doc = m_contentLoader.LoadDataFile(path);
            LayoutProfile gameCanvasProfile = new LayoutProfile();
            // The game canvas profile is parsed from the same file, separately from the
            // device-specific layout chosen below.
            gameCanvasProfile.Parse(doc.Element("TgexLayout"), "game_canvas");
            m_contentLoader.GameCanvasLayoutProfile = gameCanvasProfile;

            LayoutProfile layout = new LayoutProfile();

            // Casting before dividing keeps this from becoming integer division.
            float ratio = (float)m_systemInfo.Width / m_systemInfo.Height;
            // ScreenRatios entries are inverted before comparing. Index 0 is the starting guess,
            // then indices 1, 5, 2 and 6 are tried in that order; a tie keeps the earlier one,
            // since only a strictly smaller error wins.
            float nearestRatio = (1.0f / SystemInfo.ScreenRatios[0]);
            float nearestRatioError = Math.Abs(nearestRatio - ratio);

            float iphon4ratio = (1.0f / SystemInfo.ScreenRatios[1]);
            CompareAndSetRatio(ratio, ref nearestRatio, ref nearestRatioError, iphon4ratio);

            float iphon5Ratio = (1.0f / SystemInfo.ScreenRatios[5]);
            CompareAndSetRatio(ratio, ref nearestRatio, ref nearestRatioError, iphon5Ratio);

            float wxga800Ratio = (1.0f / SystemInfo.ScreenRatios[2]);
            CompareAndSetRatio(ratio, ref nearestRatio, ref nearestRatioError, wxga800Ratio);

            float wxga720Ratio = (1.0f / SystemInfo.ScreenRatios[6]);
            CompareAndSetRatio(ratio, ref nearestRatio, ref nearestRatioError, wxga720Ratio);

            // Exact float equality works here because nearestRatio was assigned from these same
            // variables. If index 0 stays nearest, the default profile is used.
            if (nearestRatio == iphon4ratio)
            {
                layout.Parse(doc.Element("TgexLayout"), "IPHONE4");
            }
            else if (nearestRatio == iphon5Ratio)
            { 
                layout.Parse(doc.Element("TgexLayout"), "IPHONE5");
            }
            else if (nearestRatio == wxga800Ratio)
            {
                layout.Parse(doc.Element("TgexLayout"), "WXGA800");
            }
            else if (nearestRatio == wxga720Ratio)
            {
                layout.Parse(doc.Element("TgexLayout"), "WXGA720");
            }
            else
            {
                layout.Parse(doc.Element("TgexLayout"), "default");
            }

            m_contentLoader.LayoutProfile = layout;

            // add render batches
            m_sceneManager.AddRenderBatch("sorted", SpriteSortMode.FrontToBack, BlendState.NonPremultiplied, 32, 512);
            m_sceneManager.AddRenderBatch("deferred", SpriteSortMode.Deferred, BlendState.NonPremultiplied, 4, 512);
            m_sceneManager.AddRenderBatch("particle_deferred", SpriteSortMode.Texture, BlendState.NonPremultiplied, 1, 1024);
            m_sceneManager.AddRenderBatch("particle_additive", SpriteSortMode.Texture, BlendState.Additive, 1, 1024);
            m_sceneManager.AddRenderBatch("gui", SpriteSortMode.Deferred, BlendState.NonPremultiplied, 32, 256);

            // Fonts

            m_contentLoader.ContentSourcePath = "../../../../LorraDorContent/";
			// Each size is set on whichever font is active right after each registration.
			m_textRenderer.RegisterFont(m_contentLoader.LayoutProfile.GetResource("defaultFont"), "defaultFont");
			m_textRenderer.GetActiveFont().Size = 0.8f;

            m_textRenderer.RegisterFont("fonts/scoring", "scoringFont");
			m_textRenderer.GetActiveFont().Size = 1.0f;

            // Load loading screen
            m_loadingScreen.Initialize(layout.GetPage("loading_screen"), layout);

            // Highscore
            m_highscoreManager.Initialize();
            m_highscoreManager.RequestGlobalHighscore(GameMode.Arcade);
            m_highscoreManager.RequestGlobalHighscore(GameMode.Casual);

            // Sequence Templates

			m_sequenceTemplateManager.ReadTemplateFile("scripts/sequence_templates.xml");

            // On screens not exactly 3:4, the save area covers the full GUI width below the game
            // screen: a 720×1280 GUI with a 960-high game screen gives (0, 960, 720, 320).
            if (ratio != 0.75f)
            {
                Rectangle rect = new Rectangle();
                rect.X = 0;
                rect.Y = m_systemInfo.GameScreenHeight;
                rect.Width = m_systemInfo.GuiScreenWidth;
                rect.Height = m_systemInfo.GuiScreenHeight - m_systemInfo.GameScreenHeight;

                m_dataProxy.SaveAreaRect = rect;
            }

            m_startState.Initialize(layout.GetPage("menu"), layout);

            m_stateManager.AddState(m_startState);

            m_hasFinished = true;


            m_purchaseManager.Initialize();

            m_sysIndependent.AndroidPlayStoreUri = "market://details?id=lorrador.lorrador";
        }

        /// <summary>
        /// Replaces the nearest ratio only on a strictly smaller error; the last parameter is any
        /// candidate ratio, not just the one its name suggests.
        /// </summary>
        private static void CompareAndSetRatio(float ratio, ref float nearestRatio, ref float nearestRatioError, float iphon4ratio)
        {
            float error = Math.Abs(iphon4ratio - ratio);
            if (error < nearestRatioError)
            {
                nearestRatioError = error;
                nearestRatio = iphon4ratio;
            }
        }

        public void SetupScreenSize()
        {
            // In landscape, the game area takes the full height at 3:4: a 1280×720 screen gives a
            // 540×720 game area and an X offset of 370.
            if (m_systemInfo.GuiScreenWidth > m_systemInfo.GuiScreenHeight)
            {
                //current unsupported resolution. We just do an adaption
                m_systemInfo.GameScreenHeight = m_systemInfo.GuiScreenHeight;
                m_systemInfo.GameScreenWidth = (int)(m_systemInfo.GameScreenHeight * 3.0f / 4.0f);
            }
            else if (m_systemInfo.GuiScreenRatio() == 0.75f)
            {
                // 3:4 aspect ratio
                if (m_dataProxy.GetSaveArea())
                {
                    // Only with the save area enabled is the game area shrunk to 75%: 768×1024
                    // becomes 576×768. Otherwise the current game size is kept.
                    m_systemInfo.GameScreenWidth = (int)(m_systemInfo.GuiScreenWidth * 0.75f);
                    m_systemInfo.GameScreenHeight = (int)(m_systemInfo.GuiScreenHeight * 0.75f);
                }
            }
            else
            {
                // 9:16 aspect ratio
                m_systemInfo.GameScreenWidth = m_systemInfo.GuiScreenWidth;
                // Height is set at 4:3 of the width: a width of 720 gives 960.
                m_systemInfo.GameScreenHeight = (int)(m_systemInfo.GameScreenWidth * 4.0f / 3.0f);
            }

            // Integer division happens before the Vector2 is built, so an odd width difference
            // loses half a pixel.
            m_systemInfo.GameScreenOffset = new Vector2((m_systemInfo.GuiScreenWidth - m_systemInfo.GameScreenWidth) / 2, 0.0f);


        }      	
    }
}
