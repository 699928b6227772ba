/*
 * Holds the score, multiplier, voltage meter and run statistics that the other game classes read
 * and write. Voltage is kept in integer units, one charge costs the voltageModeCost property, and
 * the meter holds at most three charges. CollectVoltage fills the meter, EnterVoltage spends one
 * charge and PlayerDie leaves at least one. Kills add score scaled by the multiplier, and Update
 * grants an extra life when the score crosses a fixed threshold. Initialize must run before the
 * voltage methods, since they read the properties it fetches.
 */
using System;
using SyveRa;

namespace LorraDor
{
    public class Scoring
    {
        private const int m_numOfVoltageCharges = 3;
        /// <summary>
        /// IncMultiplier and SetMultiplier enforce this cap; the MultiplierCount setter writes any
        /// value.
        /// </summary>
        private const int m_maxMultiplier = 999;
        /// <summary>
        /// Update grants one bonus life when the score crosses this value.
        /// </summary>
        private const int m_bonusLiveScore = 20000000;
        private float m_voltageStateStartTime;
      
        private int m_sumCollectedVoltage;
        private int m_multiplierCount;
        private float m_voltageStateDuration;
        private int m_totalScore;
        private int m_totalEnemies;
        private int m_totalEnemiesKilled;
        private int m_totalVoltageItems;
        private int m_totalBulletsCanceled;
        private FloatProperty m_voltageDurationProp;
        private FloatProperty m_voltageModeCostProp;
        private int m_previousScore;

        [Inject]
        public ITextRenderer m_textRenderer
        {
            private get;
            set;
        }

        [Inject]
        public IGlobalProperties m_globalProperties
        {
            private get;
            set;
        }

        [Inject]
        public IGameTime m_gameTime
        {
            protected get;
            set;
        }

        [Inject]
        public AttackStateManager m_attackStateManager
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
        public IGraphicsDeviceWrapper m_graphicsWrapper
        {
            private get;
            set;
        }

        [Inject]
        public Player m_player
        {
            private get;
            set;
        }

        [Inject]
        public IRankManager m_rankManager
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

        public int SumCollectedVoltage
        {
            get { return m_sumCollectedVoltage; }
            set { m_sumCollectedVoltage = value; }
        }

        public int MultiplierCount
        {
            get { return m_multiplierCount; }
            set { m_multiplierCount = value; }
        }

        public float VoltageStateDuration
        {
            get { return m_voltageStateDuration; }
            set { m_voltageStateDuration = value; }
        }

        public int TotalScore
        {
            get{ return m_totalScore; }
            set{ m_totalScore = value; }
        }

        public int TotalEnemies
        {
            get { return m_totalEnemies; }
            set { m_totalEnemies = value; }
        }

        public int TotalEnemiesKilled
        {
            get { return m_totalEnemiesKilled; }
            set { m_totalEnemiesKilled = value; }
        }

        public int TotalVoltageItems
        {
            get { return m_totalVoltageItems; }
            set { m_totalVoltageItems = value; }
        }

        public int TotalBulletsCanceled
        {
            get { return m_totalBulletsCanceled; }
            set { m_totalBulletsCanceled = value; }
        }

        public int MaxMultiplier
        {
            get { return m_maxMultiplier; }
        }

        public Scoring()
        {
            // The multiplier starts at 1, the same floor that Clear and PlayerDie keep.
            m_multiplierCount = 1;
        }

        public void Initialize()
        {
            m_voltageDurationProp = (FloatProperty)m_globalProperties.GetPropertyByName("voltageDuration");
                           
            m_voltageModeCostProp = (FloatProperty)m_globalProperties.GetPropertyByName("voltageModeCost");

            // The meter starts with one full charge already available.
            m_sumCollectedVoltage = (int)m_voltageModeCostProp.Value;
        }

        public void Clear()
        {
            // Before Initialize the cost property is null, so Clear leaves the voltage sum as it
            // is but still resets every counter.
            if (m_voltageModeCostProp != null)
            {
                m_sumCollectedVoltage = (int)m_voltageModeCostProp.Value;
            }
            m_totalScore = 0;
            m_multiplierCount = 1;
            m_totalEnemies = 0;
            m_totalEnemiesKilled = 0;
            m_totalVoltageItems = 0;
            m_totalBulletsCanceled = 0;
            m_previousScore = 0;
        }

        public float GetKillRate()
        {
            // Percentage of enemies killed: 30 of 40 gives 75. With no enemies counted, float
            // division yields NaN (for 0/0) or infinity rather than throwing.
            float killRate = (float)m_totalEnemiesKilled / (float)m_totalEnemies * 100f;
            return killRate;
        }

        public void IncTotalEnemies()
        {
            m_totalEnemies++;
        }

        public void IncMultiplier()
        {
            m_multiplierCount = Math.Min(m_maxMultiplier, m_multiplierCount + 1);
        }

        public void SetMultiplier(int number)
        {
            m_multiplierCount = Math.Min(m_maxMultiplier, number);
        }

        public bool VoltageCharged()
        {
            return m_sumCollectedVoltage >=  m_voltageModeCostProp.Value;
        }

        public void CollectVoltage(int voltage)
        {
            m_totalVoltageItems++;
            int prevSum = m_sumCollectedVoltage;
            m_sumCollectedVoltage += voltage;
            // Plays the ready sound when the sum crosses any charge boundary: with a cost of 100,
            // going from 180 to 210 crosses 200. The check runs before the cap below, so a jump
            // from 290 to 350 still plays the sound before the sum is cut to 300.
            if( ( prevSum < m_voltageModeCostProp.Value && m_sumCollectedVoltage >= m_voltageModeCostProp.Value )
                || ( prevSum < m_voltageModeCostProp.Value*2.0f && m_sumCollectedVoltage >= m_voltageModeCostProp.Value*2.0f )
                || ( prevSum < m_voltageModeCostProp.Value*3.0f && m_sumCollectedVoltage >= m_voltageModeCostProp.Value*3.0f ) )
            {
                m_soundManager.PlayEffect( "sounds/voltage_burst_ready");
            }
            m_sumCollectedVoltage = Math.Min(m_sumCollectedVoltage, (int)(m_voltageModeCostProp.Value * m_numOfVoltageCharges));
        }

        public void PlayerDie()
        {
            // After a death the meter holds at least one charge, and the multiplier drops by 300
            // but not below 1: 450 becomes 150, 200 becomes 1.
            m_sumCollectedVoltage = (int)Math.Max(m_voltageModeCostProp.Value,(float)m_sumCollectedVoltage );
            m_multiplierCount = Math.Max(1, m_multiplierCount - 300);
        }

        public bool EnterVoltage()
        {
            m_voltageStateDuration = m_voltageDurationProp.Value;

            m_voltageStateStartTime = m_gameTime.GetLevelTime();

            // Spends one charge without checking VoltageCharged. A shortfall is clamped to 0, and
            // the method returns true in every case.
            m_sumCollectedVoltage -= (int)m_voltageModeCostProp.Value;

            m_sumCollectedVoltage = Math.Max( 0, m_sumCollectedVoltage);

            return true;
        }

        public void FinishVoltage()
        {
        }

        public void AddScore( int score)
        {
            m_totalEnemiesKilled++;
            // Each call counts one kill and adds the score times the current multiplier: 100 at
            // multiplier 25 adds 2500.
            m_totalScore += score * m_multiplierCount;
        }

        public void AddHit()
        {
        }

        public void Update()
        {
            //Player get a bonus live at live off score
            if (m_previousScore < m_bonusLiveScore && m_totalScore >= m_bonusLiveScore && m_previousScore != 0)
            {
                // Fires on an Update where the score moves from below the threshold to at or above
                // it. Because of the nonzero check, a previous score of 0, as after Clear, never
                // triggers it.
                m_player.Lives++;
                m_soundManager.PlayEffect("sounds/1up_item_mono");
            }
            m_previousScore = m_totalScore;
        }

        public float GetVoltageFill()
        {
            // Fill fraction across all three charges: a cost of 100 with 150 collected gives 150 /
            // 300 = 0.5.
            return (float)m_sumCollectedVoltage / (m_voltageModeCostProp.Value * m_numOfVoltageCharges);
        }
    }
}
