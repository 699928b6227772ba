/*
 * Sequence module that repeatedly fires bullets from its entity, aimed at the player, and keeps
 * them in a pool of structs that can grow. OnStart registers the module with the bullet manager
 * and schedules the first shot. UpdateBullets may spawn a bullet through CheckAndCreateBullet,
 * then moves, draws and removes live bullets. The module reports finished once its entity is dead
 * or its sequence has ended and no bullets remain. Pool slots are reused through their Dead flag.
 */
using System;
using SyveRa;
using Microsoft.Xna.Framework;

namespace LorraDor
{
	public class PopcornBulletModule : SequenceModule, IBulletModule
	{
        private const float m_speed = 1.0f;
		private const float m_spin = 1.0f;
        private PopcornBulletStruct[] m_bullets;
		private FloatProperty m_bulletCreateMinTimeProp;
		private FloatProperty m_bulletCreateRandomTimeProp;

        [Inject]
        public BulletManager m_bulletManager { protected get; set; }
        [Inject]
        public ISystemInfo m_systemInfo { protected get; set; }
		[Inject]
		public Player m_player { protected get; set; }
		[Inject]
        public VoltageItemManager m_dropItemManager { private get; set; }
        [Inject]
        public Scoring m_scoring { private get; set; }
		[Inject]
		public IRankManager m_rankManager { private get; set; }
		[Inject]
        public IGlobalProperties m_globalProperties { private get; set; }

        /// <summary>
        /// Together with MaxRank, this gives a fixed rank range of 0 to 14.
        /// </summary>
        public int MinRank
        {
			get { return 0; }
        }

        public int MaxRank
        {
			get { return 14; }
        }

        private string m_bulletName;
        private bool m_hasFinished;
		private SyveRa.Random m_random = new SyveRa.Random();
		private float m_shootTime;
		/// <summary>
		/// The pool starts with 8 slots and grows by 16 whenever every slot is live.
		/// </summary>
		private int m_maxBullets = 8;
		private Vector2 m_offset;

		public override void Initialize()
        {
			base.Initialize();

			m_bulletCreateMinTimeProp = (FloatProperty)m_globalProperties.GetPropertyByName("bulletCreateMinTime");
			m_bulletCreateRandomTimeProp = (FloatProperty)m_globalProperties.GetPropertyByName("bulletCreateRandomTime");

            m_bulletName = "bullet_simple";
			
			m_offset = Vector2.Zero;
			
			m_bullets = new PopcornBulletStruct[m_maxBullets];
			for (int i = 0; i < m_maxBullets; i++)
			{
				m_bullets[i].Dead = true;
			}
        }

		/// <summary>
		/// A linear scan returns the first dead slot. When all slots are live, the array is resized
		/// and the new slots are marked dead. With 8 live bullets, the array becomes 24 long and
		/// slot 8 is returned, and Array.Resize copies the existing entries, so live bullets keep
		/// their state.
		/// </summary>
		private int GetFreeBullet()
		{
			// Find  a free bullet
			for (int i = 0; i < m_maxBullets; i++)
			{
				if (m_bullets[i].Dead)
				{
					return i;
				}
			}
			
			
			// Need to grow
			int growPos = m_maxBullets;
			m_maxBullets += 16;
			Array.Resize(ref m_bullets, m_maxBullets);
			for (int i = growPos; i < m_maxBullets; i++)
			{
				m_bullets[i].Dead = true;
			}
			
			return growPos;
		}


		#region ISequenceModule
		
		public bool HasFinished()
        {
            return m_hasFinished;
        }
		
		/// <summary>
		/// The module registers with the bullet manager, clears the finished flag and then
		/// schedules the first shot relative to the current level time.
		/// </summary>
		public override void OnStart()
        {
			base.OnStart();
            m_bulletManager.AddModule(this);
			m_hasFinished = false;
			m_shootTime = GetCreateBulletTime();
        }
		
		
		public override void OnEnd()
        {
        }
		
		
		private void Clear()
        {
			m_hasFinished = true;
        }
		
		
		public override void Update()
        {
			base.Update();
        }
		
		#endregion
		

		/// <summary>
		/// The delay is the minimum plus a random part, divided by rank+1. With a minimum of 1000,
		/// a random part of 500 and rank 1, the next shot is (1000+500)/2 = 750 after the current
		/// level time.
		/// </summary>
		private float GetCreateBulletTime()
		{
			float randomValue = m_random.Between(0, m_bulletCreateRandomTimeProp.Value);
			return (m_bulletCreateMinTimeProp.Value + randomValue) / (m_rankManager.CurrentRank + 1) + m_gameTime.GetLevelTime();
		}


		public void CheckAndCreateBullet()
		{
			float time = m_gameTime.GetLevelTime();

			// A shot needs the scheduled time reached, a live entity, and a level time still
			// inside the sequence, whose seconds are multiplied by 1000 to match. A call fires at
			// most one bullet, so a long frame produces no catch-up shots.
			if (m_shootTime <= time &&
				!m_entity.Dead &&
				(m_sequence.StartTime + m_sequence.Duration) * 1000 >= m_gameTime.GetLevelTime())
			{
				Vector2 direction = -Vector2.UnitY;
				float rotation = (m_entity as IDynamicEntity2D).GetRotation();
				// The offset is rotated with the entity about Z. Since m_offset is zero, bullets
				// start at the entity position.
				Vector2 rotatedOffset = Vector2.Transform(m_offset, Matrix.CreateFromAxisAngle(Vector3.UnitZ, rotation));
				Vector2 position = (m_entity as IDynamicEntity2D).GetPosition() + rotatedOffset;
				// The aim uses the player's position at the moment of firing, so the bullet
				// travels straight and does not home.
				direction = m_player.GetPosition() - position;
				direction.Normalize();

				int bullet = GetFreeBullet();
				m_bullets[bullet].Dead = false;
				m_bullets[bullet].MoveDirection = direction;
				m_bullets[bullet].Position = position;
				m_bullets[bullet].Speed = m_speed;
				m_bullets[bullet].CreationTime = time;

				m_shootTime = GetCreateBulletTime();
			}
		}


		public void UpdateBullets()
		{
			CheckAndCreateBullet();

			int count = 0;
			for (int i = 0; i < m_maxBullets; i++)
			{
				if (!m_bullets[i].Dead)
				{
					float elapsedTime = m_gameTime.GetFrameElapsedTime();
					
					// Each frame, a bullet moves direction × elapsed time × 0.0002 × speed.
					Vector2 position = m_bullets[i].Position + m_bullets[i].MoveDirection * elapsedTime * 0.0002f * m_bullets[i].Speed;
                    // Bullets are kept within a margin of 0.1 beyond the 0 to 1 range, and a
                    // bullet leaving it dies without being drawn.
                    if (position.X >= -0.1f && position.X <= 1.1f && position.Y >= -0.1f && position.Y <= 1.1f)
					{
                        // The time since creation, scaled by 0.01, is passed to the draw call, and
                        // a collision kills the bullet.
                        float time = (m_gameTime.GetLevelTime() - m_bullets[i].CreationTime) * 0.010f;
                        m_bullets[i].Position = position;
                        bool hit = m_bulletManager.DrawBulletAndCheckVoltageLaserCollision(m_bulletName, position, position, time);
                        if (hit)
                        {
                            m_bullets[i].Dead = true;
                        }
					}
					else
					{
						m_bullets[i].Dead = true;
					}
				}
				
				// The count includes only bullets still alive after this frame's move and
				// collision checks.
				if (!m_bullets[i].Dead)
				{
					count++;
				}
			}

			// Finishing needs both the end condition and zero live bullets, so bullets already in
			// flight keep moving after the entity dies.
			if (m_entity.Dead || (m_sequence.StartTime + m_sequence.Duration) * 1000 < m_gameTime.GetLevelTime())
			{
				if (count == 0)
				{
					m_hasFinished = true;
				}
			}
		}
		
		
		/// <summary>
		/// This only marks slots dead, and the finished flag is set later by UpdateBullets once the
		/// end condition holds.
		/// </summary>
		public void ClearBullets()
		{
			for (int i = 0; i < m_maxBullets; i++)
			{
				m_bullets[i].Dead = true;
			}
		}

    }
}
