/*
 * Draws the in-game HUD on a layout page: three voltage tanks, the current and best score,
 * remaining lives, the score multiplier and, during boss fights, an animated boss health bar.
 * GameLayoutPage must be set before Initialize, which looks up each named picture and text panel
 * on the page and loads the textures once. Every picture is placed through GetPictureRectangle,
 * which turns a layout picture's canvas centre and relative size into a pixel rectangle. Draw
 * renders the tanks and then calls DrawScore, DrawShips, DrawMultiplier and DrawBossBar in that
 * order, while BossBattle and BossHealth are set from outside between frames.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SyveRa;


namespace LorraDor
{
    public class HudRenderer
    {
        #region injection

        [Inject]
        public ITextRenderer m_textRenderer { private get; set; }

        [Inject]
        public Scoring m_scoring { private get; set; }

        [Inject]
        public IContentLoader m_contentLoader { private get; set; }

        [Inject]
        public ISystemInfo m_systemInfo { private get; set; }

        [Inject]
        public IGameTime m_gameTime { private get; set; }

        [Inject]
        public ISceneManager m_sceneManager { private get; set; }

        [Inject]
        public Player m_player { private get; set; }

        [Inject]
        public BulletManager m_bulletManager { private get; set; }

        [Inject]
        public FacebookManager m_facebookManager { private get; set; }

        [Inject]
        public DataProxy m_dataProxy { private get; set; }

        #endregion


        LayoutPage m_levelLayout;


        LayoutPicture m_voltageBar1Layout;
        LayoutPicture m_voltageBar2Layout;
        LayoutPicture m_voltageBar3Layout;

        LayoutPicture m_voltageBarFill1Layout;
        LayoutPicture m_voltageBarFill2Layout;
        LayoutPicture m_voltageBarFill3Layout;

        /// <summary>
        /// Four frames shown while a tank is full, with the frame index taken from level time in
        /// Draw.
        /// </summary>
        BelbedorTexture2D[] m_voltageTankAnimation;
        BelbedorTexture2D m_voltageTankEmpty;
        /// <summary>
        /// The fill texture is drawn in a rectangle cut down from the top, and the empty tank frame
        /// is then drawn over it.
        /// </summary>
        BelbedorTexture2D m_voltageTankFill;


        BelbedorTexture2D m_shipTexture;
        LayoutPicture m_shipLayout;


        StringBuilder m_stringBuilder;


        LayoutTextPanel m_scoreTextPanelLayout;



        /// <summary>
        /// When false, the boss bar is skipped and the ship row and multiplier move up by the bar's
        /// height.
        /// </summary>
        bool m_bossBattle;

        public bool BossBattle
        {
            get
            {
                return m_bossBattle;
            }

            set
            {
                m_bossBattle = value;
            }
        }


        /// <summary>
        /// Boss health as a 0..1 fraction that scales the bar width. m_prevBossHealth keeps the
        /// value seen by the previous DrawBossBar so a change can be detected.
        /// </summary>
        float m_bossHealth;
        float m_prevBossHealth;
        public float BossHealth
        {
            get
            {
                return m_bossHealth;
            }

            set
            {
                m_bossHealth = value;
            }
        }


        BelbedorTexture2D m_bossBarTextureGrid;

        /// <summary>
        /// Six frames cycling through images 1, 2, 3, 4, 3, 2, because entries 4 and 5 load the
        /// third and second images again. Index 3 is the resting frame.
        /// </summary>
        BelbedorTexture2D[] m_bossBarTextureBar;
        /// <summary>
        /// Four background frames cycled by level time.
        /// </summary>
        BelbedorTexture2D[] m_bossBarTextureBG;


        LayoutPicture m_bossBarLayout;
        LayoutPicture m_bossBarFillLayout;
        LayoutPicture m_bossBarBGLayout;

        LayoutPicture m_multiplierLayout;


        BelbedorTexture2D m_multiTexX;
        /// <summary>
        /// Digit textures indexed by digit value 0..9, drawn after the "x" texture.
        /// </summary>
        BelbedorTexture2D[] m_multiTex;

        public LayoutPage GameLayoutPage
        {
            get
            {
                return m_levelLayout;
            }

            set
            {
                m_levelLayout = value;
            }
        }


        /// <summary>
        /// Each lookup uses First, so a name missing from the layout throws
        /// InvalidOperationException. GameLayoutPage must already be assigned.
        /// </summary>
        public void Initialize()
        {
            m_voltageBar1Layout = m_levelLayout.Pictures.First((b) => { return b.Name == "voltage_bar_1"; });
            m_voltageBar2Layout = m_levelLayout.Pictures.First((b) => { return b.Name == "voltage_bar_2"; });
            m_voltageBar3Layout = m_levelLayout.Pictures.First((b) => { return b.Name == "voltage_bar_3"; });

            m_voltageBarFill1Layout = m_levelLayout.Pictures.First((b) => { return b.Name == "voltage_fill_1"; });
            m_voltageBarFill2Layout = m_levelLayout.Pictures.First((b) => { return b.Name == "voltage_fill_2"; });
            m_voltageBarFill3Layout = m_levelLayout.Pictures.First((b) => { return b.Name == "voltage_fill_3"; });


            m_voltageTankAnimation = new BelbedorTexture2D[4];
            m_voltageTankAnimation[0] = m_contentLoader.LoadBelbedorTexture2D("hud/voltage_tank_1", "gui");
            m_voltageTankAnimation[1] = m_contentLoader.LoadBelbedorTexture2D("hud/voltage_tank_2", "gui");
            m_voltageTankAnimation[2] = m_contentLoader.LoadBelbedorTexture2D("hud/voltage_tank_3", "gui");
            m_voltageTankAnimation[3] = m_contentLoader.LoadBelbedorTexture2D("hud/voltage_tank_4", "gui");

            m_voltageTankEmpty = m_contentLoader.LoadBelbedorTexture2D("hud/voltage_tank_empty_1", "gui");
            m_voltageTankFill = m_contentLoader.LoadBelbedorTexture2D("hud/voltage_tank_fill_1", "gui");


            m_shipTexture = m_contentLoader.LoadBelbedorTexture2D("hud/hud_ship_1", "gui");
            m_shipLayout = m_levelLayout.Pictures.First((b) => { return b.Name == "ship"; });


            m_bossBarTextureGrid = m_contentLoader.LoadBelbedorTexture2D("hud/hud_boss_health_grid_1", "gui");
            m_bossBarTextureBar = new BelbedorTexture2D[6];
            m_bossBarTextureBar[0] = m_contentLoader.LoadBelbedorTexture2D("hud/hud_boss_health_bar_1", "gui");
            m_bossBarTextureBar[1] = m_contentLoader.LoadBelbedorTexture2D("hud/hud_boss_health_bar_2", "gui");
            m_bossBarTextureBar[2] = m_contentLoader.LoadBelbedorTexture2D("hud/hud_boss_health_bar_3", "gui");
            m_bossBarTextureBar[3] = m_contentLoader.LoadBelbedorTexture2D("hud/hud_boss_health_bar_4", "gui");
            m_bossBarTextureBar[4] = m_contentLoader.LoadBelbedorTexture2D("hud/hud_boss_health_bar_3", "gui");
            m_bossBarTextureBar[5] = m_contentLoader.LoadBelbedorTexture2D("hud/hud_boss_health_bar_2", "gui");

            m_bossBarTextureBG = new BelbedorTexture2D[4];
            m_bossBarTextureBG[0] = m_contentLoader.LoadBelbedorTexture2D("hud/hud_health_bg_1", "gui");
            m_bossBarTextureBG[1] = m_contentLoader.LoadBelbedorTexture2D("hud/hud_health_bg_2", "gui");
            m_bossBarTextureBG[2] = m_contentLoader.LoadBelbedorTexture2D("hud/hud_health_bg_3", "gui");
            m_bossBarTextureBG[3] = m_contentLoader.LoadBelbedorTexture2D("hud/hud_health_bg_4", "gui");

            m_bossBarLayout = m_levelLayout.Pictures.First((b) => { return b.Name == "boss_bar"; });
            m_bossBarFillLayout = m_levelLayout.Pictures.First((b) => { return b.Name == "boss_bar_fill"; });
            m_bossBarBGLayout = m_levelLayout.Pictures.First((b) => { return b.Name == "boss_bar_bg"; });

            m_bossBattle = false;


            m_multiplierLayout = m_levelLayout.Pictures.First((b) => { return b.Name == "multiplier"; });

            m_multiTexX = m_contentLoader.LoadBelbedorTexture2D("hud/hud_multi_x", "gui");
            m_multiTex = new BelbedorTexture2D[10];
            m_multiTex[0] = m_contentLoader.LoadBelbedorTexture2D("hud/hud_multi_0", "gui");
            m_multiTex[1] = m_contentLoader.LoadBelbedorTexture2D("hud/hud_multi_1", "gui");
            m_multiTex[2] = m_contentLoader.LoadBelbedorTexture2D("hud/hud_multi_2", "gui");
            m_multiTex[3] = m_contentLoader.LoadBelbedorTexture2D("hud/hud_multi_3", "gui");
            m_multiTex[4] = m_contentLoader.LoadBelbedorTexture2D("hud/hud_multi_4", "gui");
            m_multiTex[5] = m_contentLoader.LoadBelbedorTexture2D("hud/hud_multi_5", "gui");
            m_multiTex[6] = m_contentLoader.LoadBelbedorTexture2D("hud/hud_multi_6", "gui");
            m_multiTex[7] = m_contentLoader.LoadBelbedorTexture2D("hud/hud_multi_7", "gui");
            m_multiTex[8] = m_contentLoader.LoadBelbedorTexture2D("hud/hud_multi_8", "gui");
            m_multiTex[9] = m_contentLoader.LoadBelbedorTexture2D("hud/hud_multi_9", "gui");



            // Cleared and reused for each score string in DrawScore.
            m_stringBuilder = new StringBuilder(32);

            m_scoreTextPanelLayout = m_levelLayout.TextPanels.First((b) => { return b.Name == "score_text"; });
        }

        /// <summary>
        /// Position is the picture's centre in canvas space and Size is a fraction of the game
        /// screen size. For example, on a 1280x720 screen, size (0.1, 0.05) centred at (640, 360)
        /// gives the rectangle (576, 342, 128, 36).
        /// </summary>
        Rectangle GetPictureRectangle(LayoutPicture layout)
        {
            Vector2 pos = m_systemInfo.GameCanvasToScreen(layout.Position);
            Vector2 size = m_systemInfo.GameScreenSize * layout.Size;
            Rectangle rec = new Rectangle((int)(pos.X - size.X * 0.5f), (int)(pos.Y - size.Y * 0.5f), (int)size.X, (int)size.Y);

            return rec;
        }

        void DrawShips()
        {
            Int32 lives = m_player.Lives;

            if (lives > 0)
            {
                Rectangle rec = GetPictureRectangle(m_shipLayout);
              
                if (!m_bossBattle)
                {
                    // Moves the row up by the boss bar's height in pixels, rounded, while no boss
                    // bar is shown.
                    rec.Y -= (Int32)(m_bossBarLayout.Size.Y * m_systemInfo.GameScreenSize.Y + 0.5f);
                }

                
                // Draws one ship per life, left to right, with a gap of 1% of the screen width
                // after each. For example, 40 px ships on a 1280 px screen step by 40 + 12 = 52
                // px.
                for (Int32 i = 0; i < lives; i++)
                {
                    m_sceneManager.GetSpriteBatch().Draw(m_shipTexture, rec, Color.White);
                    rec.X += rec.Width + (Int32)(0.01f * m_systemInfo.GameScreenSize.X);
                }
            }
        }

        void DrawMultiplier()
        {
            Int32 multiplier = m_scoring.MultiplierCount;

            String mult = multiplier.ToString();

            Rectangle rec = GetPictureRectangle(m_multiplierLayout);
            
            if (!m_bossBattle)
            {
                // Same upward shift as in DrawShips.
                rec.Y -= (Int32)(m_bossBarLayout.Size.Y * m_systemInfo.GameScreenSize.Y + 0.5f);
            }

            m_sceneManager.GetSpriteBatch().Draw(m_multiTexX, rec, Color.White);

            // The "x" and the digits all use rectangles of the same size. Each glyph moves the pen
            // by the rectangle width times that glyph's atlas source width over its texture Width,
            // so narrow glyphs sit closer together.
            Single inc = (Single)m_multiTexX.AtlasStruct.SourceRectangle.Width / (Single)m_multiTexX.Width;

            for (Int32 i = 0; i < mult.Length; i++)
            {
                // Each character of the decimal string is a digit 0..9 that indexes m_multiTex.
                // For example, multiplier 12 draws x, 1, 2.
                Int32 num = Int32.Parse(mult[i].ToString());

                rec.X += (Int32)(rec.Width * inc + 0.5f);
                m_sceneManager.GetSpriteBatch().Draw(m_multiTex[num], rec, Color.White);

                inc = (Single)m_multiTex[num].AtlasStruct.SourceRectangle.Width / (Single)m_multiTex[num].Width;
            }

        }

        void DrawBossBar()
        {
            if (m_bossBattle)
            {
                Boolean flash = false;

                // A change in BossHealth since the previous draw turns on the animated bar frames
                // for this frame.
                if (m_prevBossHealth != m_bossHealth)
                {
                    flash = true;
                }

                m_prevBossHealth = m_bossHealth;

                Rectangle rec = GetPictureRectangle(m_bossBarBGLayout);
                // Both frame indices advance once per 50 units of level time: the background
                // cycles through 4 frames and the bar through 6.
                Int32 bgTexture = (Int32)(m_gameTime.GetLevelTime() / 50.0f) % 4;
                Int32 barTexture = (Int32)(m_gameTime.GetLevelTime() / 50.0f) % 6;

                if (!flash)
                {
                    // With no change, the bar holds its resting frame.
                    barTexture = 3;
                }

                m_sceneManager.GetSpriteBatch().Draw(m_bossBarTextureBG[bgTexture], rec, Color.White);

                rec = GetPictureRectangle(m_bossBarFillLayout);
                // The fill width scales with health and is rounded, keeping the left edge. For
                // example, a 400 px fill at 0.25 health is 100 px wide.
                rec.Width = (Int32)(rec.Width * m_bossHealth + 0.5f);
                m_sceneManager.GetSpriteBatch().Draw(m_bossBarTextureBar[barTexture], rec, Color.White);

                rec = GetPictureRectangle(m_bossBarLayout);
                // The grid is drawn last so it lies over the background and the fill.
                m_sceneManager.GetSpriteBatch().Draw(m_bossBarTextureGrid, rec, Color.White);
            }
        }

        public void DrawScore()
        {
            m_stringBuilder.Clear();
            // ToScore writes the formatted total into the cleared builder.
            m_stringBuilder.ToScore(m_scoring.TotalScore);
            Color col = new Color(226, 203, 75);
            Vector2 pos = m_systemInfo.GameCanvasPositionToGui(m_scoreTextPanelLayout.Position);
            m_textRenderer.SetFont("scoringFont");
            m_textRenderer.DrawText(m_stringBuilder.ToString(), pos, col);

            Int64 score = m_dataProxy.GetHighscoreArcade();
            m_stringBuilder.Clear();
            m_stringBuilder.ToScore((Int32)score);
            // The best score uses the same row as the current score, moved to horizontal position
            // 0.55 in GUI coordinates.
            pos.X = 0.55f;
            m_textRenderer.DrawText(m_stringBuilder.ToString(), pos, col);
            // Resets the font so later text uses the default font.
            m_textRenderer.SetFont("defaultFont");
        }

        public void Draw()
        {
            Single voltage = m_scoring.GetVoltageFill();

            // Tank animation frame shared by all three tanks, advancing every 66.6 units of level
            // time and cycling through 4 frames.
            Int32 anim = (Int32)(m_gameTime.GetLevelTime() / 66.6f) % 4;

            Color white = Color.White;

            // Each tank covers one third of the 0..1 voltage fill. For example, voltage 0.5 shows
            // tank 1 full and animated, tank 2 half filled and tank 3 empty.
            Single d = (1.0f / 3.0f);
            Single d2 = (2.0f / 3.0f);

            if (voltage >= d)
            {
                m_sceneManager.GetSpriteBatch().Draw(m_voltageTankAnimation[anim], GetPictureRectangle(m_voltageBar1Layout), white);
            }
            else
            {
                // The fill rectangle keeps its bottom edge: height shrinks by f and Y moves down
                // by the amount removed. For example, height 90 at f = 0.5 becomes 45 and starts
                // 45 px lower.
                Single f = voltage / d;

                Rectangle rec = GetPictureRectangle(m_voltageBarFill1Layout);
                Int32 h = rec.Height;
                rec.Height = (Int32)(h * f);
                rec.Y += (h - rec.Height);

                m_sceneManager.GetSpriteBatch().Draw(m_voltageTankFill, rec, white);
                // The empty frame is drawn after the fill so it lies over it.
                m_sceneManager.GetSpriteBatch().Draw(m_voltageTankEmpty, GetPictureRectangle(m_voltageBar1Layout), white);
            }


            if (voltage >= d2)
            {
                m_sceneManager.GetSpriteBatch().Draw(m_voltageTankAnimation[anim], GetPictureRectangle(m_voltageBar2Layout), white);
            }
            else
            {
                // Strictly above one third, so at exactly 1/3 tank 2 shows no fill.
                if (voltage > d)
                {
                    // Voltage is shifted into this tank's third before scaling to 0..1.
                    Single f = (voltage - d) / d;

                    Rectangle rec = GetPictureRectangle(m_voltageBarFill2Layout);
                    Int32 h = rec.Height;
                    rec.Height = (Int32)(h * f);
                    rec.Y += (h - rec.Height);

                    m_sceneManager.GetSpriteBatch().Draw(m_voltageTankFill, rec, white);
                }

                m_sceneManager.GetSpriteBatch().Draw(m_voltageTankEmpty, GetPictureRectangle(m_voltageBar2Layout), white);
            }

            // The third tank animates only at exactly 1.0; any lower value shows a partial or
            // empty tank.
            if (voltage == 1.0f)
            {
                m_sceneManager.GetSpriteBatch().Draw(m_voltageTankAnimation[anim], GetPictureRectangle(m_voltageBar3Layout), white);
            }
            else
            {
                if (voltage > d2)
                {
                    Single f = (voltage - d2) / d;

                    Rectangle rec = GetPictureRectangle(m_voltageBarFill3Layout);
                    Int32 h = rec.Height;
                    rec.Height = (Int32)(h * f);
                    rec.Y += (h - rec.Height);

                    m_sceneManager.GetSpriteBatch().Draw(m_voltageTankFill, rec, white);
                }

                m_sceneManager.GetSpriteBatch().Draw(m_voltageTankEmpty, GetPictureRectangle(m_voltageBar3Layout), white);
            }

            // The order matters: DrawShips and DrawMultiplier read m_bossBattle, and DrawBossBar
            // also updates m_prevBossHealth for the next frame.
            DrawScore();
            DrawShips();
            DrawMultiplier();
            DrawBossBar();
        }
    }
}
