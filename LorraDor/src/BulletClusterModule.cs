/*
 * Fires BulletClusterWave events at their scheduled times and reports when all of their bullets
 * are gone. OnStart registers the module with the bullet manager and clears the finished flag.
 * Each UpdateBullets call finds the waves whose start time fell inside the last frame and spawns
 * them at the entity's rotated offset, then advances every wave. Once the sequence's end time has
 * passed and no wave is left unfinished, HasFinished returns true. MinRank and MaxRank are only
 * stored and exposed here.
 */
using SyveRa;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace LorraDor
{
    public class BulletClusterModule : SequenceModule, IBulletModule
    {
        private Vector2 m_offset;
        private string m_bulletName;
        private bool m_rotateToMoveDirection;
        private bool m_disappearWithEnemy;
        private bool m_hasFinished;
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
        public AttackStateManager m_attackStateManager { private get; set; }
			
		public BulletClusterModule() 
		{
            m_rotateToMoveDirection = false;
            m_disappearWithEnemy = false;
		}

        public override void Initialize()
        {
            base.Initialize();
        }

        public bool HasFinished()
        {
            return m_hasFinished;
        }

		public override void OnStart() 
		{
            base.OnStart();

            m_bulletManager.AddModule(this);

            m_hasFinished = false;
		}

        public override void OnEnd()
        {
            base.OnEnd();

            // Bullets are wiped and the module is marked finished only when DisappearWithEnemy is
            // set and the entity's life energy is zero; otherwise waves keep running after the
            // sequence ends.
            if (m_disappearWithEnemy && EnemyWrap.IsLifeEnergyZero(m_entity))
            {
                m_hasFinished = true;
                Clear();
            }
        }	

        public void ClearBullets()
        {
            Clear();
        }

        private void Clear()
        {
            // Every event in m_events is expected to be a BulletClusterWave; any other event type
            // makes the as-cast yield null.
            foreach (IParameterEvent e in m_events)
            {
                (e as BulletClusterWave).OnEnd();
            }
        }

		public override void Update() 
		{
            base.Update();
		}
		
        public void UpdateBullets()
        {
            float rotation = ((m_entity as IDynamicEntity2D) as ITransform2D).GetRotation();
            // Rotates the offset about Z by the entity's rotation so the spawn point turns with
            // the entity: an offset of (0.1, 0) at rotation π/2 becomes about (0, 0.1).
            Vector2 position = Vector2.Transform(m_offset, Matrix.CreateFromAxisAngle(Vector3.UnitZ, rotation));

            foreach (IParameterEvent e in m_events)
            {
                BulletClusterWave wave = (BulletClusterWave)e;

                // Times are summed in seconds and scaled by 1000 to match level time: sequence
                // start 2, module start 0.5 and event time 0.25 give 2750.
                float startTime = (m_sequence.StartTime + m_startTime + e.Time) * 1000.0f;
                // A wave fires only when its start lies in (level time minus frame time, level
                // time]. With level time 2760 and 20 elapsed, the window is (2740, 2760], which
                // holds 2750, so the wave fires exactly once.
                float timeOfLastFrame = m_gameTime.GetLevelTime();

                // its used, because time of individual bullets isnt available
                if (startTime > timeOfLastFrame - m_gameTime.GetFrameElapsedTime() &&
                    startTime <= timeOfLastFrame && 
                    !m_entity.Dead)
                {
                    // When the attack state is Dead, spawning is skipped but Finished is still
                    // reset. The wave's own Update just below sets it true again if it has no live
                    // bullets.
                    if (m_attackStateManager.AttackState != AttackState.Dead)
                    {
                        wave.CreateWave(m_sequence.StartTime + m_startTime, m_bulletName, ((m_entity as IDynamicEntity2D) as ITransform2D).GetPosition() + position, m_entity);
                    }
                    wave.Finished = false;
                }

                // Every wave is advanced on every call, not just the one firing now, so bullets
                // already in flight keep moving.
                wave.Update(m_rotateToMoveDirection);
            }

            if ((m_sequence.StartTime + m_sequence.Duration) * 1000.0f < m_gameTime.GetLevelTime())
            {
                // Counts waves whose Finished flag is still false; the module finishes only when
                // that count is zero after the sequence has ended.
                int noOfFinished = 0;
                foreach(IParameterEvent e in m_events)
                {
                    if(!(e as BulletClusterWave).Finished)
                    {
                        ++noOfFinished;
                    }
                }

                if (noOfFinished == 0)
                {
                    m_hasFinished = true;
                }
            }
        }

        public override void AddParameter(InstanceParameter parameter)
		{
            base.AddParameter(parameter);

            if (parameter.name == "Repeat")
            {
                m_repeat = (bool)parameter.value;
                return;
            }

            if (parameter.name == "Active")
            {
                Active = (bool)parameter.value;
                AddInitialParameter(parameter);
                return;
            }

            if (parameter.name == "DisappearWithEnemy")
            {
                m_disappearWithEnemy = (bool)parameter.value;
                return;
            }

            if (parameter.name == "RotateToMoveDirection")
            {
                m_rotateToMoveDirection = (bool)parameter.value;
                return;
            }

            if (parameter.name == "Offset")
            {
                m_offset = (Vector2)parameter.value;
                // The Y ratio factor is applied when the parameter is read; the Offset property
                // setter stores its value unscaled.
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
