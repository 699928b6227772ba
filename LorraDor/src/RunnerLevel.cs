/*
 * Runs two timed enemy attacks and schedules when they and other game events happen.
 * MegaBulletDrop is a phase machine: DoAttack starts it in CHARGE, Update advances phases by
 * comparing level time with the phase start, Draw renders by phase, and CheckPlayerCollide reports
 * hits only while shooting. RunnerModeManager, updated each frame, compares level time with stored
 * deadlines to create enemy rows, trigger bullet factory attacks and mega bullets, and end magnet
 * and speed-up item effects. The two attacks exclude each other through their Attack flags, and
 * the items share DropItemMover.SuckRadiusIncrease, adding on start and subtracting on end.
 * OnStart seeds the schedules, while Clear resets item state and the time scale.
 */
using System;
using System.Linq;
using SyveRa;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LorraDor
{
	public class MegaBulletDrop
	{
		/// <summary>
		/// Tracking speed per unit of frame time during CHARGE, e.g. 16 elapsed gives 0.00096 per
		/// frame.
		/// </summary>
		float m_xSpeed = 0.00006f;
		float m_megaBulletSpeed = 1f;

        /// <summary>
        /// Phase lengths compared with level time differences; m_leaveDuration also sets the camera
        /// shake length when shooting starts.
        /// </summary>
        float m_enterDuration = 400;
        float m_chargeDuration = 1500;
        float m_shootDuration = 900;
        float m_leaveDuration = 300;

		IDynamicEntity2D m_enemy;
		IDynamicEntity2D m_megaBullet;
		BelbedorTexture2D m_warningTexture;

		[Inject]
		public IEntityFactory m_entityFactory { private get; set; }
		[Inject]
		public ISystemInfo m_systemInfo { private get; set; }
		[Inject]
		public RunnerPlayer m_player { private get; set; }
		[Inject]
		public IGameTime m_gameTime { private get; set; }
		[Inject]
		public DropItemMover m_itemMover { private get; set; }
		[Inject]
		public RunnerState m_runnerState { private get; set; }
		[Inject]
		public RunnerModeManager m_runnerModeManager { private get; set; }
		[Inject]
		public RunnerParameterProxy m_parameter { private get; set; }
		[Inject]
		public IEffectManager m_effectManager { private get; set; }
		[Inject]
		public IContentLoader m_contentLoader { private get; set; }
        [Inject]
        public ISceneManager m_sceneManager { private get; set; }
        [Inject]
        public ISoundManager m_soundManager { private get; set; }

        /// <summary>
        /// True in every phase but STANDBY; RunnerModeManager checks it before starting a bullet
        /// factory attack.
        /// </summary>
        public bool Attack {
            get { return m_phase != Phase.STANDBY;}
        }

        // Positional variables
        float m_xPosition;
        float m_enemyYPosition;
        float m_megeBulletYPosition;
        /// <summary>
        /// Added to the enemy Y to place the mega bullet relative to the warning enemy.
        /// </summary>
        float m_bulletOffset;
        float m_bulletScale;

        enum Phase
        {
            STANDBY,
            ENTER,
            CHARGE,
            SHOOT,
            LEAVE
        }

        Phase m_phase;
        /// <summary>
        /// Level time when the current phase began; Update measures t against it.
        /// </summary>
        float m_phaseStartTime;

		public MegaBulletDrop()
		{
            // Starting in STANDBY keeps Update and Draw idle until DoAttack.
            Clear();
		}

		public void Clear()
		{
            m_phase = Phase.STANDBY;
		}

		public void Initialize()
		{
			m_enemy = m_entityFactory.Create("enemy_bullet_warning") as IDynamicEntity2D;
            m_megaBullet = m_entityFactory.Create("mega_bullet") as IDynamicEntity2D;
            m_warningTexture = m_contentLoader.LoadBelbedorTexture2D("level_r/warning_sign", "level");
            m_bulletOffset = 0.035f;
		}

		public void DoAttack()
		{
            // Skips ENTER and starts charging at once, with the enemy at y 0, the bullet at the
            // offset, almost zero scale, and x at the player's current X.
            m_phase = Phase.CHARGE;
            m_soundManager.PlayEffect("sounds/warning");
            m_phaseStartTime = m_gameTime.GetLevelTime();
            m_enemyYPosition = 0;
            m_megeBulletYPosition = m_enemyYPosition + m_bulletOffset;
            m_bulletScale = 0.0001f;
			m_enemy.GetPropertyByName("activeAnimation").SetValue("default");
			m_xPosition = m_player.GetPosition().X; 
		}

		/// <summary>
		/// Only the bullet's source point is tested, within 0.1: a player 0.06 across and 0.08 down
		/// is exactly 0.1 away and is not hit.
		/// </summary>
		public bool CheckPlayerCollide(Vector2 playerPosition)
		{
            if (m_phase == Phase.SHOOT)
            {
                Vector2 bulletSourcePos = new Vector2(m_xPosition, m_megeBulletYPosition);
                var dist = (bulletSourcePos - playerPosition).Length();
                if (dist < 0.1f)
                {
                    return true;
                }
            }
			
            return false;
		}

		public void Update()
		{
            // Entities are not updated in STANDBY.
            if (m_phase == Phase.STANDBY)
            {
                return;
            }

			m_enemy.Update();
            m_megaBullet.Update();

			if (m_phase == Phase.CHARGE)
			{
				// Moves one step per frame with no clamp, so x can pass the player's X by part of
				// a step and come back the next frame.
				if (m_player.GetPosition().X < m_xPosition)
				{
					m_xPosition -= m_gameTime.GetFrameElapsedTime() * m_xSpeed;
				}
				else if (m_player.GetPosition().X > m_xPosition)
				{
					m_xPosition += m_gameTime.GetFrameElapsedTime() * m_xSpeed;
				}
			}

            float t = 0;
            // t = elapsed / phase length; each phase switch returns early, so the next phase
            // starts on the next Update with t near 0.
            var phaseDuration = m_gameTime.GetLevelTime() - m_phaseStartTime;

           // phase t runs from 0 -> 1
            if (m_phase == Phase.ENTER)
            {
                t = phaseDuration / m_enterDuration;
                if (t > 1)
                {
                    m_phase = Phase.CHARGE;
                    m_phaseStartTime = m_gameTime.GetLevelTime();
                    return;
                }
                m_enemyYPosition = MathHelper.Lerp(-0.05f, 0.1f, t);
                m_megeBulletYPosition = m_enemyYPosition + m_bulletOffset;
            }

            if (m_phase == Phase.CHARGE)
            {
                // Bullet grows from 0.001 to 1 over 1500, e.g. t 0.5 gives 0.5005; at t > 1
                // shooting starts with a camera shake.
                t = phaseDuration / m_chargeDuration;
                if (t > 1)
                {
                    m_phase = Phase.SHOOT;
                    m_phaseStartTime = m_gameTime.GetLevelTime();

                    m_effectManager.CreateEffect("effect_camerashake", new Vector2(0, 0), m_leaveDuration);
                    return;
                }
                m_bulletScale = MathHelper.Lerp(0.001f, 1f, t);
            }

            if (m_phase == Phase.SHOOT)
            {
                // Bullet falls from enemy Y + offset to 1.1 over 900; with enemy Y 0 and t 0.5 it
                // is at 0.035 + 1.065 * 0.5 = 0.5675. After that the drop returns straight to
                // STANDBY.
                t = phaseDuration / m_shootDuration;
                if (t > 1)
                {
                    m_phase = Phase.STANDBY;
                    m_phaseStartTime = m_gameTime.GetLevelTime();
                    return;
                }
                m_megeBulletYPosition = MathHelper.Lerp(m_enemyYPosition + m_bulletOffset, 1.1f, t);
            }

            if (m_phase == Phase.LEAVE)
            {
                t = phaseDuration / m_leaveDuration;
                if (t > 1)
                {
                    m_phase = Phase.STANDBY;
                    return;
                }
                m_enemyYPosition = MathHelper.Lerp(0.1f, -0.05f, t);
            }
		}

		public void Draw()
		{
            // Positions and scale are pushed from the fields each draw, so Update only needs to
            // change the fields.
            if (m_phase != Phase.STANDBY)
            {
                ((ITransform2D)m_enemy).PositionProp.Value = new Vector2(m_xPosition, m_enemyYPosition);
                ((ITransform2D)m_megaBullet).PositionProp.Value = new Vector2(m_xPosition, m_megeBulletYPosition);
                ((ITransform2D)m_megaBullet).ScaleProp.Value = new Vector2(m_bulletScale, m_bulletScale);

                // While charging, the enemy and a warning sign centered at (x, 0.13) are drawn;
                // while shooting only the bullet.
                if (m_phase == Phase.CHARGE)
                {
                    m_enemy.Draw();
                    m_sceneManager.DrawGameSpriteByWidthCentered(m_warningTexture, new Vector2(m_xPosition, 0.13f), 0.15f, 0.7f, Color.White);
                }
                else if (m_phase == Phase.SHOOT)
                {
                    m_megaBullet.Draw();
                }
            }
		}
	}

	public class RunnerModeManager 
	{
		/// <summary>
		/// Level time of the last MagnetItemOn; the magnet ends ItemMagnetDuration after it.
		/// </summary>
		float m_magnetItemStartTime = 0;
		bool m_magnetItemOn = false;

		/// <summary>
		/// Level time after which the next mega bullet is tried.
		/// </summary>
		float m_nextMegaBulletTime = 0;
        /// <summary>
        /// Rows to count before a factory attack; m_bulletFactoryRowCount counts rows since the
        /// last target was drawn.
        /// </summary>
        int m_bulletFactoryNextRow = 0;
        int m_bulletFactoryRowCount = 0;
        SyveRa.Random m_random = new SyveRa.Random();

        /// <summary>
        /// Set when the wait to the next row is a dangerous interval; it blocks a second dangerous
        /// row in a row and skips factory counting on that pass.
        /// </summary>
        bool m_nextIsDangerousRow = false;
        float m_nextRowTime = 0;

        bool m_speedUp = false;
        /// <summary>
        /// Speed-up time has run out and it will end at the next row creation.
        /// </summary>
        bool m_speedUpWaitEnd = false;
        float m_speedUpStartTime;
        float m_speedUpDuration;

		[Inject]
		public IGameTime m_gameTime { private get; set; }
		[Inject]
		public RunnerPlayer m_player { private get; set; }
        [Inject]
        public ISceneManager m_sceneManager { protected get; set; }
		[Inject]
		public IEffectManager m_effectManager { private get; set; }
		[Inject]
		public ISoundManager m_soundManager { private get; set; }
		[Inject]
		public ISystemInfo m_systemInfo { private get; set; }
		[Inject]
		public RunnerParameterProxy m_parameter { private get; set; }
		[Inject]
		public DropItemMover m_dropItemMover { private get; set; }
		[Inject]
		public MegaBulletDrop m_megaBulletDrop { private get; set; }
		[Inject]
		public BulletFactory m_bulletFactory { private get; set; }
		[Inject]
		public EnemyRowManager m_enemyRowManager { private get; set; }

        public bool SpeedUp
        {
            get { return m_speedUp; }
            set { m_speedUp = value; }
        }

		public RunnerModeManager()
		{
		}

		public void Initialize()
		{
        }

		public void OnStart()
		{
            // A next-row time of 0 makes the first row appear on the first Update once level time
            // is above 0.
            NewRandomMegaBulletEvent();
            NewRandomBulletFactoryEvent();
            m_nextRowTime = 0;
		}

		public void Clear()
		{
            // Schedules are not reset here; OnStart does that. SuckRadiusIncrease is set to 0
            // directly, dropping any magnet or speed-up share.
            m_magnetItemStartTime = 0;
            m_speedUpStartTime = 0;
			m_magnetItemOn = false;
			m_dropItemMover.SuckRadiusIncrease = 0;
            m_nextIsDangerousRow = false;
            m_speedUp = false;
            m_speedUpWaitEnd = false;
            
            m_gameTime.SetTimeScale(1);
		}

        private void NewRandomMegaBulletEvent()
        {
            // E.g. level time 10000 and a drawn interval of 20000 give a next attempt at 30000.
            m_nextMegaBulletTime = m_gameTime.GetLevelTime() + m_random.Between(m_parameter.Data.MegaBulletMinInterval, m_parameter.Data.MegaBulletMaxInterval);
        }

        private void NewRandomBulletFactoryEvent()
        {
            m_bulletFactoryRowCount = 0; // Reset it here to avoid too many mega bullets
            m_bulletFactoryNextRow = m_random.Next(m_parameter.Data.BulletFactoryAppearAfterMinRowCount, m_parameter.Data.BulletFactoryAppearAfterMaxRowCount);
        }

        /// <summary>
        /// A second pickup while active only restarts the timer, so the radius bonus is added once.
        /// </summary>
        public void MagnetItemOn()
        {
            if (m_magnetItemOn)
            {
                m_magnetItemStartTime = m_gameTime.GetLevelTime();
            }
            else
            {
                m_magnetItemOn = true;
                m_magnetItemStartTime = m_gameTime.GetLevelTime();
                m_dropItemMover.SuckRadiusIncrease += m_parameter.Data.ItemMagnetRadiusIncrease;
            }
        }

        public void SpeedUpOn()
        {
            // Uses the data duration and a time scale of 3.
            SpeedUpOn(m_parameter.Data.ItemSpeedRunDuration, 3f);
        }

        /// <summary>
        /// Adds 1 to SuckRadiusIncrease only when no speed-up is already running, matching the
        /// single removal in OnSpeedUpEnd.
        /// </summary>
        public void SpeedUpOn(float duration, float speed)
        {
            // A repeat pickup overwrites the duration and start time and clears the wait flag, so
            // the run is extended.
            m_speedUpDuration = duration;
            if (!m_speedUp)
            {
                m_dropItemMover.SuckRadiusIncrease += 1.0f; // magnet effect during speed run
            }
            m_speedUp = true;
            m_speedUpWaitEnd = false;
            m_speedUpStartTime = m_gameTime.GetLevelTime();
            m_gameTime.SetTimeScale(speed);
            m_effectManager.CreateEffect("effect_camerashake", new Vector2(0, 0), m_parameter.Data.ItemSpeedRunDuration);   
        }

        /// <summary>
        /// Undoes SpeedUpOn: time scale back to 1 and the +1 radius removed.
        /// </summary>
        public void OnSpeedUpEnd()
        {
            m_speedUp = false;
            m_gameTime.SetTimeScale(1);
            m_dropItemMover.SuckRadiusIncrease -= 1.0f; // magnet effect during speed run
        }

        private void OnMagnetItemOff()
        {
            m_magnetItemOn = false;
            m_dropItemMover.SuckRadiusIncrease -= m_parameter.Data.ItemMagnetRadiusIncrease;
            // Clamped at 0, e.g. 0.3 - 0.5 = -0.2 becomes 0.
            m_dropItemMover.SuckRadiusIncrease = Math.Max(m_dropItemMover.SuckRadiusIncrease, 0);
        }

        void HandleRowCreation()
        {
            var timer = m_gameTime.GetLevelTime();
            // Nothing happens until the row deadline has passed.
            if (timer > m_nextRowTime)
            {
                // Create mega bullet
                if (!m_nextIsDangerousRow && !m_speedUp)
                {
                    m_bulletFactoryRowCount++;

                    // Whether it's better to check bulletFactoryRowCount ?
                    if (m_bulletFactoryRowCount >= m_bulletFactoryNextRow)
                    {
                        if (!m_megaBulletDrop.Attack)
                        {
                            NewRandomBulletFactoryEvent();
                            m_bulletFactory.DoAttack();
                            return;
                        }
                        else
                        {
                            m_nextMegaBulletTime = timer + 5000; // add 5 seconds
                            return;
                        }
                    }
                }


                // Create enemies
                float randomValue = m_random.NextFloat();
                // Dangerous rows need no pending dangerous row and no speed-up, so two never come
                // back to back; the draw is compared with DangerousRowProbability.
                if(!m_nextIsDangerousRow && !m_speedUp && randomValue < m_parameter.Data.DangerousRowProbability)
                {
                    m_nextRowTime = timer + m_parameter.Data.DangerousRowInterval;
                    m_nextIsDangerousRow = true;
                }
                else
                {
                    m_nextRowTime = timer + m_parameter.Data.RowInterval;
                    m_nextIsDangerousRow = false;
                }

                m_enemyRowManager.CreateRow();
                
                // Handle SpeedUp and Danger mode
                if (m_speedUp && m_speedUpWaitEnd)
                {
                    OnSpeedUpEnd();
                }
            }
        }

		public void Update()
		{
            // Handle speedUp
            if (m_speedUp && m_gameTime.GetLevelTime() > m_speedUpStartTime + m_speedUpDuration)
            {
                m_speedUpWaitEnd = true;    // To  avoid immediate gamemode change while player is in attack
            }

            // Create rows of enemies
            if (!m_bulletFactory.Attack)    // Make sure no row is created during mega bullet attack
            {
                HandleRowCreation();
            }

            // Mega bullet
            if (m_gameTime.GetLevelTime() > m_nextMegaBulletTime)
            {
                if (!m_bulletFactory.Attack && !m_speedUp) // Cannot occur if factory attack is running or we're in speed up mode
                {
                    m_megaBulletDrop.DoAttack();
                }
                NewRandomMegaBulletEvent();
            }

            // Magnet item
            if (m_magnetItemOn && m_gameTime.GetLevelTime() > m_magnetItemStartTime + m_parameter.Data.ItemMagnetDuration)
            {
                OnMagnetItemOff();
            }
		}


	}
}
