/*
 * Runs one arcade level: it loads a level script, steps the gameplay systems each frame, draws the
 * scene and HUD, and hands control to named sub-states for waiting, pause, tutorial, game over,
 * level finish and game completion. A load is requested through TriggerLoadLevel or
 * TriggerLoadNextLevel, which only set flags. Draw then renders the loading screen once and clears
 * the wait flag, and the following Update performs the actual load. While the level loader reports
 * it is not done, Update returns early and Draw keeps showing progress, and FinishLoading then
 * picks the first sub-state. Gameplay updates, collision, death, boss and finish checks run only
 * while no blocking sub-state is active.
 */
using System;
using System.Collections.Generic;
using SyveRa;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LorraDor
{
    /// <summary>
    /// Also exposes level data through ILevelData. The injected members below are written from
    /// outside and only read inside, so each one is unusable until it has been set.
    /// </summary>
    public class LevelState : GameState, ILevelData
    {
        [Inject]
        public Player m_player { private get; set; }

        [Inject]
        public LaserCollision m_laserCollision{ private get; set; }

        [Inject]
        public IGlobalProperties m_globalProperties { private get; set; }

        [Inject]
        public IEntityRepository m_entityRepository { private get; set; }

        [Inject]
        public ISequenceFactory m_sequenceFactory { private get; set; }

        [Inject]
        public ISequenceManager m_sequenceManager { protected get; set; }

        [Inject]
        public BulletManager m_bulletManager { private get; set; }

        [Inject]
        public IGraphicsDeviceWrapper m_graphicWrapper { private get; set; }

        [Inject]
        public IFramerateDisplay m_framerateDisplay { private get; set; }

        [Inject]
        public IGameTime m_gameTime { private get; set; }

        [Inject]
        public ISoundManager m_soundManager { private get; set; }

        [Inject]
        public IGameDataLoader m_gameDataLoader { private get; set; }

        [Inject]
        public BulletFormulaReleaseEvaluator m_bulletFormulaReleaseEvaluator { private get; set; }

        [Inject]
        public IEffectManager m_effectManager { private get; set; }

        [Inject]
        public ISystemInfo m_systemInfo { private get; set; }

        [Inject]
        public ArcadeTutorialState m_tutorialState { private get; set; }

        [Inject]
        public ISequenceTemplateManager m_sequenceTemplateManager { private get; set; }

        [Inject]
        public VoltageItemManager m_droppedItemManager { private get; set; }

        [Inject]
        public VoltageItemMover m_droppedItemMover { private get; set; }

        [Inject]
        public AttackStateManager m_attackStateManager { private get; set; }

        [Inject]
        public Scoring m_scoring { private get; set; }

        [Inject]
        public ITouchInput m_touchInput { private get; set; }

        [Inject]
        public ISongManager m_songManager { private get; set; }

        [Inject]
        public ILogger m_logger { private get; set; }

        [Inject]
        public ITextureAtlasManager m_textureAtlasManager { private get; set; }

        [Inject]
        public MultiplierRenderer m_multiplierRenderer { private get; set; }

        [Inject]
        public MultiplierManager m_multiplierManager{ private get; set; }

        [Inject]
        public ICollisionMapManager m_collisionMapManager { private get; set; }

        [Inject]
        public IRankManager m_rankManager { private get; set; }

        [Inject]
        public LevelLoader m_levelLoader { private get; set; }

        [Inject]
        public LevelWaitStartState m_levelWaitStartState { private get; set; }

        [Inject]
        public LevelGameOverState m_levelGameOverState { private get; set; }

        [Inject]
        public LevelFinishState m_levelFinishState { private get; set; }

        [Inject]
        public GameCompleteScreenState m_gameCompleteState { private get; set; }
        
        [Inject]
        public LevelPauseState m_levelPauseState { private get; set; }

        [Inject]
        public CollisionSpriteManager m_collisionSpriteManager { private get; set; }

        [Inject]
        public HudRenderer m_hudRenderer { private get; set; }

        [Inject]
        public ITextRenderer m_textRenderer { private get; set; }

        [Inject]
        public ExtraItemManager m_extraItemManager { private get; set; }

        [Inject]
        public LaserWrapper m_laserWrapper { private get; set; }

        [Inject]
        public DataProxy m_dataProxy { private get; set; }

        [Inject]
        public LevelLoadingScreen m_loadingScreen { protected get; set; }

        private string m_levelFilename;
        /// <summary>
        /// Written by LoadNextLevel from the level map before the next level is loaded.
        /// </summary>
        public string LevelFilename
        {
            get
            {
                return m_levelFilename;
            }
            set
            {
                m_levelFilename = value;
            }
        }

        private int m_levelNumber;
        public int LevelNumber
        {
            get
            {
                return m_levelNumber;
            }
            set
            {
                m_levelNumber = value;
            }
        }

        /// <summary>
        /// Rectangle that Draw stretches the save-area mask into when the save-area setting is off.
        /// Initialize copies it from DataProxy on screens whose ratio is not 0.75, or it is set
        /// from outside through the write-only property.
        /// </summary>
        private Rectangle? m_saveAreaRect = null;
        public Rectangle? SaveAreaRect
        {
            set
            {
                m_saveAreaRect = value;
            }
        }

        private TouchRectButton m_pauseButton;
        private BelbedorTexture2D m_saveAreaMask;

        /// <summary>
        /// Pending load requests; while either is set, Update does nothing else and Draw shows only
        /// the loading screen.
        /// </summary>
        private bool m_triggerLoadLevel;
        private bool m_triggerLoadNextLevel;
        /// <summary>
        /// Starts true so that a pending load waits until Draw has rendered the loading screen
        /// once. Draw clears it, and the next Update then performs the load.
        /// </summary>
        private bool m_loadLevelWaitRenderLoadingScreen = true;

        /// <summary>
        /// Enemy shown flickering and exploding this frame. Update resets it to null at the start
        /// of each gameplay step, so it has to be set again every frame to keep the effect running.
        /// </summary>
        private IDynamicEntity2D m_hitEnemy;
        public IDynamicEntity2D HitEnemy
        {
            get
            {
                return m_hitEnemy;
            }
            set
            {
                m_hitEnemy = value;
            }
        }
        
        /// <summary>
        /// State for DrawHitFlicker: the enemy handled last time, the level times of the next
        /// flicker toggle and the next small explosion, and whether the hit colour is currently
        /// shown.
        /// </summary>
        private IDynamicEntity2D m_lastHitEnemy;
        private float m_nextFlicker;
        private float m_nextExplosion;
        private bool m_hitFlicker;

        private bool m_endBossPhase;
        public bool EndBossPhase
        {
            get
            {
                return m_endBossPhase;
            }
            set
            {
                m_endBossPhase = value;
            }
        }

        /// <summary>
        /// Only read once EndBossPhase is true, when CheckLevelFinishCondition tests its Dead flag,
        /// so it has to be set before the phase is switched on.
        /// </summary>
        private IDynamicEntity m_endBossEntity;
        public IDynamicEntity EndBossEntity
        {
            get
            {
                return m_endBossEntity;
            }
            set
            {
                m_endBossEntity = value;    
            }
        }

        private bool m_endBossKilled;
        public bool EndBossKilled
        {
            get
            {
                return m_endBossKilled;
            }
            set
            {
                m_endBossKilled = value;
            }
        }

        /// <summary>
        /// Level time at which the boss was first found dead; the level finishes once level time
        /// passes this plus 3000.
        /// </summary>
        private float m_endBossKillTime;

        /// <summary>
        /// True until Initialize runs; LoadLevel calls Load instead of ReLoad while it is still
        /// true.
        /// </summary>
        public bool m_firstStart;

        /// <summary>
        /// Maps level number to script path for LoadNextLevel. Levels 1 to 3 are filled in the
        /// constructor, and TriggerLoadNextLevel switches to game completion on reaching 4, so
        /// advancing from level 3 ends the game instead of looking up a fourth entry.
        /// </summary>
        private Dictionary<int, string> m_levelNameMap;
        public Dictionary<int, string> LevelNameMap
        {
            get
            {
                return m_levelNameMap;
            }
            set
            {
                m_levelNameMap = value;
            }
        }

        /// <summary>
        /// Reset to 0 whenever level 1 is loaded.
        /// </summary>
        private int m_continues;
        public int Continues
        {
            get
            {
                return m_continues;
            }
            set
            {
                m_continues = value;
            }
        }

        /// <summary>
        /// Carries collected voltage across a level change. LoadNextLevel stores it and sets the
        /// flag, FinishLoading writes it back once loading is done, and TriggerLoadLevel clears the
        /// flag so a restart does not restore it.
        /// </summary>
        private bool m_valueFromPreviousLevel;
        private int m_voltageFromPreviousLevel;
        
        public LevelState()
        {
            m_firstStart = true;
            m_hitEnemy = null;
            m_endBossPhase = false;
            m_endBossKilled = false;
            m_levelNameMap = new Dictionary<int, string>();
            m_levelNameMap.Add(1, "scripts/voltage.xml");
            m_levelNameMap.Add(2, "scripts/voltage_lv_2.xml");
            m_levelNameMap.Add(3, "scripts/voltage_lv_3.xml");
        }

        /// <summary>
        /// Fits a 3:4 portrait game area into the GUI screen and centres it horizontally. A
        /// landscape 1024x768 GUI gives height 768 and width 576. A GUI whose ratio is exactly
        /// 0.75, such as 768x1024 in that branch, uses the full screen, or 576x768 when the save
        /// area is on. Any other portrait GUI keeps its width and gets height width*4/3, so a width
        /// of 640 gives 853.
        /// </summary>
        public void SetupScreenSize()
        {
            if(m_systemInfo.GuiScreenWidth > m_systemInfo.GuiScreenHeight)
            {
                m_systemInfo.GameScreenHeight = m_systemInfo.GuiScreenHeight;
                m_systemInfo.GameScreenWidth = (int) ( m_systemInfo.GameScreenHeight * 3.0f/ 4.0f);
            }
            else if(m_systemInfo.GuiScreenRatio() == 0.75f)
            {
                if(m_dataProxy.GetSaveArea())
                {
                    m_systemInfo.GameScreenWidth = (int) ( m_systemInfo.GuiScreenWidth * 0.75f);
                    m_systemInfo.GameScreenHeight = (int) ( m_systemInfo.GuiScreenHeight * 0.75f);
                }
                else 
                {
                    m_systemInfo.GameScreenWidth = m_systemInfo.GuiScreenWidth;
                    m_systemInfo.GameScreenHeight = m_systemInfo.GuiScreenHeight;
                }
                 
            }      
            else
            {
                m_systemInfo.GameScreenWidth = m_systemInfo.GuiScreenWidth;
                m_systemInfo.GameScreenHeight = (int) ( m_systemInfo.GameScreenWidth * 4.0f/ 3.0f);
            }
            // The spare width is halved with integer division, e.g. (1024-576)/2 = 224 or
            // (768-576)/2 = 96; the vertical offset is always 0.
            m_systemInfo.GameScreenOffset = new Vector2((float)((m_systemInfo.GuiScreenWidth - m_systemInfo.GameScreenWidth)/ 2), 0.0f);
        }
        
        /// <summary>
        /// Builds the pause button from the "level" layout page, loads the save-area mask and hands
        /// the "hud" page to the HUD renderer. It then registers the collision property names and
        /// initializes each sub-state with this level as its owner before adding it.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            LayoutPage levelPage = m_contentLoader.LayoutProfile.Pages.First(p=>p.Name=="level");
            LayoutButton pauseButtonLayout = (LayoutButton) levelPage.Buttons.First(b=>((LayoutPicture)b).Name=="pause");
            m_pauseButton = new TouchRectButton(pauseButtonLayout, m_contentLoader.LayoutProfile, m_contentLoader, m_systemInfo, m_touchInput);

            // On 0.75-ratio screens a separate mask resource is loaded and m_saveAreaRect is left
            // as it is, so Draw shows that mask only through the save-area setting.
            if(m_systemInfo.GuiScreenRatio() == 0.75f)
            {
                m_saveAreaMask = m_contentLoader.LoadBelbedorTexture2D(m_contentLoader.LayoutProfile.GetResource("save_area_ipad"),"gui"); 
            }
            else
            {
                m_saveAreaMask = m_contentLoader.LoadBelbedorTexture2D(m_contentLoader.LayoutProfile.GetResource("save_area"), "gui");
                m_saveAreaRect = m_dataProxy.SaveAreaRect;
            }

            LayoutPage gameCanvasLayoutPage = m_contentLoader.GameCanvasLayoutProfile.Pages.First(p=>p.Name=="hud");
            m_hudRenderer.GameLayoutPage = gameCanvasLayoutPage;

            // "playerCollide" is what Update checks for player deaths; "bulletCollide" is only
            // registered here.
            m_collisionSpriteManager.RegisterCollideProp("bulletCollide");
            m_collisionSpriteManager.RegisterCollideProp("playerCollide");

            m_levelWaitStartState.Initialize(this);
            AddSubState(m_levelWaitStartState);
            m_levelGameOverState.Initialize(this);
            AddSubState(m_levelGameOverState);
            m_levelFinishState.Initialize(this);
            AddSubState(m_levelFinishState);
            m_gameCompleteState.Initialize(this);
            AddSubState(m_gameCompleteState);
            m_levelPauseState.Initialize(this);
            AddSubState(m_levelPauseState);
            m_tutorialState.Initialize(this);
            AddSubState(m_tutorialState);

            // Cleared here, so a later LoadLevel takes the ReLoad path unless the public flag is
            // set to true again from outside.
            m_firstStart = false;
        }

        public Vector2 GetPlayerPosition()
        {
            return m_player.GetPosition();
        }
        
        /// <summary>
        /// Loads at once, without the loading-screen handshake that TriggerLoadLevel goes through.
        /// </summary>
        public void ReloadLevelFromEditor()
        {
            LoadLevel();
        }

        /// <summary>
        /// Score is cleared, lives are set back to 2 (three more deaths before Lives drops below
        /// zero), and the attack state goes through its player-death handling.
        /// </summary>
        public void Continue()
        {
            m_scoring.Clear();
            m_player.Lives = 2;
            m_attackStateManager.PlayerDie();
        }

        /// <summary>
        /// Only requests a reload; the load itself happens in Update after Draw has rendered the
        /// loading screen once. Clearing m_valueFromPreviousLevel keeps FinishLoading from
        /// restoring voltage from an earlier level change.
        /// </summary>
        public void TriggerLoadLevel()
        {
            m_valueFromPreviousLevel = false;
            m_triggerLoadLevel = true;
            m_loadLevelWaitRenderLoadingScreen = true;
            m_loadingScreen.Reset();
        }

        /// <summary>
        /// Resets per-level state and starts the loader, which Update then polls until it reports
        /// done. Game time is paused and the active sub-state cleared, so neither gameplay nor a
        /// sub-state runs during loading.
        /// </summary>
        public void LoadLevel()
        {
            if(m_systemInfo.CurrentLevel == 1)
            {
                m_continues = 0;  
            }

            if(m_systemInfo.CurrentLevel == 1)
            {
                StatisticsTracker.LogEvent("StartArcadeLevel1");
            }
            else if(m_systemInfo.CurrentLevel == 2)
            {
                StatisticsTracker.LogEvent("StartArcadeLevel2");
            }
            else if(m_systemInfo.CurrentLevel == 3)
            {
                StatisticsTracker.LogEvent("StartArcadeLevel3");
            }

            // Recomputed on each load, so a changed save-area setting in DataProxy takes effect
            // with the next level.
            SetupScreenSize();

            m_nextFlicker = 0.0f;
            m_nextExplosion = 0.0f;

            m_endBossPhase = false;
            m_endBossKilled = false;

            m_gameTime.Pause();
            m_gameTime.OnLevelStart();
            m_activeSubState = null;
            if (m_firstStart)
            {
                m_firstStart = false;
                m_levelLoader.Load(this);
            }
            else
            {
                m_levelLoader.ReLoad(this);
            }
        }

        /// <summary>
        /// Advances CurrentLevel before anything is loaded. Reaching 4 shows GameComplete without
        /// setting a load flag; otherwise the next level is loaded in Update after the loading
        /// screen has been drawn once.
        /// </summary>
        public void TriggerLoadNextLevel()
        {
            m_loadingScreen.Reset();
            // Pre-increment: the level number is advanced even when the game completes.
            int currentLevel = ++m_systemInfo.CurrentLevel;
            if (currentLevel == 4)
            {
                SetSubState("GameComplete");
                return;
            }
            m_triggerLoadNextLevel = true;
            m_loadLevelWaitRenderLoadingScreen = true;    
        }

        /// <summary>
        /// Keeps score, multiplier count and lives across the unload and reload by reading them
        /// before UnLoad and writing them back after LoadLevel. Voltage is held in a field instead
        /// and written back in FinishLoading.
        /// </summary>
        private void LoadNextLevel()
        {
            m_valueFromPreviousLevel = true;
            m_levelFilename = m_levelNameMap[m_systemInfo.CurrentLevel];
            int currentScore = m_scoring.TotalScore;
            m_voltageFromPreviousLevel = m_scoring.SumCollectedVoltage;
            int multiplierCount = m_scoring.MultiplierCount;
            int lives = m_player.Lives;
            m_levelLoader.UnLoad();

            LoadLevel();
            m_scoring.TotalScore = currentScore;
            m_scoring.MultiplierCount = multiplierCount;
            m_player.Lives = lives;
            m_player.OnLevelStart();
        }
        
        /// <summary>
        /// Ends loading. It applies any voltage carried from the previous level, re-arms the
        /// loading-screen wait for the next request and clears the message dialog. It then shows
        /// the tutorial once on the first arcade start, or otherwise waits for the start.
        /// </summary>
        public void FinishLoading()
        {
            if (m_valueFromPreviousLevel)
            {
                m_scoring.SumCollectedVoltage = m_voltageFromPreviousLevel;      
            }
            m_valueFromPreviousLevel = false;
            m_loadLevelWaitRenderLoadingScreen = true;
            m_messageDialogState.Clear();
            if(m_dataProxy.GetArcadeFirstStart())
            {
                m_dataProxy.SetArcadeFirstStart(false);
                SetSubState("Tutorial");    
            }
            else
            {
                // Game time stays paused here until LevelStart resumes it.
                SetSubState("WaitStart");
                m_gameTime.Pause();
            }
        }

        /// <summary>
        /// Resumes game time and calls OnLevelStart on it again before starting the sequences and
        /// the music.
        /// </summary>
        public void LevelStart()
        {
            m_gameTime.Continue();
            m_gameTime.OnLevelStart();
            m_sequenceManager.OnStart();
            m_songManager.Play();
        }

        public override void OnStart()
        {
        }

        /// <summary>
        /// Stops sound and music and unloads the level when this state ends.
        /// </summary>
        public override void OnEnd()
        {
            m_songManager.Stop();
            m_soundManager.Stop();
            m_songManager.Pause();
            m_levelLoader.UnLoad();
        }

        /// <summary>
        /// When the app is deactivated during normal play, with no sub-state active, music and game
        /// time are paused and the pause sub-state is shown. An already active sub-state is left as
        /// it is.
        /// </summary>
        public override void OnDeactivated(object sender, EventArgs args)
        {
            base.OnDeactivated(sender, args);
            if (String.IsNullOrEmpty(m_activeSubState))
            {
                m_songManager.Pause();
                m_gameTime.Pause();
                SetSubState("Pause");
            }
        }

        /// <summary>
        /// Each frame does only one of three things: wait on a pending load, poll the loader, or
        /// step the level.
        /// </summary>
        public override void Update()
        {
            // A pending load blocks everything until Draw has cleared the wait flag; the load then
            // runs in this Update, which returns straight after.
            if (m_triggerLoadLevel)
            {
                if (!m_loadLevelWaitRenderLoadingScreen)
                {
                    m_triggerLoadLevel = false;
                    LoadLevel();
                }
                return;
            }

            if (m_triggerLoadNextLevel)
            {
                if (!m_loadLevelWaitRenderLoadingScreen)
                {
                    m_triggerLoadNextLevel = false;
                    LoadNextLevel();
                }
                return;
            }

            // Returns false while loading is in progress, and no gameplay runs until it reports
            // done.
            if (!m_levelLoader.Update())
            {
                return;
            }
            // Cleared each frame so that DrawHitFlicker only acts on an enemy set during this
            // frame.
            m_hitEnemy = null;
            bool pauseButtonPressed = m_pauseButton.IsPressed();
            // Gameplay runs only when none of the blocking sub-states is active; during WaitStart
            // only the sequences advance.
            if (m_activeSubState != "Pause" && m_activeSubState != "WaitStart" && m_activeSubState != "GameOver" && m_activeSubState != "LevelFinish" && m_activeSubState != "Tutorial" && m_activeSubState != "GameComplete")
            {
                // Gamepad Back, or a touch event while the pause button is pressed, pauses the
                // game; the systems below still update for the rest of this frame.
                if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed || ( pauseButtonPressed && m_touchInput.TouchEvent) )
                {
                    SetSubState("Pause");
                }
                m_attackStateManager.Update();
                m_sequenceManager.Update();
                m_collisionSpriteManager.Update();
                m_bulletManager.Update();
                m_droppedItemManager.Update();
                m_multiplierManager.Update();
                m_extraItemManager.Update();
                m_rankManager.Update();
                
                m_scoring.Update();

                // While the attack state is Dead, the player, collision and finish checks are
                // skipped.
                if (m_attackStateManager.AttackState != AttackState.Dead)
                {
                    // Lives below zero means the last life is gone. If the finish check also holds
                    // in the same frame, LevelFinish is set last.
                    if(m_player.Lives < 0)
                    {
                        SetSubState("GameOver");
                    }
                    if (CheckLevelFinishCondition())
                    {
                        SetSubState("LevelFinish");
                    }

                    m_player.Update();
                    m_laserCollision.CheckForCollisionAndDistroyHits();
                    // A respawning player cannot be hit, and CollisionOff lets hits be detected
                    // without killing the player.
                    if (!m_player.Respawn)
                    {
                        bool isPlayerDead = m_bulletManager.CheckBulletPlayerCollide();
                        isPlayerDead |= m_collisionSpriteManager.CheckCollision(m_player.GetPosition(), "playerCollide");
                        if (isPlayerDead && !m_systemInfo.CollisionOff)
                        {
                            m_player.Die();
                        }
                    }
                }
                m_effectManager.Update(this);
            }
            else if (m_activeSubState == "WaitStart")
            {
                m_sequenceManager.Update();
            }

            m_framerateDisplay.Update();
            base.Update();
        }

        /// <summary>
        /// During loading it draws only the loading screen; otherwise it draws the level in
        /// batches, each later batch on top of the earlier ones.
        /// </summary>
        public override void Draw()
        {
            m_graphicWrapper.GetDevice().Clear(Color.Black);
            if(m_triggerLoadLevel || m_triggerLoadNextLevel || !m_levelLoader.Finished())
            {
                // Progress shows 0 while a request is still pending, because the loader has not
                // started yet.
                float progress = m_levelLoader.GetLoadProgress();
                if (m_triggerLoadLevel || m_triggerLoadNextLevel)
                {
                    progress = 0.0f;
                }
                m_loadingScreen.Draw(m_systemInfo.CurrentLevel, progress);
                // Clearing this flag once the loading screen has been drawn lets the next Update
                // start the load.
                if (m_loadLevelWaitRenderLoadingScreen)
                {
                    m_loadLevelWaitRenderLoadingScreen = false;
                }
                base.Draw();
                return;
            }


            // Draw order sets the layering: first sequence track, remaining sequences, hit
            // flicker, player unless dead, multipliers, dropped items, extra items, effects,
            // bullets, then the GUI and HUD.
            m_sceneManager.StartBatch("sorted");
            m_sequenceManager.DrawFirstTrack();
            m_sceneManager.EndBatch();
            
            m_sceneManager.StartBatch("sorted");
            m_sequenceManager.Draw();
            m_sceneManager.EndBatch();

            DrawHitFlicker();

            if (m_attackStateManager.AttackState != AttackState.Dead)
            {
                m_sceneManager.StartBatch("sorted");
                m_player.Draw();
                m_sceneManager.EndBatch();
            }

            m_sceneManager.StartBatch("particle_deferred");
            m_multiplierManager.Draw();
            m_sceneManager.EndBatch();

            m_sceneManager.StartBatch("particle_deferred");
            m_droppedItemManager.Draw();
            m_sceneManager.EndBatch();

            m_sceneManager.StartBatch("particle_deferred");
            m_extraItemManager.Draw();
            m_sceneManager.EndBatch();

            m_effectManager.Draw();            
            
            m_sceneManager.StartBatch("particle_deferred");
            m_bulletManager.Draw();
            m_sceneManager.EndBatch();

            m_sceneManager.StartBatch("gui");
            // With the save area on, the mask covers the screen at scale 1 from the origin;
            // otherwise it is stretched into m_saveAreaRect when one is set.
            if (m_dataProxy.GetSaveArea() && m_saveAreaMask != null)
            {
                m_sceneManager.DrawGuiSprite(m_saveAreaMask, new Vector2(0, 0), new Vector2(1.0f, 1.0f));
            }
            else if (m_saveAreaRect != null)
                m_sceneManager.GetSpriteBatch().Draw(m_saveAreaMask, (Rectangle)m_saveAreaRect, Color.White);
            m_pauseButton.Draw(m_sceneManager.GetSpriteBatch());
            m_sceneManager.EndBatch();

            m_sceneManager.StartBatch("gui");
            m_hudRenderer.Draw();
            base.Draw();
            m_sceneManager.EndBatch();
        }

        /// <summary>
        /// Level time is compared against PlayingTime scaled by 1000. A boss kill is only noted on
        /// one call and the finish comes on a later call: a boss found dead at 90000 finishes the
        /// level once level time passes 93000.
        /// </summary>
        private bool CheckLevelFinishCondition()
        {
            if (m_gameTime.GetLevelTime() >= m_sequenceManager.PlayingTime * 1000)
            {
                return true;
            }
            if (m_endBossKilled && m_gameTime.GetLevelTime() > m_endBossKillTime + 3000)
            {
                return true;
            }
            if (!m_endBossKilled && m_endBossPhase && m_endBossEntity.Dead)
            {
                m_endBossKilled = true;
                m_endBossKillTime = m_gameTime.GetLevelTime();
            }
            return false;
        }

        /// <summary>
        /// Redraws the hit enemy in its hitColor on alternate 100-unit periods and spawns small
        /// explosions every 750 near the laser top. A newly hit enemy toggles the flicker at once
        /// and delays its first explosion by 750.
        /// </summary>
        private void DrawHitFlicker()
        {
            if (m_hitEnemy != null)
            {
                const float Frequency = 100.0f;
                const float NextExplosionDelta = 750.0f;
                // Reference comparison: switching to another enemy restarts both timers.
                bool enemyChanged = m_lastHitEnemy != m_hitEnemy;
                m_lastHitEnemy = m_hitEnemy;

                if (enemyChanged)
                {
                    m_nextExplosion = m_gameTime.GetLevelTime()  + NextExplosionDelta;
                    m_nextFlicker = m_gameTime.GetLevelTime();
                }

                if (m_gameTime.GetLevelTime() >= m_nextFlicker)
                {
                    m_nextFlicker = m_gameTime.GetLevelTime() + Frequency;
                    m_hitFlicker = !m_hitFlicker;
                }

                if (m_hitFlicker)
                {
                    // An enemy without a hitColor property is not redrawn tinted, but it still
                    // gets explosions.
                    Vector3Property vector3Property = (Vector3Property)m_hitEnemy.GetPropertyByName("hitColor");
                    if (vector3Property != null)
                    {
                        m_sceneManager.StartBatch("deferred");
                        // The colour goes back to white right after this draw, so other draws of
                        // the enemy are not tinted.
                        m_hitEnemy.Color = new Color(vector3Property.Value);
                        m_hitEnemy.Draw();
                        m_hitEnemy.Color = Color.White;
                        m_sceneManager.EndBatch();
                    }
                }

                if (m_gameTime.GetLevelTime() >= m_nextExplosion)
                {
                    m_nextExplosion = m_gameTime.GetLevelTime() + NextExplosionDelta;
                    Vector2 point = Vector2.Zero;
                    // Up to 20 random points on the enemy are tried for one within 0.2 of the
                    // laser top. i stays below 20 only when such a point was found; otherwise no
                    // explosion appears this round, though the timer has already advanced.
                    int i = 0;
                    for (; i < 20; ++i)
                    {
                        point = EnemyWrap.GetRandomPoint(m_hitEnemy);
                        if ((point - m_laserWrapper.GetLaserTop()).Length() <= 0.2f)
                        {
                            break;
                        }
                    }

                    if (i < 20)
                    {
                        m_effectManager.CreateEffect("effect_enemy_destroy_small", point, 300.0f);
                    }
                }

            }
        }

    }


}
