/*
 * The constructor fixes the full-screen back-buffer size and orientation from the virtual
 * IsLandscape, and the step time from GetFramerate. Initialize builds the Tinject container,
 * stores viewport sizes and a 3:4 game area in ISystemInfo, and passes the content manager and
 * graphics device on. Only then does it call the game's own Initialize. Update and Draw run the
 * base class first and the game after it, and activation changes are forwarded once the game
 * exists.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Microsoft.Xna.Framework.Input.Touch;

namespace SyveRa
{
	/// <summary>
	/// The MonoGame Game host: it sets up the back buffer, builds the injector and forwards the
	/// game loop to ISyveRaGame.
	/// </summary>
	public class XnaGameWrapper : Game
    	{
        	protected ISyveRaGame m_game;
		protected IGraphicsDeviceWrapper m_graphicsDeviceWrapper;
		protected ISystemInfo m_systemInfo;
		protected GraphicsDeviceManager m_graphicsManager;
		public string FacebookToken { get; set; }
		public bool FacebookAutoLogin { get; set; }

		// Android, iOS, PC etc...
		protected PlatformType m_platformType;

		// Framework following the Inversion of Control (IOC) pattern
		protected Tinject m_tinject;

		// Default implementation is for landscape
		public virtual bool IsLandscape() {
			return true;
		}

		// The target framerate, should be derived in the project specific code
		public virtual float GetFramerate() {
			return 60f;
		}

       		/// <summary>
       		/// IsLandscape and GetFramerate are virtual calls made from the constructor, so an
       		/// override runs before the derived constructor body and cannot rely on fields that
       		/// body sets.
       		/// </summary>
       		public XnaGameWrapper()
        	{
			FacebookAutoLogin = false;

			m_graphicsManager = new GraphicsDeviceManager(this);
			Content = new TgexContentManager(Services);
			Content.RootDirectory = "Content";

			m_graphicsManager.IsFullScreen = true;
			if (IsLandscape()) {
				m_graphicsManager.PreferredBackBufferWidth = 1280;
				m_graphicsManager.PreferredBackBufferHeight = 720;
				m_graphicsManager.SupportedOrientations = DisplayOrientation.LandscapeLeft;
			}
			else
			{
				m_graphicsManager.PreferredBackBufferWidth = 768;
				m_graphicsManager.PreferredBackBufferHeight = 1024;
				m_graphicsManager.SupportedOrientations = DisplayOrientation.Portrait;
			}

			IsFixedTimeStep = false;
			// With the default of 60 this is 1000 / 60, about 16.67 ms.
			TargetElapsedTime = TimeSpan.FromMilliseconds (1000 / GetFramerate ());
        	}

        	protected override void Initialize()
        	{
			base.Initialize();

			// SetupCompositionRoot must come first, because it assigns m_game, m_systemInfo and
			// m_graphicsDeviceWrapper, which SetupScreenSize and the lines below dereference.
			SetupCompositionRoot ();
			SetupScreenSize ();

			m_game.SetContentManager(Content);
			m_graphicsDeviceWrapper.SetDevice(m_graphicsManager.GraphicsDevice);
			// The platform is reported as whatever SetPlatformType stored.
			m_systemInfo.PlatformType = m_platformType;
			m_systemInfo.XnaGame = this;

			m_game.Initialize();
        	}

		protected virtual void SetupCompositionRoot() {
			m_tinject = CreateTinject ();

			m_game = m_tinject.Get<ISyveRaGame>();
			NinjectKernelWrapper kernelWrapper = m_tinject.Get<NinjectKernelWrapper>();
			kernelWrapper.SetKernel(m_tinject);

			m_graphicsDeviceWrapper = m_tinject.Get<IGraphicsDeviceWrapper>();
			m_systemInfo = m_tinject.Get<ISystemInfo>();
		}

		protected virtual void SetupScreenSize() {
			// Size in pixels
			m_systemInfo.Height = this.GraphicsDevice.Viewport.Height;
			m_systemInfo.Width = this.GraphicsDevice.Viewport.Width;

			m_systemInfo.GuiScreenHeight = this.GraphicsDevice.Viewport.Height;
			m_systemInfo.GuiScreenWidth = this.GraphicsDevice.Viewport.Width;

			// Setup the game screen size for a 4:3 portrait or landscape
			if(m_systemInfo.GuiScreenWidth > m_systemInfo.GuiScreenHeight)
			{
				m_systemInfo.GameScreenHeight = m_systemInfo.GuiScreenHeight;
				m_systemInfo.GameScreenWidth = (int) (m_systemInfo.GameScreenHeight * (3f / 4f));
				// The offset uses integer division before conversion to float, so an odd leftover
				// loses half a pixel.
				m_systemInfo.GameScreenOffset =	new Vector2((m_systemInfo.GuiScreenWidth - m_systemInfo.GameScreenWidth) / 2, 0);
			}
			else
			{
				m_systemInfo.GameScreenWidth = m_systemInfo.GuiScreenWidth;
				m_systemInfo.GameScreenHeight = (int) (m_systemInfo.GameScreenWidth * 4f / 3f);
				m_systemInfo.GameScreenOffset = new Vector2(0, (m_systemInfo.GuiScreenHeight - m_systemInfo.GameScreenHeight) / 2);
			}
		}

		/// <summary>
		/// Subclasses override this to supply a differently set up container; SetupCompositionRoot
		/// takes the game and services from whatever it returns.
		/// </summary>
		protected virtual Tinject CreateTinject() {
			return new Tinject();
		}

		protected override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        	{
			if (m_game.GameFinished())
            		{
                		// The rest of this method still runs after Exit is called.
                		Exit();
            		}

			base.Update (gameTime);
			m_game.Update ();
        	}

        	protected override void Draw(Microsoft.Xna.Framework.GameTime gameTime)
        	{
			m_graphicsManager.GraphicsDevice.Clear(Color.Black);

			base.Draw(gameTime);
			m_game.Draw ();
        	}

		/// <summary>
		/// Must be called before Initialize, which copies the value into ISystemInfo once.
		/// </summary>
		public void SetPlatformType(PlatformType type)
		{
			m_platformType = type;
		}

		protected override void OnDeactivated (object sender, EventArgs args)
		{
			base.OnDeactivated (sender, args);
			// m_game is set only in SetupCompositionRoot, so activation events before Initialize
			// reach only the base class.
			if(m_game != null)
			{
				m_game.OnDeactivated(sender, args);
			}
		}

		protected override void OnActivated (object sender, EventArgs args)
		{
			base.OnActivated (sender, args);
			if(m_game != null)
			{
				m_game.OnActivated(sender, args);
			}
		}
    	}
}
