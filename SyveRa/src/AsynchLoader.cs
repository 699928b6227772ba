using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SyveRa
{
    /// <summary>
    /// Runs queued loading tasks spread over frames: each Update runs tasks for a short time slice
    /// (at least one), so the loading screen keeps being drawn. When the last task has run, the
    /// OnFinish action runs once and the loader is finished until a task is added again.
    /// </summary>
    public class AsynchLoader
    {
        /// <summary>
        /// Milliseconds of tasks per Update.
        /// </summary>
        private const long m_timeSlice = 30;

        private Queue<Action> m_tasks = new Queue<Action>();
        private Action m_onFinish;
        private int m_taskCount;
        private int m_tasksDone;
        private bool m_finished = true;
        private Stopwatch m_stopwatch = new Stopwatch();

        public bool Finished { get { return m_finished; } }

        /// <summary>
        /// Tasks added after the loader finished start a new load, counted from zero.
        /// </summary>
        public void AddTask(Action task)
        {
            if (m_finished)
            {
                m_finished = false;
                m_taskCount = 0;
                m_tasksDone = 0;
            }

            m_tasks.Enqueue(task);
            m_taskCount++;
        }

        /// <summary>
        /// Replaces the action that runs after the last task of the current load.
        /// </summary>
        public void OnFinish(Action onFinish)
        {
            m_onFinish = onFinish;
        }

        /// <summary>
        /// Returns true once every task has run.
        /// </summary>
        public bool Update()
        {
            if (m_finished)
            {
                return true;
            }

            m_stopwatch.Reset();
            m_stopwatch.Start();

            do
            {
                Action task = m_tasks.Dequeue();
                task();
                m_tasksDone++;
            }
            while (m_tasks.Count > 0 && m_stopwatch.ElapsedMilliseconds < m_timeSlice);

            m_stopwatch.Stop();

            if (m_tasks.Count == 0)
            {
                m_finished = true;

                Action onFinish = m_onFinish;
                m_onFinish = null;
                if (onFinish != null)
                {
                    onFinish();
                }
            }

            return m_finished;
        }

        /// <summary>
        /// Share of the current load's tasks that have run, from 0 to 1.
        /// </summary>
        public float GetLoadProgress()
        {
            if (m_finished || m_taskCount == 0)
            {
                return 1.0f;
            }

            return (float)m_tasksDone / m_taskCount;
        }
    }
}
