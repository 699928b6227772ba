// Stand-in for MonoGame's Microsoft.Xna.Framework.Audio: sounds keep their play state; nothing is
// heard.
namespace Microsoft.Xna.Framework.Audio
{
    public class SoundEffect
    {
        internal SoundEffect()
        {
        }

        public SoundEffectInstance CreateInstance()
        {
            return new SoundEffectInstance();
        }
    }

    public class SoundEffectInstance
    {
        private SoundState m_state = SoundState.Stopped;

        internal SoundEffectInstance()
        {
        }

        public SoundState State { get { return m_state; } }

        public bool IsLooped { get; set; }

        /// <summary>
        /// Stays Playing until Stop; MonoGame's unlooped sounds stop at their end.
        /// </summary>
        public void Play()
        {
            m_state = SoundState.Playing;
        }

        public void Pause()
        {
            if (m_state == SoundState.Playing)
            {
                m_state = SoundState.Paused;
            }
        }

        public void Resume()
        {
            if (m_state == SoundState.Paused)
            {
                m_state = SoundState.Playing;
            }
        }

        public void Stop()
        {
            m_state = SoundState.Stopped;
        }
    }

    public enum SoundState
    {
        Playing,
        Paused,
        Stopped,
    }
}
