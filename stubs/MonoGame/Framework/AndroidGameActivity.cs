// Stand-in for MonoGame for Android's Microsoft.Xna.Framework.AndroidGameActivity: the Android
// activity that hosts a Game. Coming to the front activates the game; pausing deactivates it.
namespace Microsoft.Xna.Framework
{
    public class AndroidGameActivity : Android.App.Activity
    {
        internal Game m_game;

        /// <summary>
        /// The game built while this activity was Game.Activity; the host drives its frames.
        /// </summary>
        public Game Game { get { return m_game; } }

        protected override void OnResume()
        {
            base.OnResume();
            if (m_game != null)
            {
                m_game.SetActive(true);
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (m_game != null)
            {
                m_game.SetActive(false);
            }
        }
    }
}
