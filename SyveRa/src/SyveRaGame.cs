/*
 * Glues the game loop together. Initialize sets up timing, system info, static helpers, the GUI
 * and the "default" render batch. Nothing loads until the loading screen has drawn once. The next
 * Update starts LoadGameData, and later Updates advance the loader until it finishes. From then
 * on, the state manager updates and draws the active state. Back key presses and app activation
 * changes go to the active state.
 */
using System;


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace SyveRa
{	
	public class SyveRaGame : ISyveRaGame
	{	
		[Inject]
		public IGameTime m_gameTime { protected get; set; }
		
		[Inject]
		public IGameStateManager m_gameStateManager { protected get; set; }
		
		[Inject]
		public IContentLoader m_contentLoader { protected get; set; }
		
		[Inject]
		public ILoadingScreen m_loadingScreen { protected get; set; }
		
		[Inject]
		public IGameLoader m_gameLoader { protected get; set; }

		[Inject]
		public ITouchInput m_touchInput { protected get; set; }

		[Inject]
		public ISystemInfo m_systemInfo { protected get; set; }
		
		[Inject]
		public ILocalizer m_localizer { protected get; set; }
		
		[Inject]
		public ISceneManager m_sceneManager { private get; set; }
		
		[Inject]
		public ISongManager m_songManager { protected get; set; }
				
		[Inject]
		public GuiManager m_guiManager { protected get; set; }
		
		[Inject]
		public IBelbedorPad m_belbedorPad { protected get; set; }
			
		public void SetContentManager(ContentManager contentManager)
		{
			m_contentLoader.SetContentManager(contentManager);
		}
		
		public bool GameFinished()
		{
			return m_gameStateManager.AllStatesEnded();
		}
		
		private bool m_gameLoaderInitialized = false;
		
		public void Initialize()
		{
			m_gameTime.OnGameStart();
			m_systemInfo.Initialize();
			
			// These are static fields, so Extensions helpers can reach system info and
			// localization without injection.
			Extensions.m_systemInfo = m_systemInfo;
			Extensions.m_localizer = m_localizer;

			m_guiManager.Initialize();
			
			m_sceneManager.AddRenderBatch("default", SpriteSortMode.BackToFront, 
				BlendState.NonPremultiplied, 16, 16);
				
			m_loadingScreen.Initialize();
		}
		
		/// <summary>
		/// Set by OnBackKey, passed to touch input in the next Update and cleared at its end, so it
		/// lasts one frame.
		/// </summary>
		bool m_backKey = false;
		
		public virtual void OnBackKey()
		{
			m_backKey = true;
			
			IGameState activeState = m_gameStateManager.GetActiveState();
			if (activeState != null)
			{
				IGameState msgDlg = activeState;

				// Follows the MessageDialogState chain to the innermost dialog; for example, page,
				// then dialog, then null gives the dialog.
				while (activeState != null)
				{
					msgDlg = activeState;
					activeState = msgDlg.MessageDialogState;
				}

				if (msgDlg is MenuPageState)
				{
					(msgDlg as MenuPageState).BackButtonAction();
				}
			}
		}
		
		public IGameState GetActiveState()
		{
			return m_gameStateManager.GetActiveState();
		}
		
		public void Update()
		{
			m_gameTime.OnNewFrame();

			// Touch and pad input are polled only after loading has started.
			if (m_gameLoaderInitialized)
			{
				m_touchInput.UpdateTouch();
				m_belbedorPad.Update();
			}

			m_touchInput.IsBackKey = m_backKey;
			
			// Waiting for the first draw lets the loading screen appear before LoadGameData runs.
			if (m_loadingScreen.FirstDraw)
			{
				if (!m_gameLoaderInitialized)
				{
					m_gameLoaderInitialized = true;
					m_gameLoader.LoadGameData();	
				}
				else if (!m_gameLoader.HasFinished())
				{
					m_gameLoader.Update();
					m_loadingScreen.Update();	
				}
				else
				{
					m_gameStateManager.UpdateStateManager();
					m_gameStateManager.UpdateActiveState();
				}
			}
			
			m_backKey = false;
		}
 
		public void Draw()
		{	
			// Per-frame counter, reset before any drawing happens.
			m_systemInfo.DrawCallCount = 0;
			
			if (!m_gameLoader.HasFinished())
			{
				m_loadingScreen.Draw();
				m_gameLoader.Draw();
			}
			else
			{
				m_gameStateManager.DrawActiveState();
			}
		}
		
		public void OnDeactivated(Object sender, EventArgs args)
		{	
			IGameState state = m_gameStateManager.GetActiveState();
			
			if (state != null)
			{
				state.OnDeactivated(sender, args);
			}
			
			m_songManager.OnAppLeave();
		}
		
		public void OnActivated(Object sender, EventArgs args)
		{
			IGameState state = m_gameStateManager.GetActiveState();
			
			if (state != null)
			{
				state.OnActivated(sender, args);
			}
			
			m_songManager.OnAppEnter();
		}
	}
}
