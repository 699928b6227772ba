/*
 * Tracks game and level time in milliseconds from one stopwatch, with a time scale and a pause
 * state. OnGameStart must run first to create the stopwatch, OnNewFrame once per frame to sample
 * it, and OnLevelStart when a level begins. Level time is the current frame time minus a level
 * start time. Scaling, pausing and jumps all work by moving that start time, or by freezing at a
 * pause time.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace SyveRa
{
  public class GameTime: IGameTime
  {
    private double m_lastFrameTime;
    private double m_currentFrameTime;
    private double m_levelTime;

    private double m_frameElapsedTimeAbsolute;
    private double m_frameElapsedTimeRelative;
    private double m_timeScale;

    private double m_levelStartTime;

    private double m_levelPauseTime;

    private bool m_paused;

    private System.Diagnostics.Stopwatch m_stopwatchAbsoluteGameTime;

    [Ninject.Inject]
    public ISongManager m_songManager { private get; set; }

    [Ninject.Inject]
    public ISoundManager m_soundManager { private get; set; }

    [Ninject.Inject]
    public ISystemInfo m_systemInfo { private get; set; }

    public float GetLevelTime()
    {
      if(m_paused)
      {
        return (float)(m_levelPauseTime - m_levelStartTime);
      }
      return (float) (m_currentFrameTime - m_levelStartTime );
    }

    public float GetFrameElapsedTime()
    {
      return (float)m_frameElapsedTimeRelative;
    }

    public float GetFrameElapsedSystemTime()
    {
      return (float)m_frameElapsedTimeAbsolute;
    }

    public float GetTotalGameTime()
    {
      return (float) m_stopwatchAbsoluteGameTime.Elapsed.TotalMilliseconds;
    }

    public void OnGameStart()
    {
      m_stopwatchAbsoluteGameTime = new System.Diagnostics.Stopwatch();
      m_stopwatchAbsoluteGameTime.Start();
      m_paused = false;
      m_timeScale = 1.0;
      m_lastFrameTime = 0;
      m_levelTime = 0;
    }

    public void OnLevelStart()
    {
      m_levelTime = 0;
      m_levelStartTime = m_currentFrameTime;
      if (m_paused)
      {
        m_levelPauseTime = m_levelStartTime;
      }
    }

    public void OnNewFrame()
    {
      double currentTime = m_stopwatchAbsoluteGameTime.Elapsed.TotalMilliseconds;
      m_frameElapsedTimeAbsolute = (currentTime - m_lastFrameTime);
      m_lastFrameTime = currentTime;

      m_currentFrameTime = currentTime;

      // Example: a 20 ms frame at scale 0.5 gives 10 ms of scaled time; while paused it is 0.
      m_frameElapsedTimeRelative  =  (double) m_frameElapsedTimeAbsolute  * m_timeScale;

      if(m_paused)
      {
        m_frameElapsedTimeRelative = 0;
      }

      m_levelTime += m_frameElapsedTimeRelative;

      // if we use timescale != 1 then we adjust the level start time so we don't have different gametimes we use a bit a different calculation 
      // for the level timer

      if(m_timeScale != 1 && !m_paused) 
      {
        double timescalediff = m_frameElapsedTimeAbsolute - m_frameElapsedTimeRelative;
        // Level time must grow by the scaled 10 ms, not the real 20 ms, so the start moves forward
        // by the 10 ms difference.
        m_levelStartTime +=timescalediff;
      }

    }

    public void SetTimeScale(float timeScale)
    {
      m_timeScale = timeScale;
    }

    public void Pause()
    {
      if (!m_paused)
      {
        m_paused = true;
        m_levelPauseTime = m_currentFrameTime;
        m_songManager.Pause();
        m_soundManager.Pause();
      }
    }

    public bool IsPaused()
    {
      return m_paused;
    }
    
    public void Continue()
    {
      if (m_paused)
      {
        m_paused = false;
        // Calculate the time passed during the pause and adjust the level start time accordingly

        m_levelStartTime += m_currentFrameTime  - m_levelPauseTime;
        // Example: paused at 5000 ms with start 1000 and resumed at frame time 8000, the start
        // becomes 4000, so level time resumes at 4000. The Min keeps level time from going
        // negative.
        m_levelStartTime = Math.Min(m_currentFrameTime, m_levelStartTime);

        m_songManager.Resume();
        m_soundManager.Continue();
      }
    }

    public void JumpToLevelTime(float levelTime)
    {
      if (m_paused)
      {
        // While paused, level time is read from the pause time, so that is the value that moves.
        m_levelPauseTime = levelTime + m_levelStartTime;
      }
      else
      {
        m_levelStartTime = m_currentFrameTime - levelTime;
      }
      // The song is moved to match the new level time.
      m_songManager.SetPosition(GetLevelTime());
    }

  }
}
