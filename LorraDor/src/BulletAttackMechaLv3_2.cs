/*
 * Runs a mecha enemy's attack as one entity sequence holding four bullet formula modules: two
 * plain formulas and two ring formulas. Initialize builds the enemy, the sequence and all modules
 * once. CreateAttack rescales the ring modules for the current difficulty factor, and StartShoot
 * anchors the sequence to the level clock and starts it. Update advances enemy and sequence each
 * frame, and OnAttackEnd marks both as finished. The members marked [Inject] rely on Ninject
 * property injection.
 */
namespace LorraDor
{
	using System;
   using SyveRa;
   using Microsoft.Xna.Framework;

   public class BulletAttackMechaLv3_2 : IBulletAttacker
   {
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

      /// <summary>
      /// Owns the four modules; StartShoot, Update and OnAttackEnd reach the modules only through
      /// this sequence.
      /// </summary>
      protected EntitySequence m_bulletSequence;
      protected IDynamicEntity2D m_enemy;
      /// <summary>
      /// Modules 1 and 2 keep their Initialize settings for every attack; CreateAttack retunes only
      /// the two BigRing modules.
      /// </summary>
      protected BulletFormulaModule m_formulaModule1;      
      protected BulletFormulaModule m_formulaModule2;
      protected BulletFormulaModule m_formulaModuleBigRing1;
      protected BulletFormulaModule m_formulaModuleBigRing2;

      public virtual void Initialize()
      {
         // The enemy is created once and reused for every attack; its Dead flag is toggled instead
         // of recreating it.
         m_enemy = m_entityFactory.Create("enemy_mecha") as IDynamicEntity2D;
         m_enemy.Initialize();

         m_bulletSequence = m_kernelWrapper.GetKernel().GetNamed<ISequence>("EntitySequence") as EntitySequence;
         m_bulletSequence.SetEntity(m_enemy);
         m_bulletSequence.Duration = 3.0f;

         // The four modules are configured differently, so each GetNamed call must yield its own
         // instance. Each module gets a distinct Guid, starts inactive and uses Duration 3.0 to
         // match the sequence.
         m_formulaModule1 = m_kernelWrapper.GetKernel().GetNamed<IModule>("BulletFormulaModule") as BulletFormulaModule;
         m_formulaModule1.FormulaName = "Module1";
         m_formulaModule1.NextWaveIntervals = new float[] { 1000 };
         m_formulaModule1.BulletName = "bullet_blitz";
         m_formulaModule1.NumOfBullets = 10;
         m_formulaModule1.StartTime = 0.01f;
         m_formulaModule1.Register(m_enemy);
         m_formulaModule1.Guid = "0";
         m_formulaModule1.Active = false;
         m_formulaModule1.Duration = 3.0f;
         m_bulletSequence.AddModule(m_formulaModule1);
         
         m_formulaModule2 = m_kernelWrapper.GetKernel().GetNamed<IModule>("BulletFormulaModule") as BulletFormulaModule;
         m_formulaModule2.FormulaName = "Module2";
         m_formulaModule2.NextWaveIntervals = new float[] { 1000 };
         m_formulaModule2.BulletName = "bullet_blitz";
         m_formulaModule2.NumOfBullets = 10;
         m_formulaModule2.StartTime = 0.01f;
         m_formulaModule2.Register(m_enemy);
         m_formulaModule2.Guid = "1";
         m_formulaModule2.Active = false;
         m_formulaModule2.Duration = 3.0f;
         m_bulletSequence.AddModule(m_formulaModule2);

         m_formulaModuleBigRing1 = m_kernelWrapper.GetKernel().GetNamed<IModule>("BulletFormulaModule") as BulletFormulaModule;
         m_formulaModuleBigRing1.FormulaName = "BigRing1";
         m_formulaModuleBigRing1.NextWaveIntervals = new float[] { 2000 };
         // The two rings start at 0.5 and 1.5, one apart. CreateAttack later replaces their
         // interval and bullet count.
         m_formulaModuleBigRing1.StartTime = 0.5f;
         m_formulaModuleBigRing1.Register(m_enemy);
         m_formulaModuleBigRing1.BulletName = "bullet_blitz";
         m_formulaModuleBigRing1.NumOfBullets = 13;
         m_formulaModuleBigRing1.Guid = "2";
         m_formulaModuleBigRing1.Active = false;
         m_formulaModuleBigRing1.Duration = 3.0f;
         m_bulletSequence.AddModule(m_formulaModuleBigRing1);

         m_formulaModuleBigRing2 = m_kernelWrapper.GetKernel().GetNamed<IModule>("BulletFormulaModule") as BulletFormulaModule;
         m_formulaModuleBigRing2.FormulaName = "BigRing2";
         m_formulaModuleBigRing2.NextWaveIntervals = new float[] { 2000 };
         m_formulaModuleBigRing2.StartTime = 1.5f;
         m_formulaModuleBigRing2.Register(m_enemy);
         m_formulaModuleBigRing2.BulletName = "bullet_blitz";
         m_formulaModuleBigRing2.NumOfBullets = 13;
         m_formulaModuleBigRing2.Guid = "3";
         m_formulaModuleBigRing2.Active = false;
         m_formulaModuleBigRing2.Duration = 3.0f;
         m_bulletSequence.AddModule(m_formulaModuleBigRing2);
      }

      public void Clear()
      {
      }

      public void OnAttackEnd()
      {       
         // Marks the enemy finished before ending the sequence; CreateAttack clears the flag again
         // for the next attack.
         m_enemy.Dead = true;
         m_bulletSequence.OnEnd();
      }

      public EnemyVis GetVis()
      {
         // Returns null when the active animation's default vis is not an EnemyVis.
         return m_enemy.GetActiveAnimation().GetDefaultVis() as EnemyVis;
      }

      public DynamicEntity2D GetEntity()
      {
         // Direct cast: throws InvalidCastException if the factory produced another
         // IDynamicEntity2D type.
         return (DynamicEntity2D)m_enemy;
      }

      public void Update()
      {
         m_enemy.Update();
         m_bulletSequence.Update();
      }

      public void Draw(Vector2 position)
      {
         // The position is written just before drawing, so the caller decides where the enemy
         // appears on every Draw call.
         m_enemy.PositionProp.Value = position;
         m_enemy.Draw();
      }

      /// <summary>
      /// Must run before StartShoot. At factor 0 the rings use interval 2000 and 13 bullets, at 0.5
      /// they use 1650 and 13 + 4 = 17, and at 1 they use 1300 and 21.
      /// </summary>
      public virtual void CreateAttack(float shootDuration)
      {
         float factor = m_parameter.GetDifficultyFactor();

         // A new one-element array is assigned on every call instead of editing the array set in
         // Initialize.
         m_formulaModuleBigRing1.NextWaveIntervals = new float[] { MathHelper.Lerp(2000.0f, 1300.0f, factor) };
         m_formulaModuleBigRing2.NextWaveIntervals = new float[] { MathHelper.Lerp(2000.0f, 1300.0f, factor) };

         m_formulaModuleBigRing1.NumOfBullets = 13 + (int)MathHelper.Lerp(0, 8, factor);
         m_formulaModuleBigRing2.NumOfBullets = 13 + (int)MathHelper.Lerp(0, 8, factor);

         m_formulaModuleBigRing1.DiffifultyFactor = factor;
         m_formulaModuleBigRing2.DiffifultyFactor = factor;

        
         // Revives the enemy after OnAttackEnd set it dead.
         m_enemy.Dead = false;
      }

      public virtual void StartShoot()
      {
         // Level time is divided by 1000 to become the sequence start. Dead is cleared before
         // OnStart so that a sequence ended by OnAttackEnd can run again.
         m_bulletSequence.StartTime = m_gameTime.GetLevelTime() / 1000.0f;
         m_bulletSequence.Dead = false;
         m_bulletSequence.OnStart();
      }

      public ISequence GetSequence()
      {
         return m_bulletSequence;
      }
	}
}
