/*
 * Builds a mecha enemy and three bullet formula modules that fire "bullet_blitz" from that enemy
 * into one shared entity sequence, then runs them through an attack cycle. Initialize must run
 * first, because it creates the enemy and modules that every other method uses. CreateAttack
 * revives the enemy and tunes only the third module to the difficulty factor. StartShoot switches
 * the sequence on and starts all three modules, and OnAttackEnd undoes this. Update and Draw
 * forward to the enemy, and Draw first places it at the given position.
 */
using SyveRa;
using Microsoft.Xna.Framework;

namespace LorraDor
{
	public class BulletAttackMechaLv3_1 : IBulletAttacker
	{
		protected EntitySequence m_bulletSequence;
		protected IDynamicEntity2D m_enemy;
		protected BulletFormulaModule m_formulaModule1;
		protected BulletFormulaModule m_formulaModule2;
		protected BulletFormulaModule m_formulaModule3;
		
		[Inject]
		public IEntityFactory m_entityFactory
		{
			protected get;
			set;
		}
		
		[Inject]
		public ISystemInfo m_systemInfo
		{
			protected get;
			set;
		}
		
		[Inject]
		public RunnerPlayer m_player 
		{
			protected get;
			set;
		}
		
		[Inject]
		public IGameTime m_gameTime
		{
			protected get;
			set;
		}
		
		[Inject]
		public DropItemMover m_itemMover
		{
			protected get;
			set;
		}
		
		[Inject]
		public RunnerState m_runnerState
		{
			protected get;
			set;
		}
		
		[Inject]
		public RunnerModeManager m_runnerModeManager
		{
			protected get;
			set;
		}
		
		[Inject]
		public RunnerParameterProxy m_parameter
		{
			protected get;
			set;
		}
		
		[Inject]
		public IEffectManager m_effectManager
		{
			protected get;
			set;
		}
		
		[Inject]
		public BulletManager m_bulletManager
		{
			protected get;
			set;
		}
		
		[Inject]
		public NinjectKernelWrapper m_kernelWrapper
		{
			protected get;
			set;
		}
		
		[Inject]
		public PlayerBullets m_playerBullets
		{
			protected get;
			set;
		}
			
		
		public virtual void Initialize()
		{
			m_enemy = (IDynamicEntity2D)m_entityFactory.Create("enemy_mecha");
			m_enemy.Initialize();		
			
			// The one sequence is registered with all three modules, so its Active flag turns the
			// bullets of every module on or off together.
			m_bulletSequence = (EntitySequence)m_kernelWrapper.GetKernel().GetNamed<ISequence>("EntitySequence");
			// Each module is resolved by name from the kernel and differs here only in
			// FormulaName; all three start with one wave interval of 1000.0 and the same bullet
			// name.
			m_formulaModule1 = (BulletFormulaModule)m_kernelWrapper.GetKernel().GetNamed<IModule>("BulletFormulaModule");
			m_formulaModule1.FormulaName = "Module1";
			m_formulaModule1.NextWaveIntervals = new float[]{1000.0f};
			m_formulaModule1.Register(m_enemy);
			m_formulaModule1.RegisterSequence(m_bulletSequence);
			m_formulaModule1.BulletName = "bullet_blitz";
			
			m_formulaModule2 = (BulletFormulaModule)m_kernelWrapper.GetKernel().GetNamed<IModule>("BulletFormulaModule");
			m_formulaModule2.FormulaName = "Module2";
			m_formulaModule2.NextWaveIntervals = new float[]{1000.0f};
			m_formulaModule2.Register(m_enemy);
			m_formulaModule2.RegisterSequence(m_bulletSequence);
			m_formulaModule2.BulletName = "bullet_blitz";
			
			m_formulaModule3 = (BulletFormulaModule)m_kernelWrapper.GetKernel().GetNamed<IModule>("BulletFormulaModule");
			m_formulaModule3.FormulaName = "Module3";
			m_formulaModule3.NextWaveIntervals = new float[]{1000.0f};
			m_formulaModule3.Register(m_enemy);
			m_formulaModule3.RegisterSequence(m_bulletSequence);
			m_formulaModule3.BulletName = "bullet_blitz";
		}
		
		public void Clear()
		{				
		}
		
		public void OnAttackEnd()
		{
			// This undoes CreateAttack and StartShoot: the enemy is marked dead and the shared
			// sequence is switched off before each module's OnEnd.
			m_enemy.Dead = true;
			m_bulletSequence.Active = false;
			m_formulaModule1.OnEnd();
			m_formulaModule2.OnEnd();
			m_formulaModule3.OnEnd();
		}
		
		public EnemyVis GetVis()
		{
			// If the active animation's default vis is not an EnemyVis, this cast throws
			// InvalidCastException.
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
			// The enemy's position is overwritten on each Draw call, so the caller decides where
			// it appears.
			m_enemy.PositionProp.Value = position;
			m_enemy.Draw();
		}
		
		public virtual void CreateAttack(float shootDuration)
		{
			m_enemy.Dead = false;
			
			// The factor is the Lerp amount. Factor 0 gives interval 1300 and 20 bullets, 0.5
			// gives 1075 and 24, and 1 gives 850 and 28; the int cast truncates, so 0.3 adds 2
			// bullets. Modules 1 and 2 keep the values set in Initialize.
			float factor = m_parameter.GetDifficultyFactor();
			
			m_formulaModule3.DiffifultyFactor = factor;
			m_formulaModule3.NextWaveIntervals = new float[]{MathHelper.Lerp(1300.0f, 850.0f, factor)};
			m_formulaModule3.NumOfBullets = 20 + (int)MathHelper.Lerp(0, 8, factor);
		}
		
		// IBulletAttacker
		public virtual void StartShoot()
		{
			m_bulletSequence.Active = true;
			m_formulaModule1.OnStart();
			m_formulaModule2.OnStart();
			m_formulaModule3.OnStart();
		}

		public ISequence GetSequence()
		{
			return m_bulletSequence;
		}
			
	}
}
