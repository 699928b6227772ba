/*
 * Builds enemy attackers that each own one enemy entity and drive bullet-emitting modules resolved
 * by name from the injection kernel, all registered to that enemy and to one shared
 * EntitySequence. The call order shown is Initialize once, then CreateAttack to fill event
 * parameters (shootDuration is divided by 1000 to give event times), then StartShoot to start the
 * modules, and OnAttackEnd to stop them and mark the enemy dead. Update and Draw advance and
 * render the enemy each frame, with Draw first moving it to the given position.
 * BulletAttackFactoryLv1_1 fires one rapid stream with two timed events, BulletAttackFactoryLv1_2
 * reuses a pool of cluster waves whose count grows with each attack, and BulletAttackFactoryLv2_1
 * adds two opposite-spinning streams on top of Lv1_1. Bullet parameters scale with the difficulty
 * factor from RunnerParameterProxy.
 */
using System;
using System.Linq;
using SyveRa;
using Microsoft.Xna.Framework;

namespace LorraDor
{
	public class BulletAttackFactoryLv1_1 : IBulletAttacker
	{
		/// <summary>
		/// Sequence the module puts its bullets into; GetSequence exposes it to callers.
		/// </summary>
		protected EntitySequence m_bulletSequence = null;
		protected IDynamicEntity2D m_enemy;
		/// <summary>
		/// Both events are added to this module once, in Initialize, and CreateAttack only rewrites
		/// their fields.
		/// </summary>
		protected RapidBulletModule m_rapidShotLv1;
		protected RapidBulletParameterEvent m_event1;
		protected RapidBulletParameterEvent m_event2;
		[Inject] public IEntityFactory m_entityFactory { protected get; set; }
		[Inject] public ISystemInfo m_systemInfo { protected get; set; }
		[Inject] public RunnerPlayer m_player { protected get; set; }
		[Inject] public IGameTime m_gameTime { protected get; set; }
		[Inject] public DropItemMover m_itemMover { protected get; set; }
		[Inject] public RunnerState m_runnerState { protected get; set; }
		[Inject] public RunnerModeManager m_runnerModeManager { protected get; set; }
		[Inject] public RunnerParameterProxy m_parameter { protected get; set; }
		[Inject] public IEffectManager m_effectManager { protected get; set; }
		[Inject] public BulletManager m_bulletManager { protected get; set; }
		[Inject] public NinjectKernelWrapper m_kernelWrapper { protected get; set; }
        [Inject] public PlayerBullets m_playerBullets { protected get; set; }

		/// Implement IBulletAttacker interface
		public virtual void Initialize()
		{
			// The enemy acts as the emitter for every module registered below, and Draw moves it
			// before each render.
			m_enemy = (IDynamicEntity2D)m_entityFactory.Create("enemy_factory");
			m_enemy.Initialize();
			
			m_rapidShotLv1 = (RapidBulletModule)m_kernelWrapper.GetKernel().GetNamed<IModule>("RapidBulletModule");
			m_bulletSequence = (EntitySequence)m_kernelWrapper.GetKernel().GetNamed<ISequence>("EntitySequence");
			m_rapidShotLv1.Register(m_enemy);
			m_rapidShotLv1.RegisterSequence(m_bulletSequence);
			m_rapidShotLv1.BulletName = "bullet_pin";
			m_rapidShotLv1.RotateToMoveDirection = true;
			m_event1 = new RapidBulletParameterEvent();
			m_event2 = new RapidBulletParameterEvent();
			m_rapidShotLv1.AddEvent(m_event1);
			// This 1.5 is overwritten by CreateAttack, so it only matters if StartShoot runs
			// before any CreateAttack.
			m_event2.Time = 1.5f;
			m_rapidShotLv1.AddEvent(m_event2);
		}

		/// <summary>
		/// Lv1_1 keeps no counters between attacks, so there is nothing to reset.
		/// </summary>
		public void Clear()
		{
		}

		/// <summary>
		/// Stops the stream and marks the enemy dead; the next CreateAttack sets Dead back to
		/// false.
		/// </summary>
		public virtual void OnAttackEnd()
		{
			m_rapidShotLv1.OnEnd();
			m_enemy.Dead = true;
		}

		public EnemyVis GetVis()
		{
			// The cast throws InvalidCastException if the active animation's default vis is not an
			// EnemyVis.
			return (EnemyVis)m_enemy.GetActiveAnimation().GetDefaultVis();
		}

		public DynamicEntity2D GetEntity()
		{
			return (DynamicEntity2D)m_enemy;
		}

		public void Update()
		{
			m_enemy.Update();
		}

		public void Draw(Vector2 position)
		{
			((ITransform2D)m_enemy).PositionProp.Value = position;
			m_enemy.Draw();
		}

		public virtual void CreateAttack(float shootDuration)
		{
			m_enemy.Dead = false;

			// SetRapidBulletEventLv1 sets Time and AngleSpin to 0, so the spin and time overrides
			// must follow it or they would be lost.
			SetRapidBulletEventLv1(m_event1);
			m_event1.AngleSpin = -0.3f;
			m_event1.Time = 0.0f;
			
			SetRapidBulletEventLv1(m_event2);
			// The second event starts one third into the attack with the opposite spin, e.g.
			// shootDuration 3000 gives 3000 / 3 / 1000 = 1.0.
			m_event2.Time = ((shootDuration / 3.0f) / 1000.0f);
			m_event2.AngleSpin = 0.3f;
		}

		public virtual void StartShoot()
		{
			m_rapidShotLv1.OnStart();
		}

		// NOTE: No time event is created
		protected virtual void SetRapidBulletEventLv1(RapidBulletParameterEvent bulletEvent)
		{
			// With difficulty 0.5: CreateInterval 400 - 50 = 350, BulletsPerShot 4 + (int)2.0 = 6,
			// Speed 4 + 1 = 5; the int cast truncates, so 0.6 gives 4 + (int)2.4 = 6.
			float difficultyFactor = m_parameter.GetDifficultyFactor();
			
			bulletEvent.Time = 0;
			bulletEvent.CreateInterval = 400 - difficultyFactor*100;
			bulletEvent.BulletsPerShot = 4 + (int)(difficultyFactor*4);
			bulletEvent.BaseAngle = 3.14f;
			bulletEvent.AngleSpin = 0;
			bulletEvent.SpreadAngle = 1.57f;
			bulletEvent.Speed = 4 + difficultyFactor*2;
			bulletEvent.SpeedIncrease = 0;
			bulletEvent.BulletAcceleration = 0;
			bulletEvent.MaxSpeed = 1;
			bulletEvent.Spin = 0;
			bulletEvent.SideDisplacement = 0.01f;
			bulletEvent.AimAtUser = false;
		}

		public ISequence GetSequence()
		{
			return m_bulletSequence;
		}
	}

	public class BulletAttackFactoryLv1_2 : IBulletAttacker
	{
		/// <summary>
		/// Size of the wave pool; one attack uses at most 14 slots, always taken from index 0, so
		/// the pool is never exhausted.
		/// </summary>
		protected const int m_maxEvents = 60;

		protected EntitySequence m_bulletSequence = null;
		protected IDynamicEntity2D m_enemy;
		protected BulletClusterModule m_clusterShotLv1;
		/// <summary>
		/// Pooled waves reused on every attack instead of being created again each time.
		/// </summary>
		protected BulletClusterWave[] m_events;
		protected int m_freeEventIndex;
		/// <summary>
		/// Attacks since the last Clear; drives how many clusters the next attack fires.
		/// </summary>
		protected int m_clusterLv1Count;
		[Inject] public IEntityFactory m_entityFactory { protected get; set; }
		[Inject] public ISystemInfo m_systemInfo { protected get; set; }
		[Inject] public RunnerPlayer m_player { protected get; set; }
		[Inject] public IGameTime m_gameTime { protected get; set; }
		[Inject] public DropItemMover m_itemMover { protected get; set; }
		[Inject] public RunnerState m_runnerState { protected get; set; }
		[Inject] public RunnerModeManager m_runnerModeManager { protected get; set; }
		[Inject] public RunnerParameterProxy m_parameter { protected get; set; }
		[Inject] public IEffectManager m_effectManager { protected get; set; }
		[Inject] public BulletManager m_bulletManager { protected get; set; }
		[Inject] public NinjectKernelWrapper m_kernelWrapper { protected get; set; }
		[Inject] public PlayerBullets m_playerBullets { protected get; set; }

		/// Implement IBulletAttacker interface
		public virtual void Initialize()
		{
			m_enemy = (IDynamicEntity2D)m_entityFactory.Create("enemy_factory");
			m_enemy.Initialize();
			
			m_bulletSequence = (EntitySequence)m_kernelWrapper.GetKernel().GetNamed<ISequence>("EntitySequence");
			m_clusterShotLv1 = (BulletClusterModule)m_kernelWrapper.GetKernel().GetNamed<IModule>("BulletClusterModule");
			m_clusterShotLv1.Register(m_enemy);
			m_clusterShotLv1.RegisterSequence(m_bulletSequence);
			m_clusterShotLv1.BulletName = "bullet_simple";
			m_clusterShotLv1.RotateToMoveDirection = true;
			m_clusterShotLv1.Offset = new Vector2(0, 0);
			
			m_events = new BulletClusterWave[m_maxEvents];
			for(int i=0; i<m_maxEvents; i++)
			{
				m_events[i] = (BulletClusterWave)m_kernelWrapper.GetKernel().GetNamed<IParameterEvent>("BulletClusterWave");
			}
		}

		/// <summary>
		/// Resetting the count makes the next attack start again at 6 clusters.
		/// </summary>
		public void Clear()
		{
			m_clusterLv1Count = 0;
			m_freeEventIndex = 0;
		}

		public void OnAttackEnd()
		{
			m_enemy.Dead = true;
		}

		public EnemyVis GetVis()
		{
			return (EnemyVis)m_enemy.GetActiveAnimation().GetDefaultVis();
		}

		public DynamicEntity2D GetEntity()
		{
			return (DynamicEntity2D)m_enemy;
		}

		public void Update()
		{
			m_enemy.Update();
		}

		public void Draw(Vector2 position)
		{
			((ITransform2D)m_enemy).PositionProp.Value = position;
			m_enemy.Draw();
		}

		public virtual void CreateAttack(float shootDuration)
		{
			m_freeEventIndex = 0;
			m_enemy.Dead = false;

			// The pooled waves are re-added below, so the module's events are cleared first.
			m_clusterShotLv1.ClearEvents();
			
			int minClusters = 6;
			// 6 + floor(count * 0.5), capped at 14: counts 0 and 1 give 6, 2 gives 7, and 16 or
			// more give 14.
			int numClusters = System.Math.Min(minClusters + (int)(m_clusterLv1Count*0.5f), 14);
			m_clusterLv1Count++;
			// Waves are spread evenly over the attack, e.g. 3000 ms with 6 clusters gives 0.5
			// apart: times 0, 0.5 … 2.5.
			float clusterDuration = (shootDuration/numClusters)*0.001f; 
			for(int i=0; i<numClusters; i++)
			{
				// i % 2 alternates an extra bullet per cluster on odd waves.
				BulletClusterWave bulletEvent = CreateBulletClusterWaveEvent(i%2);
				bulletEvent.Time = i*clusterDuration;
				m_clusterShotLv1.AddEvent(bulletEvent);
			}
		}

		public virtual void StartShoot()
		{
			m_clusterShotLv1.OnStart();
		}

		// NOTE: No time event is created
		protected virtual BulletClusterWave CreateBulletClusterWaveEvent(int clusterIncrease)
		{
			float difficultyFactor = m_parameter.GetDifficultyFactor();
			
			// Post-increment hands out the next pool slot; the index is reset to 0 only in
			// CreateAttack and Clear.
			BulletClusterWave waveEvent = m_events[m_freeEventIndex++];
			waveEvent.Time = 0;
			waveEvent.BaseAngle = 3.14f;
			waveEvent.SpreadAngle = 0.73f;
			waveEvent.ClusterSideDisplacement = 0;
			waveEvent.NumOfCluster = 1; // set to 1 always
			// With difficulty 0.5, size is 3 + 1 + clusterIncrease, i.e. 4 or 5, and AngleVariance
			// is 1.2 / 4 = 0.3 or 1.2 / 5 = 0.24.
			int clusterSize = 3 + (int)(difficultyFactor*3) + clusterIncrease;
			waveEvent.ClusterSize = clusterSize; 
			waveEvent.Speed = 3 + 1*difficultyFactor;
			waveEvent.Spin = 2;
			waveEvent.SideDisplacement = 0.01f;
			waveEvent.AngleVariance = 1.2f / clusterSize; // Clusters of 30 degs
			waveEvent.SpeedVariance = 0.02f;
			waveEvent.TimeVariance = 0;
			waveEvent.AimAtUser = false;		
			waveEvent.RandomAngle = true;		
			waveEvent.RandomSpeed = true;		
			waveEvent.RandomTime = false;
			
			return waveEvent;
		}

		public ISequence GetSequence()
		{
			return m_bulletSequence;
		}
	}

	// Two slow separated bullets
	public class BulletAttackFactoryLv2_1 : BulletAttackFactoryLv1_1
	{
		// Two spinning bullet streams
		private RapidBulletModule m_rapidShotSpinR;
		/// <summary>
		/// Left and right spin streams sit 0.2 to either side of the enemy; each holds one event
		/// whose sign sets its spin direction.
		/// </summary>
		private RapidBulletModule m_rapidShotSpinL;
		private RapidBulletParameterEvent m_eventSpinL;
		private RapidBulletParameterEvent m_eventSpinR;

        /// <summary>
        /// Supplies a per-attack speed jitter for the spin streams.
        /// </summary>
        private SyveRa.Random m_random = new SyveRa.Random();

		public override void Initialize()
		{
			// Base must run first because it creates m_enemy and m_bulletSequence, which the spin
			// modules register.
			base.Initialize();
			
			m_rapidShotSpinR = (RapidBulletModule)m_kernelWrapper.GetKernel().GetNamed<IModule>("RapidBulletModule");
			m_rapidShotSpinL = (RapidBulletModule)m_kernelWrapper.GetKernel().GetNamed<IModule>("RapidBulletModule");
			m_rapidShotSpinR.Register(m_enemy);
			m_rapidShotSpinR.RegisterSequence(m_bulletSequence);
			m_rapidShotSpinR.BulletName = "bullet_simple";
			m_rapidShotSpinR.RotateToMoveDirection = true;
			m_rapidShotSpinR.Offset = new Vector2(0.2f, 0f);
			m_rapidShotSpinL.Register(m_enemy);
			m_rapidShotSpinL.RegisterSequence(m_bulletSequence);
			m_rapidShotSpinL.BulletName = "bullet_simple";
			m_rapidShotSpinL.RotateToMoveDirection = true;
			m_rapidShotSpinL.Offset = new Vector2(-0.2f, 0f);
			m_eventSpinL = new RapidBulletParameterEvent();
			m_eventSpinR = new RapidBulletParameterEvent();
			m_rapidShotSpinL.AddEvent(m_eventSpinL);
			m_rapidShotSpinR.AddEvent(m_eventSpinR);
			
		}

		public override void CreateAttack(float shootDuration)
		{
			// The base call reaches the override below through virtual dispatch, so the main
			// stream uses the fixed difficulty, not the proxy's.
			base.CreateAttack(shootDuration);
			SetRapidBulletEventSpin(m_eventSpinL, -1);
			SetRapidBulletEventSpin(m_eventSpinR, 1);
		}

		public override void StartShoot()
		{
			base.StartShoot();
			m_rapidShotSpinL.OnStart();
			m_rapidShotSpinR.OnStart();
		}

		public override void OnAttackEnd()
		{
			base.OnAttackEnd();
			m_rapidShotSpinL.OnEnd();
			m_rapidShotSpinR.OnEnd();
		}

		protected override void SetRapidBulletEventLv1(RapidBulletParameterEvent bulletEvent)
		{
			// Fixed value gives CreateInterval 340, BulletsPerShot 4 + (int)2.4 = 6, Speed 5.2
			// regardless of game difficulty.
			float difficultyFactor = 0.6f;
			
			bulletEvent.Time = 0;		
			bulletEvent.CreateInterval = 400 - difficultyFactor*100;
			bulletEvent.BulletsPerShot = 4 + (int)(difficultyFactor*4);
			bulletEvent.BaseAngle = 3.14f;
			bulletEvent.AngleSpin = 0;
			bulletEvent.SpreadAngle = 1.57f;
			bulletEvent.Speed = 4 + difficultyFactor*2;
			bulletEvent.SpeedIncrease = 0;
			bulletEvent.BulletAcceleration = 0;
			bulletEvent.MaxSpeed = 1;
			bulletEvent.Spin = 0;
			bulletEvent.SideDisplacement = 0.01f;
			bulletEvent.AimAtUser = false;
		}
		
		private void SetRapidBulletEventSpin(RapidBulletParameterEvent bulletEvent, float angleSpinSign)
		{
			// With difficulty 0.5: CreateInterval 250 - 50 = 200, AngleSpin 2 * sign, Speed 3 plus
			// the random factor.
			float difficultyFactor = m_parameter.GetDifficultyFactor();
			float factor = m_random.NextFloat();
	
			bulletEvent.Time = 0;
			// The int cast truncates, e.g. difficulty 0.333 gives 250 - 33 = 217.
			bulletEvent.CreateInterval = 250 - (int)(100.0f*difficultyFactor);
			bulletEvent.BulletsPerShot = 2;			
			bulletEvent.BaseAngle = 3.14f;
			bulletEvent.AngleSpin = (1 + difficultyFactor*2)*angleSpinSign;
			bulletEvent.SpreadAngle = 3.14f;
			bulletEvent.Speed = 2 + factor + difficultyFactor*2;
			bulletEvent.SpeedIncrease = 0;
			bulletEvent.BulletAcceleration = 0;
			bulletEvent.MaxSpeed = 1;
			bulletEvent.Spin = 2;
			bulletEvent.SideDisplacement = 0.01f;
			bulletEvent.AimAtUser = false;
		}
	}
}
