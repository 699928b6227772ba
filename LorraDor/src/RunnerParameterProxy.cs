/*
 * Serves the runner's tuning numbers from one AppParamter object and turns them into gameplay
 * answers. Initialize creates the object, sets up the parameter file manager, then fills the
 * object through ParameterProcessor under a fixed domain name and has the file manager save the
 * parameters in a callback. The level and difficulty queries compare the level time from IGameTime
 * with the three cumulative level durations. The enemy health and price lookups map an index or an
 * item id onto single fields, and two prices also grow with the upgrade levels read from
 * DataProxy.
 */
using System;
using Microsoft.Xna.Framework;
using SyveRa;

namespace LorraDor
{
    public class RunnerParameterProxy
    {
        /// <summary>
        /// The domain name under which ReadFromDB looks up this parameter set.
        /// </summary>
        private const string m_domainName = "TeslaRunnerParameter";

        #region Injected Members

        [Inject]
        public ParameterProcessor m_parameterProcessor {private get; set;}

        [Inject]
        public IGameTime m_gameTime {private get; set;}

        [Inject]
        public DataProxy m_dataProxy {private get; set;}

        [Inject]
        public RunnerParameterFileManager m_parameterFileManager {protected get; set;}

        #endregion

        /// <summary>
        /// Every query in this class reads this object. It is replaced by a new instance each time
        /// Initialize runs.
        /// </summary>
        public AppParamter Data { get; set; }


        public RunnerParameterProxy ()
        {   
        }

        /// <summary>
        /// Data must exist before UpdateFromDB runs, because that call passes the object in to be
        /// filled. A new AppParamter holds zero in every field, because its constructor does not
        /// call SetValues.
        /// </summary>
        public void Initialize ()
        {
            this.Data = new AppParamter();
            this.m_parameterFileManager.Initialize();
            this.UpdateFromDB();
        }

        /// <summary>
        /// Passes the existing Data instance, not a copy, together with the domain name. The
        /// callback makes the file manager save the parameters once the processor invokes it.
        /// </summary>
        public void UpdateFromDB ()
        {
            this.m_parameterProcessor.ReadFromDB<AppParamter>(
                Data, 
                m_domainName, ()=>{
                    this.m_parameterFileManager.SaveParameter();
                }
                );
        }

        /// <summary>
        /// Indexes 0 to 6 select the seven numbered enemy levels, 7 selects the bomb enemy and 8
        /// the chest enemy. Any other index falls through and returns 0.
        /// </summary>
        public float GetEnemyHealth(int level)
        {
            switch(level)
            {
            case 0:
                return this.Data.EnemyLv1Health;
            case 1:
                return this.Data.EnemyLv2Health;
            case 2:
                return this.Data.EnemyLv3Health;
            case 3:
                return this.Data.EnemyLv4Health;
            case 4:
                return this.Data.EnemyLv5Health;
            case 5:
                return this.Data.EnemyLv6Health;
            case 6:
                return this.Data.EnemyLv7Health;
            case 7:
                return this.Data.EnemyBombHealth;
            case 8:
                return this.Data.EnemyChestHealth;

            }
            return 0;
        }

        /// <summary>
        /// The thresholds add up: with Level1Duration 120000 and Level2Duration 60000, a level time
        /// of 150000 returns 1 and a level time of 200000 returns 2. A time exactly on a boundary
        /// still counts as the earlier level, because the comparisons are strict.
        /// </summary>
        public int GetLevel()
        {
            float levelTime = this.m_gameTime.GetLevelTime();
            if(levelTime > this.Data.Level1Duration + this.Data.Level2Duration)
            {
                return 2;
            }
            else if (levelTime > this.Data.Level1Duration)
            { 
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Subtracts the durations of the levels before the given one from the total level time.
        /// With the durations above and a level time of 150000, level 1 gives 30000. The level
        /// argument is not checked against the current time, so asking for a later level can give a
        /// negative result.
        /// </summary>
        public float GetLevelElapsedTime(int level)
        {
            float levelTime = this.m_gameTime.GetLevelTime();
            if(level == 2)
            {
                return levelTime - this.Data.Level1Duration - this.Data.Level2Duration;
            }
            else if (level == 1)
            { 
                return levelTime - this.Data.Level1Duration;
            }
            else
            {
                return levelTime;
            }
        }

        /// <summary>
        /// Returns how much of the current level's duration has passed. At a level time of 150000
        /// this is 30000 / 60000 = 0.5. In level 2, with Level3Duration 300000, a time of 330000
        /// gives 150000 / 300000 = 0.5, and Math.Min holds the result at 1 once that duration is
        /// used up.
        /// </summary>
        public float GetDifficultyFactor()
        {
            int level = this.GetLevel();

            if(level == 2)
            {
                return Math.Min(1, this.GetLevelElapsedTime(2) / this.Data.Level3Duration);
            }
            else if (level == 1)
            { 
                return this.GetLevelElapsedTime(1) / this.Data.Level2Duration;
            }
            else
            {
                return this.m_gameTime.GetLevelTime() / this.Data.Level1Duration;
            }
        }

        /// <summary>
        /// The weapon and hitbox prices grow linearly with the upgrade level from DataProxy. With
        /// PriceWeaponLv1 100, PriceWeaponLvIncrease 100 and shoot level 2, item_0 costs 100 + 100
        /// * 2 = 300. The other ids return flat prices, and an id not listed throws an exception.
        /// </summary>
        public int GetPriceByItemId(string id)
        {
            switch(id)
            {
            case "item_0":
                return this.Data.PriceWeaponLv1 + this.Data.PriceWeaponLvIncrease * this.m_dataProxy.GetRunnerShootLevel();
            case "item_1":
                return this.Data.PriceHitboxLv1 + this.Data.PriceHitboxLvIncrease * this.m_dataProxy.GetRunnerHitboxLevel();
            case "item_2":
                return this.Data.PriceFlightRush1;
            case "item_3":
                return this.Data.PriceFlightRush2;
            case "item_4":
                return this.Data.PriceLifeShield;
            case "item_5":
                return this.Data.PriceBulletCancel;
            case "item_6":
                return this.Data.PriceSlowDown;
            case "item_7":
                return this.Data.PriceSurprise;
            case "item_8":
                return this.Data.PriceDeferredDestruction;
            }
            throw new Exception("RunnerParameterProxy: Unknown Item Id");
        }
        
        public int GetPriceOfExtraShip()
        {   
            return this.Data.PriceExtraShip;
		}

        /// <summary>
        /// Plain public fields that ReadFromDB fills. The duration and interval fields are in the
        /// same units as the level time that GetLevel and GetDifficultyFactor compare them with.
        /// </summary>
        public class AppParamter
        {
            public float EnemyLv1Health;
            public float EnemyLv2Health;
            public float EnemyLv3Health;
            public float EnemyLv4Health;
            public float EnemyLv5Health;
            public float EnemyLv6Health;
            public float EnemyLv7Health;
            public float EnemyBombHealth;
            public float EnemyChestHealth;
            public float EnemyBombProbability;
            public float EnemyChestProbability;

            public float BulletLv1Damage;
            public float BulletDamageGrowPerLevel;


            public float PlayerMinHitbox;
            public float PlayerMaxHitbox;

            public float NextWaveTime;
            public float StartSpeed;
            public float Level1EndSpeed;
            public float Level2EndSpeed;
            public float Level3EndSpeed;
            public float DangerousRowProbability;
            public float DangerousRowInterval;
            public float RowInterval;
            public float ItemCoinLv2Probability;
            public float ItemCoinLv3Probability;
            public float ItemCoinLv4Probability;
            public float ItemSpecialProbability;
            public float ItemMagnetDuration;
            public float ItemMagnetRadiusIncrease;
            public float ItemSpeedRunDuration;
            public float ItemDoubleShotDuration;
            public float MegaBulletMinInterval;
            public float MegaBulletMaxInterval;
            public float Level1Duration;
            public float Level2Duration;
            public float Level3Duration;
            public int BulletFactoryAppearAfterMinRowCount;
            public int BulletFactoryAppearAfterMaxRowCount;

            public int PriceWeaponLv1;
            public int PriceWeaponLvIncrease;
            public int PriceHitboxLv1;
            public int PriceHitboxLvIncrease;
            public int PriceFlightRush1;
            public int PriceFlightRush2;
            public int PriceLifeShield;
            public int PriceBulletCancel;
            public int PriceSlowDown;
            public int PriceSurprise;
            public int PriceDeferredDestruction;
            public int PriceExtraShip;
            public int PriceContinue1;
            public int PriceContinue2;
            public int PriceContinue3;

            public int BeginnersLuckCoins;
            public int StartCredits;
            public int CreditRegenerationTimeMinutes;


            /// <summary>
            /// Overwrites every field with fixed numbers. Nothing in the constructor or in
            /// RunnerParameterProxy.Initialize calls it.
            /// </summary>
            public void SetValues()
            {
                EnemyLv1Health = 20;
                EnemyLv2Health = 300;
                EnemyLv3Health = 600;
                EnemyLv4Health = 930;
                EnemyLv5Health = 1290;
                EnemyLv6Health = 1680;
                EnemyLv7Health = 2100;
                EnemyBombHealth = 20;
                EnemyChestHealth = 20;
                EnemyBombProbability = 0.16f;
                EnemyChestProbability = 0.08f;

                BulletLv1Damage = 10;
                BulletDamageGrowPerLevel = 10;

                PlayerMinHitbox = 0.02f;
                PlayerMaxHitbox = 0.075f;

                NextWaveTime = 10000;
                StartSpeed = 0.8f;
                Level1EndSpeed = 1.6f;
                Level2EndSpeed = 2.4f;
                Level3EndSpeed = 4.8f;
                DangerousRowProbability = 0.3f;
                DangerousRowInterval = 1250;
                RowInterval = 2000;


                ItemCoinLv2Probability = 0.08f;
                ItemCoinLv3Probability = 0.08f;
                ItemCoinLv4Probability = 0.10f;
                ItemSpecialProbability = 0.05f;
                ItemMagnetDuration = 15000;
                ItemMagnetRadiusIncrease = 0.3f;
                ItemSpeedRunDuration = 7000;
                ItemDoubleShotDuration = 5000;
                MegaBulletMinInterval = 8000;
                MegaBulletMaxInterval = 12000;

                // With these numbers level 1 ends at a level time of 120000 and level 2 ends at
                // 180000. After that, level 2 in the zero-based count returned by GetLevel lasts
                // another 300000 before the difficulty factor reaches 1.
                Level1Duration = 120000;
                Level2Duration = 60000;
                Level3Duration = 300000;
            
                BulletFactoryAppearAfterMinRowCount = 5;
                BulletFactoryAppearAfterMaxRowCount = 10;
            

                PriceWeaponLv1 = 100;
                PriceWeaponLvIncrease = 100;
                PriceHitboxLv1 = 100;
                PriceHitboxLvIncrease = 100;
                PriceFlightRush1 = 800;
                PriceFlightRush2 = 1500;
                PriceLifeShield = 2000;
                PriceBulletCancel = 1000;
                PriceSlowDown = 600;
                PriceSurprise = 500;
                PriceDeferredDestruction = 1000;
                PriceExtraShip = 10;
                PriceContinue1 = 1;
                PriceContinue2 = 3;
                PriceContinue3 = 6;

                BeginnersLuckCoins = 1500;
                StartCredits = 25;
                CreditRegenerationTimeMinutes = 8;
            
            }
        }
    }
}
