/*
 * Registers sound effects with a cap on simultaneous instances and registers loops, then plays
 * them by name; it also has pause, stop, continue, clear and reset calls.
 */
namespace SyveRa
{
    public interface ISoundManager
    {
        void RegisterEffect(string name, string filename, int maxSimiltanious);

        /// <summary>
        /// This overload has no name parameter, only the file and the simultaneous-instance cap.
        /// </summary>
        void RegisterEffect(string filename, int maxSimiltanious);

        void PlayEffect(string name);


        void RegisterLoop(string filename);

        void RegisterLoop(string name, string filename);

        void PlayLoop(string name);

        void EndLoop(string name);

        void Pause();

        void Stop();

        void Continue();

        void Clear();

        void Reset();
    }
}
