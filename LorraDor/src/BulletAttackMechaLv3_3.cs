/*
 * Runs one enemy mecha attack by pairing a single enemy entity with four bullet formula modules
 * that all share that enemy and one bullet sequence. Initialize must run first. CreateAttack
 * revives the enemy, StartShoot starts every module, Update advances the two spiral modules and
 * the enemy each frame, and OnAttackEnd kills the enemy and ends all four modules. Draw sets the
 * enemy's position from the caller on each call, so whoever draws it owns its position.
 */
using Microsoft.Xna.Framework;
using SyveRa;

namespace LorraDor
{
	public class BulletAttackMechaLv3_3 : IBulletAttacker
	{
		protected EntitySequence m_bulletSequence;
		protected IDynamicEntity2D m_enemy;
		protected BulletFormulaModule m_formulaModule1;
		protected BulletFormulaModule m_formulaModule2;
		protected BulletFormulaModule m_formulaModule3;
		protected BulletFormulaModule m_formulaModule4;

		[Inject]
		public IEntityFactory m_entityFactory { protected get; set; }
		[Inject]
		public ISystemInfo m_systemInfo { protected get; set; }
		[Inject]
		public RunnerPlayer m_player { protected get; set; }
		[Inject]
		public IGameTime m_gameTime { protected get; set; }
		[Inject]
		public DropItemMover m_itemMover { protected get; set; }
		[Inject]
		public RunnerState m_runnerState { protected get; set; }
		[Inject]
		public RunnerModeManager m_runnerModeManager { protected get; set; }
		[Inject]
		public RunnerParameterProxy m_parameter { protected get; set; }
		[Inject]
		public IEffectManager m_effectManager { protected get; set; }
		[Inject]
		public BulletManager m_bulletManager { protected get; set; }
		[Inject]
		public NinjectKernelWrapper m_kernelWrapper { protected get; set; }
		[Inject]
		public PlayerBullets m_playerBullets { protected get; set; }

		public virtual void Initialize()
		{
			// The cast requires the factory entry for this name to produce an IDynamicEntity2D.
			// GetEntity and GetVis later also rely on it being a DynamicEntity2D whose default
			// visual is an EnemyVis.
			m_enemy = (IDynamicEntity2D)m_entityFactory.Create("enemy_mecha");
			m_enemy.Initialize();

			// Every module below registers this same sequence, so GetSequence returns the one
			// sequence that all four modules emit into.
			m_bulletSequence = (EntitySequence)m_kernelWrapper.GetKernel().GetNamed<ISequence>("EntitySequence");

			// Each module is fetched from the kernel by name and configured in place. The two
			// named formulas use an interval of 1000, while the spiral ones below use 100, ten
			// times as often, with one bullet per wave.
			m_formulaModule1 = (BulletFormulaModule)m_kernelWrapper.GetKernel().GetNamed<IModule>("BulletFormulaModule");
			m_formulaModule1.FormulaName = "Module1";
			m_formulaModule1.NextWaveIntervals = new []{1000.0f};
			m_formulaModule1.Register(m_enemy);
			m_formulaModule1.RegisterSequence(m_bulletSequence);
			m_formulaModule1.BulletName = "bullet_blitz";

			m_formulaModule2 = (BulletFormulaModule)m_kernelWrapper.GetKernel().GetNamed<IModule>("BulletFormulaModule");
			m_formulaModule2.FormulaName = "Module2";
			m_formulaModule2.NextWaveIntervals = new []{1000.0f};
			m_formulaModule2.Register(m_enemy);
			m_formulaModule2.RegisterSequence(m_bulletSequence);
			m_formulaModule2.BulletName = "bullet_blitz";

			m_formulaModule3 = (BulletFormulaModule)m_kernelWrapper.GetKernel().GetNamed<IModule>("BulletFormulaModule");
			m_formulaModule3.FormulaName = "Spiral1";
			m_formulaModule3.NextWaveIntervals = new []{100.0f};
			m_formulaModule3.Register(m_enemy);
			m_formulaModule3.RegisterSequence(m_bulletSequence);
			m_formulaModule3.BulletName = "bullet_blitz";
			m_formulaModule3.NumOfBullets = 1;

			m_formulaModule4 = (BulletFormulaModule)m_kernelWrapper.GetKernel().GetNamed<IModule>("BulletFormulaModule");
			m_formulaModule4.FormulaName = "Spiral2";
			m_formulaModule4.NextWaveIntervals = new []{100.0f};
			m_formulaModule4.Register(m_enemy);
			m_formulaModule4.RegisterSequence(m_bulletSequence);
			m_formulaModule4.BulletName = "bullet_blitz";
			m_formulaModule4.NumOfBullets = 1;
		}

		public void Clear()
		{
		}

		public void OnAttackEnd()
		{
			m_enemy.Dead = true;
			m_formulaModule1.OnEnd();
			m_formulaModule2.OnEnd();
			m_formulaModule3.OnEnd();
			m_formulaModule4.OnEnd();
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
			// Only the spiral modules are advanced here, and the enemy is updated after them.
			m_formulaModule3.Update();
			m_formulaModule4.Update();

			m_enemy.Update();
		}

		public void Draw(Vector2 position)
		{
			// The position is overwritten on every draw, so the caller's coordinate replaces
			// whatever the enemy's own Update set.
			m_enemy.PositionProp.Value = position;
			m_enemy.Draw();
		}

		public virtual void CreateAttack(float shootDuration)
		{
			// Clearing Dead undoes OnAttackEnd, so the same enemy instance is reused across
			// attacks. shootDuration is not read.
			m_enemy.Dead = false;
		}

		public virtual void StartShoot()
		{
			m_formulaModule1.OnStart();
			m_formulaModule2.OnStart();
			m_formulaModule3.OnStart();
			m_formulaModule4.OnStart();
		}

		public ISequence GetSequence()
		{
			return m_bulletSequence;
		}
	}
}
