/*
 * Controls music playback: load by resource name, play from the start or a given time, pause,
 * resume, stop, and set volume, position and looping, with app enter and leave hooks and enable
 * switches.
 */
namespace SyveRa
{
    public interface ISongManager
    {
        void Load(string resource);

        void Pause();

        void Play();

        void PlayAt(float time);

        void Resume();

        void SetVolume(float volume);

        void SetPosition(float time);

        void Stop();

        void Enable(bool enable);

        void SetLoop(bool value);

        bool Ignore { get; set; }

        void OnAppEnter();

        void OnAppLeave();

        void EnableMusic(bool enable);

    }
}
