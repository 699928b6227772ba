/*
 * Drives the runner level as a game state: it loads levels, starts and restarts runs, updates the
 * gameplay managers each frame and draws them in fixed layers. Loading takes two steps.
 * TriggerLoadLevel sets flags, Draw renders the loading screen and clears the wait flag, and only
 * a later Update calls LoadLevel. Update then returns early until the level loader reports done.
 * Gameplay stops while the GameOver, TeslaMart or Pause sub-state is active, but effects and the
 * base state still update. PlayerWrapper forwards position and radius from an IPlayer.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SyveRa;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace LorraDor
{
	public class RunnerState : GameState, ILevelData
	{
		[Inject]
		public RunnerPlayer m_player 
		{ 
			private get; 
			set; 
		}

		[Inject]
		public IGlobalProperties m_globalProperties 
		{ 
			private get; 
			set; 
		}
		
		[Inject]
		public IEntityFactory m_entityFactory
		{
			private get;
			set;
		}

		[Inject]
		public IEntityRepository m_entityRepository
		{
			private get;
			set;
		}

		[Inject]
		public BulletManager m_bulletManager
		{
			private get;
			set;
		}

		[Inject]
		public IGraphicsDeviceWrapper m_graphicWrapper 
		{ 
			private get; 
			set; 
		}

		[Inject]
		public IGameTime m_gameTime 
		{ 
			private get; 
			set; 
		}

        [Inject]
        public ISoundManager m_soundManager
        {
            private get;
            set;
        }

		[Inject]
		public IGameDataLoader m_gameDataLoader 
		{ 
			private get; 
			set; 
		}

		[Inject]
		public IEffectManager m_effectManager
		{
			private get;
			set;
		}

		[Inject]
		public ISystemInfo m_systemInfo
		{
			private get;
			set;
		}

		[Inject]
		public ITouchInput m_touchInput
		{
			private get;
			set;
		}

		[Inject]
		public ISongManager m_songManager
		{
			private get;
			set;
		}

		[Inject]
		public ILogger m_logger
		{
			private get;
			set;
		}

		[Inject]
		public ITextureAtlasManager m_textureAtlasManager 
		{ 
			private get; 
			set; 
		}

		[Inject]
		public ICollisionMapManager m_collisionMapManager 
		{ 
			private get; 
			set; 
		}

		[Inject]
		public RunnerLoader m_levelLoader 
		{ 
			private get; 
			set; 
		}
		
		[Inject]
		public TimedMessage m_timedMessage
		{ 
			protected get; 
			set; 
		}
		
		[Inject]
		public LevelLoadingScreen m_loadingScreen
		{ 
			protected get; 
			set; 
		}

		[Inject]
		public CollisionSpriteManager	m_collisionSpriteManager
		{
			private get;
			set;
		}

		[Inject]
		public ITextRenderer m_textRenderer
		{
			private get;
			set;
		}

		[Inject]
		public DataProxy m_dataProxy
		{
			private get;
			set;
		}

		[Inject]
		public RunnerLoader m_runnerLoader
		{
			private get;
			set;
		}

		[Inject]
		public EnemyRowManager m_enemyRowManager
		{
			private get;
			set;
		}

		[Inject]
		public ControlInput m_controlInput
		{
			protected get;
			set;
		}

		[Inject]
		public RunnerGameOverState m_runnerGameOverState
		{
			private get;
			set;
		}

		[Inject]
		public RunnerPauseState m_pauseState
		{
			private get;
			set;
		}

		[Inject]
		public TeslaMartState m_teslaMartState
		{
			private get;
			set;
		}

		[Inject]
		public RunnerHudRenderer m_runnerHudRenderer
		{
			private get;
			set;
		}

		[Inject]
		public RunnerParameterProxy m_parameter
		{
			private get;
			set;
		}

		[Inject]
		public DropItemManager m_dropItemManager
		{
			private get;
			set;
		}

		[Inject]
		public RunnerModeManager m_runnerModeManager
		{
			private get;
			set;
		}

		[Inject]
		public MegaBulletDrop m_megaBulletDrop
		{
			private get;
			set;
		}

		[Inject]
		public BulletFactory m_bulletFactory
		{
			private get;
			set;
		}

		[Inject]
		public StockItemManager m_stockItemManager
		{
			private get;
			set;
		}

		[Inject]
		public IBackgroundManager m_backgroundManager
		{
			private get;
			set;
		}

		[Inject]
		public PlayerBullets m_playerBullets
		{
			private get;
			set;
		}

		/// <summary>
		/// Set whenever a load is triggered. Draw clears it after rendering the loading screen, and
		/// Update won't call LoadLevel until it is false.
		/// </summary>
		private bool			m_loadLevelWaitRenderLoadingScreen 	= true;
		private const bool		m_showDebugGui						= false;
		private TouchRectButton	m_pauseButton;
		
		private TouchRectButton	m_shootLvUpButton;
		private TouchRectButton	m_shootLvDownButton;
		private TouchRectButton m_collisionButton;
		private TouchRectButton	m_hitboxLvUpButton;
		private TouchRectButton	m_hitboxLvDownButton;
		
		private TextPanel		m_shootLvLabel;
		private TextPanel		m_hitboxLvLabel;

		private BelbedorTexture2D	m_saveAreaMask;


		/// <summary>
		/// Distance gained per unit of frame elapsed time. Update truncates each frame's gain to
		/// int, so 16 gives 8 and 33 gives 16.
		/// </summary>
		private float			m_meterPerMillisecond = 0.5f;

		private StringBuilder	m_stringBuilder;

		private bool			m_triggerLoadLevel;
		/// <summary>
		/// The first LoadLevel loads directly. Later ones clear the loader before loading again.
		/// </summary>
		public bool				m_firstStart;
		private IDynamicEntity	m_bgEntity;
		private int				m_distance;
		/// <summary>
		/// Index of the last 10000-distance band announced, reset to 0 by LevelPreStart.
		/// </summary>
		private int				m_previousDistanceDivide;
		private SyveRa.Random	m_random;
		private int				m_numOfCoins;
		
		public RunnerState()
		{
			m_firstStart 		= true;
			m_random			= new SyveRa.Random();
			m_stringBuilder		= new StringBuilder(128);
		}

		/// <summary>
		/// Builds the level and collision controls from the runner layout page. UpdateDebugGui
		/// reads these buttons, so this must run before it.
		/// </summary>
		public void InitializeDebugGui()
		{
			var page			= m_contentLoader.LayoutProfile.Pages.First(p => p.Name == "runner");
			var button			= page.GetButton("button_lv_down");
			m_shootLvDownButton	= new TouchRectButton(button, m_contentLoader.LayoutProfile, m_contentLoader, m_systemInfo, m_touchInput);
			m_shootLvDownButton.m_textRenderer = m_textRenderer;

			button				= page.GetButton("button_lv_up");
			m_shootLvUpButton	= new TouchRectButton(button, m_contentLoader.LayoutProfile, m_contentLoader, m_systemInfo, m_touchInput);
			m_shootLvUpButton.m_textRenderer = m_textRenderer;

			var label			= page.GetTextPanel("label_lv");
			m_shootLvLabel		= new TextPanel(label, m_contentLoader.LayoutProfile, m_contentLoader, m_systemInfo);
			m_shootLvLabel.m_textRenderer = m_textRenderer;

			button				= page.GetButton("button_collision");
			m_collisionButton	= new TouchRectButton(button, m_contentLoader.LayoutProfile, m_contentLoader, m_systemInfo, m_touchInput);
			m_collisionButton.m_textRenderer = m_textRenderer;

			button				= page.GetButton("button_hb_up");
			m_hitboxLvUpButton	= new TouchRectButton(button, m_contentLoader.LayoutProfile, m_contentLoader, m_systemInfo, m_touchInput);
			m_hitboxLvUpButton.m_textRenderer = m_textRenderer;

			button				= page.GetButton("button_hb_down");
			m_hitboxLvDownButton	= new TouchRectButton(button, m_contentLoader.LayoutProfile, m_contentLoader, m_systemInfo, m_touchInput);
			m_hitboxLvDownButton.m_textRenderer = m_textRenderer;

			label				= page.GetTextPanel("label_hb");
			m_hitboxLvLabel		= new TextPanel(label, m_contentLoader.LayoutProfile, m_contentLoader, m_systemInfo);
			m_hitboxLvLabel.m_textRenderer = m_textRenderer;
		}

		public override void Initialize()
		{
			base.Initialize();

			var page		= m_contentLoader.LayoutProfile.Pages.First(p => p.Name == "runner");
			var button		= page.Buttons.First(b => b.Name == "pause");
			m_pauseButton	= new TouchRectButton(button, m_contentLoader.LayoutProfile, m_contentLoader, m_systemInfo, m_touchInput);
			
			// The mask is always loaded, then set to null when the save-area setting is off.
			m_saveAreaMask	= m_contentLoader.LoadBelbedorTexture2D(m_contentLoader.LayoutProfile.GetResource("save_area_mask"), "gui");
			if (!m_dataProxy.GetSaveArea())
			{
				m_saveAreaMask = null;
			}

			m_collisionSpriteManager.RegisterCollideProp("bulletCollide");
			m_collisionSpriteManager.RegisterCollideProp("playerCollide");

			// Each sub-state receives this state in Initialize before AddSubState registers it.
			m_runnerGameOverState.Initialize(this);
			AddSubState(m_runnerGameOverState);

			m_pauseState.Initialize(this);
			AddSubState(m_pauseState);

			m_teslaMartState.Initialize(this);
			AddSubState(m_teslaMartState);

			m_parameter.UpdateFromDB();

			m_timedMessage.Initialize();
			m_timedMessage.Position = new Vector2(0.5f, 0.92f);
			m_timedMessage.Font = "scoringFont";
			m_timedMessage.FontSize = "XL";

			EnableDialogBackground();
		}

		public Vector2 GetPlayerPosition()
		{
			return m_player.GetPosition();
		}

		/// <summary>
		/// Only sets the flags and resets the loading screen. The load itself happens in a later
		/// Update, after Draw has shown that screen.
		/// </summary>
		public void TriggerLoadLevel()
		{
			m_triggerLoadLevel = true;
			m_loadLevelWaitRenderLoadingScreen = true;

			m_loadingScreen.Reset();
		}

		public void SetupScreenSize()
		{
			// In landscape the game area uses the full height and a 3:4 width: 1280x720 gives
			// 540x720, offset by (1280-540)/2 = 370. In portrait it uses the whole GUI screen with
			// offset 0. The offset uses integer division, so an odd margin is truncated.
			if (m_systemInfo.GuiScreenWidth > m_systemInfo.GuiScreenHeight)
			{
				m_systemInfo.GameScreenHeight	= m_systemInfo.GuiScreenHeight;
				m_systemInfo.GameScreenWidth	= (int)(m_systemInfo.GameScreenHeight * 3f / 4f);
			}
			else 
			{
				m_systemInfo.GameScreenWidth	= m_systemInfo.GuiScreenWidth;
				m_systemInfo.GameScreenHeight   = m_systemInfo.GuiScreenHeight;
			}

			m_systemInfo.GameScreenOffset	= new Vector2((m_systemInfo.GuiScreenWidth - m_systemInfo.GameScreenWidth) / 2, 0);
		}

		public void LoadLevel()
		{
			// Coins are read from saved data on each load and can be changed afterwards through
			// NumOfCoins.
			m_numOfCoins = m_dataProxy.GetNumOfCoins();

			SetupScreenSize();

			// Game time stays paused through loading, and AfterTeslaMart resumes it.
			m_gameTime.Pause();
			m_gameTime.OnLevelStart();

			m_activeSubState			= null;

			if (m_firstStart)
			{
				m_firstStart = false;
				m_runnerLoader.Load(this);
			}
			else 
			{
				m_runnerLoader.ClearAll();
				m_runnerLoader.Load(this);
			}
		}

		/// <summary>
		/// Resets the gameplay managers, the player, the dialog and the sub-state so a new run
		/// starts from empty. Callers then run LevelStart or LevelPreStart.
		/// </summary>
		public void Clear()
		{
			m_megaBulletDrop.Clear();
			m_bulletFactory.Clear();
			m_bulletManager.Clear();
			m_enemyRowManager.Clear();
			m_dropItemManager.Clear();
			m_soundManager.Reset();
			m_runnerModeManager.Clear();
			m_player.Clear();
			m_messageDialogState.Clear();
			DisableSubState();
			m_stockItemManager.Clear();
		}

		public void Restart()
		{
			Clear();
			LevelStart();
		}

		/// <summary>
		/// Creates the background entity that Update and Draw use every frame, then starts the run.
		/// </summary>
		public void FinishLoading()
		{
			m_bgEntity						= m_entityFactory.Create("background");
			m_controlInput.StartGestures();

			m_loadLevelWaitRenderLoadingScreen = true;
			m_messageDialogState.Clear();
			LevelStart();
		}

		/// <summary>
		/// LevelStart is LevelPreStart followed by AfterTeslaMart. This runs only the first half
		/// and leaves time paused with the TeslaMart sub-state open.
		/// </summary>
		public void GoTeslamart()
		{
			Clear();
			LevelPreStart();
			SetSubState("TeslaMart");
			m_gameTime.Pause();
		}

		public void LevelPreStart()
		{
			m_songManager.SetPosition(0);
			m_songManager.Stop();

			// Scroll speeds of the two background layers at run start. BulletFactory may stop
			// these layers and ramp them back up during an attack.
			m_backgroundManager.SetLayerScrollSpeed(0, 0.27f);
			m_backgroundManager.SetLayerScrollSpeed(1, 0.3f);

			m_distance				= 0;
			m_previousDistanceDivide= 0;
		}

		public void LevelStart()
		{
			LevelPreStart();

			AfterTeslaMart();
		}

		public void AfterTeslaMart()
		{
			// The Shield ship adds one life shield on every start, on top of what the stock item
			// manager already holds.
			RunnerPlayer.ShipType shipType = (RunnerPlayer.ShipType)m_dataProxy.GetSelectedShip();
			if (shipType == RunnerPlayer.ShipType.Shield)
			{
				++m_stockItemManager.LifeShield;
			}

			// Forces a full collection while time is still paused, before the clock and music
			// start.
			GC.Collect();
			GC.WaitForPendingFinalizers();

			StatisticsTracker.LogEvent("StartSurvivalRun");

			m_gameTime.Continue();
			m_gameTime.OnLevelStart();

			m_songManager.Play();

			m_stockItemManager.OnLevelStart();
			m_runnerModeManager.OnStart();
		}
		
		public override void OnDeactivated(object sender, EventArgs args)
		{
			base.OnDeactivated(sender, args);
			// Pauses only when no sub-state is active, so deactivating during Pause, GameOver or
			// TeslaMart keeps that sub-state.
			if (string.IsNullOrEmpty(m_activeSubState))
			{
				m_songManager.Pause();
				m_gameTime.Pause();
				SetSubState("Pause");
			}
		}

		public override void OnStart()
		{
		}

		public override void OnEnd()
		{
            m_songManager.Stop();
            m_soundManager.Stop();
            m_levelLoader.UnLoad();
			m_controlInput.EndGestures();
		}

		public int Distance
		{
			get { return m_distance; }
			set { m_distance = value; }
		}

		public int NumOfCoins
		{
			get { return m_numOfCoins; }
			set { m_numOfCoins = value; }
		}
			
		private void UpdateDebugGui()
		{
			// Because of the else-if chain, one touch event changes at most one setting. Shoot
			// level is clamped to 0..34 and hitbox level to 0..14.
			if (m_shootLvDownButton.IsPressed() && m_touchInput.TouchEvent)
			{
				m_dataProxy.SetRunnerShootLevel(Math.Max(0, m_dataProxy.GetRunnerShootLevel() - 1));
			}
			else if (m_shootLvUpButton.IsPressed() && m_touchInput.TouchEvent)
			{
				m_dataProxy.SetRunnerShootLevel(Math.Min(34, m_dataProxy.GetRunnerShootLevel() + 1));
			}
			else if (m_collisionButton.IsPressed() && m_touchInput.TouchEvent)
			{
				m_player.CollisionOff = !m_player.CollisionOff;
			}
			else if (m_hitboxLvUpButton.IsPressed() && m_touchInput.TouchEvent)
			{
				m_dataProxy.SetRunnerHitboxLevel(Math.Min(14, m_dataProxy.GetRunnerHitboxLevel() + 1));
			}
			else if (m_hitboxLvDownButton.IsPressed() && m_touchInput.TouchEvent)
			{
				m_dataProxy.SetRunnerHitboxLevel(Math.Max(0, m_dataProxy.GetRunnerHitboxLevel() - 1));
			}
		}

		public override void Update()
		{
			// While a load is pending nothing else updates. LoadLevel runs on the first Update
			// after Draw has cleared the wait flag.
			if (m_triggerLoadLevel)
			{
				if (!m_loadLevelWaitRenderLoadingScreen)
				{
					m_triggerLoadLevel = false;
					LoadLevel();
				}
				return;
			}

			// False while the level is still loading, which skips gameplay, effects and base
			// updates.
			if (!m_levelLoader.Update())
			{
				return;
			}

			if (ActiveSubState != "GameOver" 
				&& ActiveSubState != "TeslaMart"
				&& ActiveSubState != "Pause")
			{
				// Back on the first gamepad or a touch on the pause button opens Pause, but the
				// rest of this frame's gameplay updates still run.
				if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed
					|| (m_pauseButton.IsPressed() && m_touchInput.TouchEvent))
				{
					SetSubState("Pause");
				}

				m_distance	+= (int)(m_gameTime.GetFrameElapsedTime() * m_meterPerMillisecond);

				m_bgEntity.Update();
				m_bulletManager.Update();
				m_player.Update();

				// On death the remaining managers skip this frame, and the GameOver sub-state
				// blocks gameplay from then on.
				if (m_player.Dead)
				{
					SetSubState("GameOver");
				}
				else 
				{
					m_enemyRowManager.Update();
					m_collisionSpriteManager.Update();
					m_dropItemManager.Update();
					m_runnerModeManager.Update();
					m_megaBulletDrop.Update();
					m_bulletFactory.Update();
					m_stockItemManager.Update();

					// Announces each 10000 band once: distance 20003 falls in band 2 and shows
					// "Distance: 20000". The check only runs while the player is alive.
					int distanceDivide = m_distance / 10000;
					if (m_previousDistanceDivide != distanceDivide)
					{
						m_previousDistanceDivide	= distanceDivide;
						m_stringBuilder.Clear();
						m_stringBuilder.Append("Distance: ");
						m_stringBuilder.Append((m_previousDistanceDivide * 10000).ToString());
						m_timedMessage.Display(m_stringBuilder.ToString());
					}
				}
			}
			
			m_effectManager.Update(this);

			base.Update();
		}

		public override void Draw()
		{
			m_graphicWrapper.GetDevice().Clear(Color.Black);

			// The loading screen shows until the trigger is consumed and the loader has finished.
			// Progress reads 0 while only triggered, since LoadLevel hasn't run yet.
			if (m_triggerLoadLevel
				|| !m_levelLoader.Finished())
			{
				float loadProgress = m_levelLoader.GetLoadProgress();
				if (m_triggerLoadLevel)
				{
					loadProgress = 0;
				}

				m_loadingScreen.Draw(0, loadProgress);
				if (m_loadLevelWaitRenderLoadingScreen)
				{
					// Clearing this after one loading frame lets the next Update start LoadLevel.
					m_loadLevelWaitRenderLoadingScreen = false;
				}
				return;
			}

			// Layers are drawn in order: background, enemy rows, the bullet factory enemy, the
			// player and its bullets only while alive, effects, drops and enemy bullets, then the
			// GUI.
			m_sceneManager.StartBatch("sorted");

			m_bgEntity.Draw();
			m_sceneManager.EndBatch();

			m_sceneManager.StartBatch("sorted");
			m_enemyRowManager.Draw();
			m_sceneManager.EndBatch();

			m_sceneManager.StartBatch("sorted");
			m_bulletFactory.Draw();
			m_sceneManager.EndBatch();

			if (!m_player.Dead)
			{
				m_sceneManager.StartBatch("sorted");
				m_player.Draw();
				m_sceneManager.EndBatch();

				m_sceneManager.StartBatch("sorted");
				m_playerBullets.Draw();
				m_sceneManager.EndBatch();
			}

			m_effectManager.Draw();

			m_sceneManager.StartBatch("deferred");

			m_dropItemManager.Draw();

			m_bulletManager.Draw();
			m_megaBulletDrop.Draw();

			m_sceneManager.EndBatch();

			m_sceneManager.StartBatch("gui");
			m_stockItemManager.Draw();
			m_pauseButton.Draw(m_sceneManager.GetSpriteBatch());
			m_sceneManager.EndBatch();

			m_sceneManager.StartBatch("gui");
            
			m_runnerHudRenderer.Draw();
			m_timedMessage.Draw();
			
			// base.Draw runs inside the final gui batch, after the HUD and the timed message.
			base.Draw();
            
			m_sceneManager.EndBatch();
		}
	}

	public class PlayerWrapper
	{
		/// <summary>
		/// Null until Initialize is called, and every member reads through it.
		/// </summary>
		private IPlayer m_player;

		public void Initialize(IPlayer player)
		{
			m_player = player;
		}

		public Vector2 GetPreviousPosition()
		{
			return m_player.GetPreviousPosition();
		}
		
		public Vector2 GetPosition()
		{
			return m_player.GetPosition();
		}
		
		public float CollisionRadius
		{
			get { return m_player.CollisionRadius; }
		}
	}
}
