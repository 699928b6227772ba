 namespace SyveRa
{
    /// <summary>
    /// Time source separating real game time from scaled level time.
    /// </summary>
    public interface IGameTime
    {
        float GetLevelTime();
        /// <summary>
        /// Frame time under the current time scale, while the system variant is unscaled.
        /// </summary>
        float GetFrameElapsedTime();
        float GetFrameElapsedSystemTime();

        float GetTotalGameTime();

        /// <summary>
        /// Stopwatch for total game time - not affected by in game timescaling
        /// </summary>
        void OnGameStart();

        /// <summary>
        /// Stopwatch for level time - is affectable by in game timescaling...
        /// </summary>
        void OnLevelStart();

        void OnNewFrame();

        /// <summary>
        /// Affects level time only; total game time is not scaled.
        /// </summary>
        void SetTimeScale(float timeScale);

        void Pause();
        bool IsPaused();
        void Continue();

        void JumpToLevelTime(float levelTime);
    }
}
