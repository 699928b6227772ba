/*
 * Builds timed bullet waves for an enemy cluster ship by filling two cluster modules from the base
 * class's shared event pool. Initialize takes the first module from the base and adds a second one
 * from the kernel, bound to the same enemy and bullet sequence. CreateAttack must run before
 * StartShoot for each attack. It rewinds the pool index, then draws one event per wave: first the
 * base module's waves, then the second module's faster waves. StartShoot starts both modules.
 */
namespace LorraDor
{
   using SyveRa;
   using Microsoft.Xna.Framework;

   /// <summary>
   /// This BulletAttackFactory creates bullet patterns used by enemy cluster ships.
   /// The patterns programmed here are more complex than the simple patterns BulletAttackFactoryLv1.
   /// </summary>
   public class BulletAttackFactoryLv2_2 : BulletAttackFactoryLv1_2
   {      
      /// <summary>
      /// Second cluster module, fired alongside the inherited m_clusterShotLv1 and filled only
      /// through CreateBulletClusterWaveEvent2.
      /// </summary>
      private BulletClusterModule m_clusterShotLv2;

      public override void Initialize()
      {
         base.Initialize();
         // Runs after base.Initialize, so this bullet name replaces whatever the base set for the
         // first module.
         m_clusterShotLv1.BulletName = "bullet_simple_inv_small";
            
         // Resolved and registered here rather than in the base, so this module shares the base
         // class's enemy and bullet sequence.
         m_clusterShotLv2 = m_kernelWrapper.GetKernel().GetNamed<IModule>("BulletClusterModule") as BulletClusterModule;
         m_clusterShotLv2.Register(m_enemy);
         m_clusterShotLv2.RegisterSequence(m_bulletSequence);
         m_clusterShotLv2.BulletName = "bullet_simple";
         m_clusterShotLv2.RotateToMoveDirection = true;
         m_clusterShotLv2.Offset = new Vector2(0.0f, 0.00f);
      }

      public override void CreateAttack(float shootDuration)
      {
         // must reset passed event count and enemy state before creating the events
         m_freeEventIndex = 0;
         m_enemy.Dead = false;

         m_clusterShotLv1.ClearEvents();
         float factor = m_parameter.GetDifficultyFactor();
         // Example: factor 0.5 and shootDuration 5000 give 4 + 2 = 6 waves spaced (5000 - 1000) /
         // 6 * 0.001 ≈ 0.667 apart. The last starts at about 3.33, so the final 1000 of
         // shootDuration gets no new first-module waves.
         int numOfClusters = 4 + (int)(factor * 4.0f);
         float waveGap = (shootDuration - 1000.0f) / numOfClusters * 0.001f;

         for (int i = 0; i < numOfClusters; i++)  
         {
            // i % 2 alternates the extra cluster size between 0 and 1 on successive waves.
            BulletClusterWave eventActivator = CreateBulletClusterWaveEvent(i % 2);
            eventActivator.Time = i * waveGap;
            m_clusterShotLv1.AddEvent(eventActivator);
         }

         m_clusterShotLv2.ClearEvents();
         // With the same factor 0.5 and 5000, this gives 3 + 1 = 4 waves spaced 1.25 apart, spread
         // over the whole shootDuration. Events still come from the same pool, so the pool must
         // hold both wave counts together: 14 when factor is 1.
         numOfClusters = 3 + (int)(factor * 3.0f);
         waveGap = shootDuration / numOfClusters * 0.001f;

         for (int i = 0; i < numOfClusters; i++)
         {
            BulletClusterWave eventActivator = CreateBulletClusterWaveEvent2(i % 2);
            eventActivator.Time = i * waveGap;
            m_clusterShotLv2.AddEvent(eventActivator);
         }
      }

      public override void StartShoot()
      {
         // The base start runs first, then the second module is started.
         base.StartShoot();
         m_clusterShotLv2.OnStart();
      }

      /// <summary>
      /// Creates a single cluster wave event. Each cluster will be one celled.
      /// </summary>
      protected override BulletClusterWave CreateBulletClusterWaveEvent(int clusterIncrease)
      {
         float factor = m_parameter.GetDifficultyFactor();

         // Takes the next slot of the shared pool and advances the index. Slots are reused across
         // attacks, so every field is set here, and the caller overwrites Time afterwards.
         BulletClusterWave waveEvent = m_events[m_freeEventIndex++];

         waveEvent.Time = 0.0f;

         waveEvent.BaseAngle = 3.14f;
         waveEvent.SpreadAngle = 0.73f;
         waveEvent.ClusterSideDisplacement = 0.0f;
         waveEvent.NumOfCluster = 1;

         // Example: factor 0.5 and clusterIncrease 1 give 4 + 1 + 1 = 6 bullets, so AngleVariance
         // below is 1.2 / 6 = 0.2; larger clusters get a smaller per-bullet variance.
         int clusterSize = 4 + (int)(factor * 3.0f) + clusterIncrease;
         waveEvent.ClusterSize = clusterSize;

         waveEvent.Speed = 2.0f + 0.7f * factor;
         waveEvent.Spin = 2.0f;
         waveEvent.SideDisplacement = 0.01f;
         waveEvent.AngleVariance = 1.2f / clusterSize;
         waveEvent.SpeedVariance = 0.02f;
         waveEvent.TimeVariance = 0.0f;

         waveEvent.AimAtUser = false;

         waveEvent.RandomAngle = true;
         waveEvent.RandomSpeed = true;
         waveEvent.RandomTime = false;

         return waveEvent;
      }

      /// <summary>
      /// Variant for the second module with the same layout as CreateBulletClusterWaveEvent. It
      /// differs in two ways: cluster size grows by 2 * factor instead of 3 * factor, and speed is
      /// 3 + 0.8 * factor instead of 2 + 0.7 * factor. It draws from the same pool and index.
      /// </summary>
      protected virtual BulletClusterWave CreateBulletClusterWaveEvent2(int clusterIncrease)
      {
         float factor = m_parameter.GetDifficultyFactor();

         BulletClusterWave waveEvent = m_events[m_freeEventIndex++];

         waveEvent.Time = 0.0f;

         waveEvent.BaseAngle = 3.14f;
         waveEvent.SpreadAngle = 0.73f;
         waveEvent.ClusterSideDisplacement = 0.0f;
         waveEvent.NumOfCluster = 1;

         // Example: factor 1 gives 6 or 7 bullets per wave and speed 3.8.
         int clusterSize = 4 + (int)(factor * 2.0f) + clusterIncrease;
         waveEvent.ClusterSize = clusterSize;

         waveEvent.Speed = 3.0f + 0.8f * factor;
         waveEvent.Spin = 2.0f;
         waveEvent.SideDisplacement = 0.01f;
         waveEvent.AngleVariance = 1.2f / clusterSize;
         waveEvent.SpeedVariance = 0.02f;
         waveEvent.TimeVariance = 0.0f;

         waveEvent.AimAtUser = false;

         waveEvent.RandomAngle = true;
         waveEvent.RandomSpeed = true;
         waveEvent.RandomTime = false;

         return waveEvent;
      }
   }
}
