/*
 * A command that loads one sound during Initialize and starts it in OnStart: either a sound effect
 * from the content loader, or a song wrapped in a Playlist. Initialize(XAttribute, bool) must run
 * after injection and before OnStart, since it uses the injected loader and fills the fields
 * OnStart reads.
 */
using System.Xml.Linq;
using Microsoft.Xna.Framework.Audio;

namespace SyveRa
{
    class CmdPlaySoundOnce : ICommand
    {
        private string              m_sound;
        private bool                m_sfx;
        private Playlist            m_playlist;
        private SoundEffect         m_soundEffect;

        [Inject]
        public IContentLoader       m_contentLoader { get; set; }

        [Inject]
        public ISoundManager        m_soundManager { get; set; }

        /// <summary>
        /// When sfx is true, only m_soundEffect is loaded. Otherwise only m_playlist is built from
        /// the same name. OnStart relies on m_sfx to pick the one that was filled.
        /// </summary>
        public void Initialize(XAttribute sound, bool sfx)
        {
            m_sound = sound.Value;
            m_sfx = sfx;

            if (m_sfx)
            {
                m_soundEffect = m_contentLoader.LoadSound(m_sound);
            }
            else
            {
                m_playlist = new Playlist(m_sound);
                m_playlist.LoadContent(m_contentLoader);
            }
        }

        public void Register(IAnimation parent)
        {
        }

        /// <summary>
        /// Plays the loaded item on every call. Nothing here stops or repeats it.
        /// </summary>
        public void OnStart()
        {
            if (m_sfx)
            {
                m_soundManager.PlaySoundEffect(m_soundEffect);
            }
            else
            {
                m_soundManager.PlaySong(m_playlist);
            }
        }

        public void Initialize()
        {
        }

        public void Update()
        {
        }
        public void Draw()
        {
        }

    }
}
