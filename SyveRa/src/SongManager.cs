/*
 * Controls background music through the XNA MediaPlayer and holds one loaded song. Two switches
 * gate playback: Ignore turns almost every call into a no-op, while the enable flag only blocks
 * starting or resuming. Load must come before Play, PlayAt, Pause, Resume or Stop can act, because
 * those return early when no song is loaded.
 */
using Microsoft.Xna.Framework.Media;

namespace SyveRa
{
    public class SongManager : ISongManager
    {
        [Inject]
        public IContentLoader m_contentLoader {protected get; set;}

        public bool Ignore
        {
            get { return m_ignore; }
            set { m_ignore = value; }
        }

        bool m_ignore;

        public void Enable(bool enable)
        {
            // Disabling stops current playback at once. Enabling does not restart it, so callers
            // must call Play again.
            if(enable == false)
            {
                Stop();
            }
            m_enable = enable;
        }

        public void OnAppEnter()
        {
        }

        public void OnAppLeave()
        {
        }

        public void EnableMusic(bool enable)
        {
        }

        public void Load(string resource)
        {
            // The resource name is recorded even when Ignore is set, before any other check.
            m_currentlyPlayingUri = resource;
            if(m_ignore) return;
            if(m_song != null)
            {
                MediaPlayer.Stop();
            }
            m_song = m_contentLoader.LoadSong(resource);
        }

        public void SetLoop(bool value)
        {
            if(m_ignore) return;
            MediaPlayer.IsRepeating = value;
        }

        public void Play()
        {
            if(m_ignore) return;
            if(m_song == null) return;
            if(m_enable == false) return;
            MediaPlayer.Play(m_song);
        }

        public void PlayAt(float time)
        {
            if(m_ignore) return;
            if(m_song == null) return;
            if(m_enable == false) return;
            MediaPlayer.Play(m_song);
        }

        public void SetPosition(float time)
        {
            if(m_ignore) return;
        }

        public void Pause()
        {
            // Pause is not gated by the enable flag, unlike Play and Resume.
            if(m_ignore) return;
            if(m_song == null) return;
            MediaPlayer.Pause();
        }

        public void Resume()
        {
            if(m_ignore) return;
            if(m_song == null) return;
            if(m_enable == false) return;
            MediaPlayer.Resume();
        }

        public void Stop()
        {
            if(m_ignore) return;
            if(m_song == null) return;
            MediaPlayer.Stop();
        }

        public void SetVolume(float volume)
        {
            // Volume is applied even with no song loaded or with music disabled.
            if(m_ignore) return;
            MediaPlayer.Volume = volume;
        }

        string m_currentlyPlayingUri;
        bool m_enable = true;
        Microsoft.Xna.Framework.Media.Song m_song;
    }
}
