/*
 * Tracks game, start, elapsed and frame times, with OnStart, per-frame Update and PauseStart and
 * PauseEnd calls around pauses.
 */
namespace SyveRa
{
    public interface ITimeHelper
    {
        float GameTime { get; }

        float StartTime { get; }

        float ElapsedTime { get; }

        float ElapsedFrameTime { get; }

        void PauseStart();

        void PauseEnd();


        void OnStart();

        void Update();
    }
}
