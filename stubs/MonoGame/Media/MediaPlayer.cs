// Stand-in for MonoGame's Microsoft.Xna.Framework.Media: the player keeps the song and its state;
// nothing is heard.
namespace Microsoft.Xna.Framework.Media
{
    public class Song
    {
        internal Song()
        {
        }
    }

    public static class MediaPlayer
    {
        private enum PlayState
        {
            Stopped,
            Playing,
            Paused,
        }

        private static Song s_song;
        private static PlayState s_state;

        /// <summary>
        /// Any float is kept as set; MonoGame's MediaPlayer clamps Volume to the range 0 to 1.
        /// </summary>
        public static float Volume { get; set; }

        public static bool IsRepeating { get; set; }

        public static void Play(Song song)
        {
            s_song = song;
            s_state = PlayState.Playing;
        }

        public static void Stop()
        {
            s_state = PlayState.Stopped;
        }

        public static void Pause()
        {
            if (s_state == PlayState.Playing)
            {
                s_state = PlayState.Paused;
            }
        }

        public static void Resume()
        {
            if (s_state == PlayState.Paused && s_song != null)
            {
                s_state = PlayState.Playing;
            }
        }
    }
}
