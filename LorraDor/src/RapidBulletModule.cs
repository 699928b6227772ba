/*
 * A sequence module that the BulletManager drives through UpdateBullets once OnStart has
 * registered it. Each update works out the firing position: the entity's position plus the offset
 * rotated by the entity's rotation. It then asks each event stream to create a shot while that
 * stream's window is open, and lets every stream update its bullets. AddParameter reads the parsed
 * settings by name, and the rank bounds are exposed through MinRank and MaxRank. OnEnd stops new
 * shots, and HasFinished turns true once the sequence has ended or run past its end and every
 * stream reports Finished.
 */
using SyveRa;
using Microsoft.Xna.Framework;

namespace LorraDor
{
    /// <summary>
    /// Fires the volleys of its RapidBulletParameterEvents from the entity, each from its event
    /// time until the sequence ends. Like BulletClusterModule it registers with the BulletManager
    /// on start and is finished once the sequence is over and no bullet is left.
    /// </summary>
    public class RapidBulletModule : SequenceModule, IBulletModule
    {
        private Vector2 m_offset;
        private string m_bulletName;
        private bool m_rotateToMoveDirection;
        /// <summary>
        /// Set by UpdateBullets and reset by OnStart.
        /// </summary>
        private bool m_hasFinished;
        /// <summary>
        /// True after OnEnd. It blocks new shots but not stream updates.
        /// </summary>
        private bool m_ended;
        /// <summary>
        /// Upper rank used when no MaxRank parameter is given. MinRank defaults to 0.
        /// </summary>
        private int m_maxRank = 14;
        private int m_minRank;

        public Vector2 Offset
        {
            set
            {
                m_offset = value;
            }
        }

        public string BulletName
        {
            set
            {
                m_bulletName = value;
            }
        }

        public bool RotateToMoveDirection
        {
            set
            {
                m_rotateToMoveDirection = value;
            }
        }

        public int MinRank
        {
            get
            {
                return m_minRank;
            }
        }

        public int MaxRank
        {
            get
            {
                return m_maxRank;
            }
        }

        [Inject]
        public BulletManager m_bulletManager { protected get; set; }

        [Inject]
        public ISystemInfo m_systemInfo { protected get; set; }

        [Inject]
        public PlayerWrapper m_player { protected get; set; }

        [Inject]
        public AttackStateManager m_attackStateManager { private get; set; }

        public bool HasFinished()
        {
            return m_hasFinished;
        }

        public override void OnStart()
        {
            base.OnStart();

            // Registers this module with the BulletManager. The flags are then reset so a
            // restarted sequence fires again.
            m_bulletManager.AddModule(this);

            m_hasFinished = false;
            m_ended = false;
        }

        /// <summary>
        /// Stops new volleys; bullets already fired keep flying.
        /// </summary>
        public override void OnEnd()
        {
            base.OnEnd();

            m_ended = true;
        }

        public void ClearBullets()
        {
            // Ends each event stream through its own OnEnd.
            foreach (IParameterEvent e in m_events)
            {
                e.OnEnd();
            }
        }

        public void UpdateBullets()
        {
            float rotation = ((m_entity as IDynamicEntity2D) as ITransform2D).GetRotation();
            // The offset is rotated about Z by the entity's rotation before it is added. With
            // rotation π/2, an offset of (10, 0) becomes about (0, 10).
            Vector2 position = ((m_entity as IDynamicEntity2D) as ITransform2D).GetPosition() +
                Vector2.Transform(m_offset, Matrix.CreateFromAxisAngle(Vector3.UnitZ, rotation));

            // Event times are in seconds and level time is in milliseconds.
            float time = m_gameTime.GetLevelTime();
            // The sequence's end in milliseconds: with StartTime 2 and Duration 3, endTime is
            // 5000.
            float endTime = (m_sequence.StartTime + m_sequence.Duration) * 1000.0f;

            bool allFinished = true;
            foreach (IParameterEvent e in m_events)
            {
                RapidBulletParameterEvent stream = (RapidBulletParameterEvent)e;

                // Each stream opens at the sequence start plus the module start plus its own event
                // time. For example, 2 + 0.5 + 1 seconds gives 3500 ms.
                float startTime = (m_sequence.StartTime + m_startTime + e.Time) * 1000.0f;
                // Shots are created only while the window is open, OnEnd has not run, the entity
                // is alive and AttackStateManager does not report the player Dead.
                if (time >= startTime && time <= endTime && !m_ended && !m_entity.Dead &&
                    m_attackStateManager.AttackState != AttackState.Dead)
                {
                    stream.CreateShot(time, startTime, position, rotation, m_player);
                }

                // Every stream is updated each frame, even outside its window, so bullets already
                // fired keep moving.
                stream.Update(m_bulletManager, m_bulletName, time, m_gameTime.GetFrameElapsedTime(), m_rotateToMoveDirection);

                // allFinished stays true only if every stream reports Finished.
                allFinished &= stream.Finished;
            }

            // Finishing needs both conditions: the sequence has ended or passed endTime, and every
            // stream reports Finished.
            if ((m_ended || endTime < time) && allFinished)
            {
                m_hasFinished = true;
            }
        }

        public override void AddParameter(InstanceParameter parameter)
        {
            base.AddParameter(parameter);

            // Each known name sets its field and returns. Any other name is handled by
            // base.AddParameter alone.
            if (parameter.name == "RotateToMoveDirection")
            {
                m_rotateToMoveDirection = (bool)parameter.value;
                return;
            }

            if (parameter.name == "Offset")
            {
                // As in BulletClusterModule, a parsed Y offset is scaled for the screen ratio.
                m_offset = (Vector2)parameter.value;
                // With a YRatioFixFactor of 1.2, a parsed offset of (0, 50) becomes (0, 60). The
                // Offset setter stores its value unscaled.
                m_offset.Y = m_offset.Y * m_systemInfo.YRatioFixFactor;
                return;
            }

            if (parameter.name == "BulletName")
            {
                m_bulletName = (string)parameter.value;
                return;
            }

            if (parameter.name == "MinRank")
            {
                m_minRank = (int)parameter.value;
                return;
            }

            if (parameter.name == "MaxRank")
            {
                m_maxRank = (int)parameter.value;
                return;
            }
        }
    }
}
