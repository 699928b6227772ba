/*
 * Keeps a level clock that can be paused. Update reads level time from IGameTime and subtracts an
 * accumulated pause offset, giving GameTime, the time since OnStart and the time since the last
 * Update.
 */
using Ninject;

namespace SyveRa
{
    public class TimeHelper : ITimeHelper
    {
        [Inject]
        public IGameTime m_globalGameTime { protected get; set; }

        private float m_lastFrameTime;
        
        private float m_gameTime;
        public float GameTime { get { return m_gameTime; } }

        private float m_startTime;
        public float StartTime { get { return m_startTime; } }

        private float m_elapsedTime;
        public float ElapsedTime { get { return m_elapsedTime; } }

        protected float m_elapsedFrameTime;
        public float ElapsedFrameTime { get { return m_elapsedFrameTime; } }

        private float m_pauseOffset;
        private float m_pauseStart;
        private float m_originalTime;
        private bool m_paused;

        public TimeHelper()
        {
            m_pauseOffset = 0.0f;
            m_pauseStart = 0.0f;
        }

        public void PauseStart()
        {
            // While paused, Update sets the offset to time minus this value, which freezes
            // GameTime at its value at the last Update. For example, pause at time 10 with offset
            // 0: at time 15 the offset is 5 and GameTime stays 10, and after PauseEnd, time 16
            // gives 11.
            m_pauseStart = m_originalTime - m_pauseOffset;
            m_paused = true;
        }

        public void PauseEnd()
        {
            m_paused = false;
        }

        public void OnStart()
        {
            float time = m_globalGameTime.GetLevelTime();
            m_startTime = time  - m_pauseOffset;
            m_elapsedTime = 0.0f;
            m_elapsedFrameTime = 0.0f;
            m_lastFrameTime = time - m_pauseOffset;
        }

        public void Update()
        {
            float time = m_globalGameTime.GetLevelTime();

            m_originalTime = time;

            if (m_paused)
                m_pauseOffset = time - m_pauseStart;

            m_gameTime = time - m_pauseOffset;

            m_elapsedFrameTime = m_gameTime - m_lastFrameTime;
            m_lastFrameTime = m_gameTime;

            m_elapsedTime = m_gameTime - m_startTime;
        }
    }
}
