// Stand-in for MonoGame for Android's Microsoft.Xna.Framework.Game, GameTime, GameWindow and
// GameServiceContainer. Run() initializes the game and returns at once; the host then drives the
// frames with Tick() (reached through AndroidGameActivity.Game) and stops once ExitRequested.
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class Game
    {
        private GameWindow m_window;
        private GameServiceContainer m_services;
        private bool m_initialized;
        private bool m_isActive;
        private Stopwatch m_clock = new Stopwatch();
        private TimeSpan m_lastFrame;

        internal GraphicsDeviceManager m_graphicsDeviceManager;

        public Game()
        {
            m_services = new GameServiceContainer();
            m_window = new GameWindow(Activity);
            Content = new ContentManager(m_services);
            if (Activity != null)
            {
                Activity.m_game = this;
            }
        }

        /// <summary>
        /// The Android activity the game runs in; set by the app before the game is built.
        /// </summary>
        public static AndroidGameActivity Activity { get; set; }

        public GameWindow Window { get { return m_window; } }

        public GameServiceContainer Services { get { return m_services; } }

        public ContentManager Content { get; set; }

        public GraphicsDevice GraphicsDevice
        {
            get { return m_graphicsDeviceManager == null ? null : m_graphicsDeviceManager.GraphicsDevice; }
        }

        public bool IsFixedTimeStep { get; set; }

        public TimeSpan TargetElapsedTime { get; set; }

        /// <summary>
        /// Set by Exit(); the host stops driving frames when it sees it.
        /// </summary>
        public bool ExitRequested { get; private set; }

        public void Run()
        {
            if (!m_initialized)
            {
                m_initialized = true;
                Initialize();
            }
            m_clock.Start();
        }

        public void Exit()
        {
            ExitRequested = true;
        }

        /// <summary>
        /// For the host: runs one frame, Update then Draw, timed by the wall clock.
        /// </summary>
        public void Tick()
        {
            TimeSpan now = m_clock.Elapsed;
            GameTime gameTime = new GameTime(now, now - m_lastFrame);
            m_lastFrame = now;

            Update(gameTime);
            Draw(gameTime);
        }

        /// <summary>
        /// Raises OnActivated or OnDeactivated when the activity comes to or leaves the front.
        /// </summary>
        internal void SetActive(bool active)
        {
            if (active == m_isActive)
            {
                return;
            }
            m_isActive = active;
            if (active)
            {
                OnActivated(this, EventArgs.Empty);
            }
            else
            {
                OnDeactivated(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Creates the graphics device at the preferred back-buffer size.
        /// </summary>
        protected virtual void Initialize()
        {
            if (m_graphicsDeviceManager != null)
            {
                m_graphicsDeviceManager.CreateDevice();
            }
        }

        protected virtual void Update(GameTime gameTime)
        {
        }

        protected virtual void Draw(GameTime gameTime)
        {
        }

        protected virtual void OnActivated(object sender, EventArgs args)
        {
        }

        protected virtual void OnDeactivated(object sender, EventArgs args)
        {
        }
    }

    public class GameTime
    {
        public GameTime(TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalGameTime { get; private set; }

        public TimeSpan ElapsedGameTime { get; private set; }
    }

    /// <summary>
    /// The view the game draws into, placed in the activity's layout.
    /// </summary>
    public class GameWindow : Android.Views.View
    {
        internal GameWindow(Android.Content.Context context)
            : base(context)
        {
        }
    }

    public class GameServiceContainer : IServiceProvider
    {
        public object GetService(Type serviceType)
        {
            return null;
        }
    }

    public class GraphicsDeviceManager
    {
        private GraphicsDevice m_graphicsDevice;

        public GraphicsDeviceManager(Game game)
        {
            game.m_graphicsDeviceManager = this;
        }

        public bool IsFullScreen { get; set; }

        public int PreferredBackBufferWidth { get; set; }

        public int PreferredBackBufferHeight { get; set; }

        public DisplayOrientation SupportedOrientations { get; set; }

        public GraphicsDevice GraphicsDevice { get { return m_graphicsDevice; } }

        internal void CreateDevice()
        {
            m_graphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }

    [Flags]
    public enum DisplayOrientation
    {
        LandscapeLeft = 1,
        Portrait = 4,
    }

    public enum PlayerIndex
    {
        One = 0,
        Two = 1,
        Three = 2,
        Four = 3,
    }
}
