/*
 * Runs one timed enemy attack at a time. DoAttack picks an attacker from the level and a coin
 * flip. Update then moves it through the ENTER, SHOOT and LEAVE phases and back to STANDBY. Draw
 * and CheckCollide only act while it is entering or shooting. The enemy slides down from above the
 * screen and follows the player's X slowly within 0.3..0.7. It fires for a fixed time, bursts into
 * timed effects and slides back up. Initialize must run after injection and before the first
 * DoAttack, because it prepares the attackers and loads the flash texture used by DrawPostEffect.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SyveRa;

namespace LorraDor
{
	public class BulletFactory
	{
		[Inject]
		public IEntityFactory m_entityFactory 
		{ 
			private get; 
			set; 
		}
		
		[Inject]
		public ISystemInfo m_systemInfo
		{
			private get;
			set;
		}
		
		[Inject]
		public RunnerPlayer m_player
		{
			private get;
			set;
		}
		
		[Inject]
		public IGameTime m_gameTime
		{
			private get;
			set;
		}
		
		[Inject]
		public DropItemMover m_itemMover
		{
			private get;
			set;
		}
		
		[Inject]
		public RunnerState m_runnerState
		{
			private get;
			set;
		}
		
		[Inject]
		public RunnerModeManager m_runnerModeManager
		{
			private get;
			set;
		}
		
		[Inject]
		public RunnerParameterProxy m_parameter
		{
			private get;
			set;
		}
		
		[Inject]
		public IEffectManager m_effectManager
		{
			private get;
			set;
		}

		[Inject]
		public ISoundManager m_soundManager
		{
			private get;
			set;
		}

		[Inject]
		public BulletManager m_bulletManager
		{
			private get;
			set;
		}

		[Inject]
		public NinjectKernelWrapper m_kernelWrapper
		{
			private get;
			set;
		}
		
		[Inject]
		public PlayerBullets m_playerBullets
		{ 
			private get; 
			set; 
		}
		
		[Inject]
		public DropItemManager m_dropItemManager
		{ 
			private get; 
			set; 
		}

		[Inject]
		public IContentLoader m_contentLoader
		{
			private get;
			set;
		}

		[Inject]
		public BulletAttackFactoryLv1_1 m_attackerFactoryLv1_1
		{
			private get;
			set;
		}

		[Inject]
		public BulletAttackFactoryLv1_2 m_attackerFactoryLv1_2
		{
			private get;
			set;
		}

		[Inject]
		public BulletAttackFactoryLv2_1 m_attackerFactoryLv2_1
		{
			private get;
			set;
		}

		[Inject]
		public BulletAttackFactoryLv2_2 m_attackerFactoryLv2_2
		{
			private get;
			set;
		}

		[Inject]
		public BulletAttackMechaLv3_1 m_attackerMechaLv3_1
		{
			private get;
			set;
		}

		[Inject]
		public BulletAttackMechaLv3_2 m_attackerMechaLv3_2
		{
			private get;
			set;
		}

		[Inject]
		public BulletAttackMechaLv3_3 m_attackerMechaLv3_3
		{
			private get;
			set;
		}

		[Inject]
		public ISceneManager m_sceneManager
		{
			private get;
			set;
		}

		[Inject]
		public IBackgroundManager m_backgroundManager 
		{
			private get;
			set;
		}

		/// <summary>
		/// True in ENTER, SHOOT and LEAVE, so it stays true while the enemy leaves, even though it
		/// no longer draws or collides then.
		/// </summary>
		public bool Attack
		{
			get {return (m_phase != Phase.STANDBY);}
		}

		/// <summary>
		/// Horizontal tracking speed per unit of frame elapsed time: an elapsed time of 16 moves
		/// the enemy 0.00032 toward the player.
		/// </summary>
		private const float			m_xSpeed		= 0.00002f;
		/// <summary>
		/// Phase lengths in level-time units, which Update compares against the time since
		/// m_phaseStartTime. m_enterDuration also serves as the lifetime of the destroy effects.
		/// </summary>
		private const float			m_enterDuration	= 500;
		private const float			m_shootDuration	= 3000;
		private const float			m_leaveDuration = 2000;
		/// <summary>
		/// Screen-relative point that Draw passes to the attacker.
		/// </summary>
		private	float				m_xPosition;
		private float				m_enemyYPosition;
		private Phase				m_phase;
		private float				m_phaseStartTime;
		private IBulletAttacker		m_activeAttacker;
		private SyveRa.Random		m_random;
		private BelbedorTexture2D		m_flashTexture;
		/// <summary>
		/// Gates the background stop in DoAttack and the white flash and scroll ramp in
		/// DrawPostEffect.
		/// </summary>
		private bool				m_level3Start	= false;
		private float				m_layer0ScrollSpeed = 0.7f;
		private float				m_layer1ScrollSpeed = 0.9f;

		private enum Phase
		{
			STANDBY,
			ENTER,
			SHOOT,
			LEAVE
		}

		/// <summary>
		/// Clear runs before injection, while m_activeAttacker is still null, so here it only
		/// resets the phase.
		/// </summary>
		public BulletFactory()
		{
			Clear();
			m_random = new SyveRa.Random();
		}

		/// <summary>
		/// Returns to STANDBY at once. m_activeAttacker keeps its reference, so a later Clear or
		/// OnAttackEnd still reaches it.
		/// </summary>
		public void Clear()
		{
			m_phase = Phase.STANDBY;
			if (m_activeAttacker != null)
			{
				m_activeAttacker.Clear();
			}
		}

		public void Initialize()
		{
			m_attackerFactoryLv1_1.Initialize();
			m_attackerFactoryLv1_2.Initialize();
			m_attackerFactoryLv2_1.Initialize();
			m_attackerFactoryLv2_2.Initialize();
			m_attackerMechaLv3_1.Initialize();
			m_attackerMechaLv3_2.Initialize();
			m_attackerMechaLv3_3.Initialize();

			m_flashTexture = m_contentLoader.LoadBelbedorTexture2D("white", "level");
		}
		
		public void DoAttack()
		{
			// ENTER starts at the current level time, with the enemy just above the top edge (Y
			// -0.05) and centred horizontally.
			m_phase 			= Phase.ENTER;
			m_phaseStartTime	= m_gameTime.GetLevelTime();

			m_enemyYPosition	= -0.05f;
			m_xPosition			= 0.5f;

			// One random draw picks between the two attackers of the current level. Any level
			// above 1 uses Mecha 3_1 or 3_2.
			float rand = m_random.NextFloat();
			if (m_parameter.GetLevel() == 0)
			{
				if (rand < 0.5f)
				{
					m_activeAttacker = m_attackerFactoryLv1_1;
				}
				else 
				{
					m_activeAttacker = m_attackerFactoryLv1_2;
				}
			}
			else if (m_parameter.GetLevel() == 1)
			{
				if (rand < 0.5f)
				{
					m_activeAttacker = m_attackerFactoryLv2_1;
				}
				else 
				{
					m_activeAttacker = m_attackerFactoryLv2_2;
				}
			}
			else 
			{
				if (rand < 0.5f)
				{
					m_activeAttacker = m_attackerMechaLv3_1;
				}
				else 
				{
					m_activeAttacker = m_attackerMechaLv3_2;
				}
			}

			// Background layers stop here, and DrawPostEffect ramps them back up during SHOOT.
			if (m_level3Start)
			{
				m_backgroundManager.SetLayerScrollSpeed(0, 0);
				m_backgroundManager.SetLayerScrollSpeed(1, 0);
			}			

			// The attack is built with the shoot length up front. Shooting itself starts later,
			// from Update, when ENTER finishes.
			m_activeAttacker.CreateAttack(m_shootDuration);
		}

		/// <summary>
		/// Needs an attacker already chosen by DoAttack. Update calls this when SHOOT runs out.
		/// </summary>
		public void OnAttackEnd()
		{
			m_activeAttacker.OnAttackEnd();
		}

		public bool CheckCollide(Vector2 position)
		{
			// No hits while idle or leaving, which matches Draw hiding the enemy in those phases.
			if (m_phase == Phase.STANDBY || m_phase == Phase.LEAVE)
			{
				return false;
			}

			bool isCollide	= false;
			EnemyVis vis	= m_activeAttacker.GetVis();
			isCollide		= vis.IntersectPoint(position);


			if (isCollide)
			{
				// Each hit makes two independent 10% rolls: one for a destroy effect and sound at
				// the hit point, one for a dropped item.
				float rand = m_random.NextFloat();
				if (rand < 0.1f)
				{
					m_effectManager.CreateEffect("effect_enemy_destroy_medium", position, m_enterDuration);
					string eventName = "sounds/enemy_destroy";
					m_soundManager.PlayEffect(eventName);
				}

				float drop = m_random.NextFloat();
				if (drop < 0.1f)
				{
					m_dropItemManager.DropBulletFactoryItem(position);
				}
			}

			return isCollide;
		}

		private void EnemyDestroyed()
		{
			// Fifteen effects, staggered 50 apart in level time, each at a random point on the
			// attacker's entity, so the burst spans 0 to 700 after SHOOT ends.
			int numIteration = 15;
			string eventName = "sounds/enemy_destroy";
			m_soundManager.PlayEffect(eventName);
			
			float currentTime = m_gameTime.GetLevelTime();
			for (int i = 0; i < numIteration; ++i)
			{
				Vector2 point = EnemyWrap.GetRandomPoint(m_activeAttacker.GetEntity());
				m_effectManager.CreateTimedEffect("effect_enemy_destroy_medium", point, m_enterDuration, currentTime);
				currentTime += 50;
			}
		}

		public void Update()
		{
			if (m_phase == Phase.STANDBY)
			{
				return;
			}

			// The attacker is updated on every non-idle frame, LEAVE included.
			m_activeAttacker.Update();

			// An equal X leaves the position unchanged. The clamp keeps the enemy within 0.3..0.7
			// whatever the player does.
			if (m_player.GetPosition().X < m_xPosition)
			{
				m_xPosition -= m_gameTime.GetFrameElapsedTime() * m_xSpeed;
			}
			else if (m_player.GetPosition().X > m_xPosition)
			{
				m_xPosition += m_gameTime.GetFrameElapsedTime() * m_xSpeed;
			}
			m_xPosition = Math.Max(m_xPosition, 0.3f);
			m_xPosition = Math.Min(m_xPosition, 0.7f);

			float lerp			= 0;
			float stateElapsed	= m_gameTime.GetLevelTime() - m_phaseStartTime;

			if (m_phase == Phase.ENTER)
			{
				// Example: 250 after entering, lerp is 0.5 and Y is -0.05 + 0.2 * 0.5 = 0.05. Once
				// lerp passes 1, Y keeps its last lerped value and SHOOT begins.
				lerp = stateElapsed / m_enterDuration;
				if (lerp > 1)
				{
					m_phase				= Phase.SHOOT;
					m_phaseStartTime	= m_gameTime.GetLevelTime();
					// Sequence times are the level times scaled by 0.001, so at level time 10000
					// the start is 10.5 and the duration is 3.
					m_activeAttacker.GetSequence().StartTime	= (m_enterDuration + m_gameTime.GetLevelTime()) * 0.001f;
					m_activeAttacker.GetSequence().Duration		= m_shootDuration * 0.001f;
					m_activeAttacker.StartShoot();
				}
				else 
				{
					m_enemyYPosition = MathHelper.Lerp(-0.05f, 0.15f, lerp);
				}
			}
			else if (m_phase == Phase.SHOOT)
			{
				lerp = stateElapsed / m_shootDuration;
				if (lerp > 1)
				{
					// Order matters here: the attacker is told to stop, the burst is spawned, and
					// only then does LEAVE start from the current time.
					OnAttackEnd();
					EnemyDestroyed();
					m_phase				= Phase.LEAVE;
					m_phaseStartTime	= m_gameTime.GetLevelTime();
				}
			}
			else if (m_phase == Phase.LEAVE)
			{
				lerp = stateElapsed / m_leaveDuration;
				if (lerp > 1)
				{
					m_phase = Phase.STANDBY;
				}
				else 
				{
					// Mirrors ENTER over 2000, moving Y from 0.15 back to -0.05.
					m_enemyYPosition = MathHelper.Lerp(0.15f, -0.05f, lerp);
				}
			}
		}

		public void DrawPostEffect()
		{
			if (m_level3Start
				&& (m_phase == Phase.ENTER || m_phase == Phase.SHOOT) 
			   )
			{
				// phasePassed counts from the start of ENTER, so in SHOOT the 500 of ENTER is
				// added back. With packageTime 3500, alpha starts at 1.2 and is 0.2 when SHOOT
				// ends at 3500.
				float phasePassed	= m_gameTime.GetLevelTime() - m_phaseStartTime;
				if (m_phase == Phase.SHOOT)
				{
					phasePassed		+= m_enterDuration;
					// Scroll speeds rise linearly from 0 to the stored values across SHOOT. This
					// block only runs during ENTER or SHOOT.
					float lerp		= (m_gameTime.GetLevelTime() - m_phaseStartTime) / m_shootDuration;
					m_backgroundManager.SetLayerScrollSpeed(0, MathHelper.Lerp(0, m_layer0ScrollSpeed, lerp));
					m_backgroundManager.SetLayerScrollSpeed(1, MathHelper.Lerp(0, m_layer1ScrollSpeed, lerp));
				}

				float packageTime = 3500;
				float alpha = 1.2f - phasePassed / packageTime;

				if (alpha > 0)
				{
					m_sceneManager.GetSpriteBatch().Draw(m_flashTexture, new Rectangle(0, 0, m_systemInfo.GameScreenWidth, m_systemInfo.GameScreenHeight), Color.White * alpha);
				}
			}
		}

		public void Draw()
		{
			if (m_phase != Phase.STANDBY
				&& m_phase != Phase.LEAVE)
			{
				m_activeAttacker.Draw(new Vector2(m_xPosition, m_enemyYPosition));
			}
		}
	}
}
