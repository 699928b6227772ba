/*
 * Sets the difficulty rank on each Update unless FixedRank is true, in which case the stored value
 * stays. With collision off the rank is 14. Otherwise it is MultiplierCount / 100 (integer
 * division) plus the current level minus one, capped at 14. For example, a MultiplierCount of 250
 * on level 3 gives 2 + 3 − 1 = 4, and 199 on level 1 gives 1.
 */
using System;
using System.Linq;
using SyveRa;

namespace LorraDor
{
    public class RankManager : IRankManager
    {
        [Inject]
        public Scoring m_scoring { private get; set; }
        [Inject]
        public ISystemInfo m_systemInfo { private get; set; }

        private int m_currentRank;

        public int CurrentRank
        {
            get { return m_currentRank; }
            set { m_currentRank = value; }
        }

        public bool FixedRank { get; set; }

        public void Update()
        {
            if (!FixedRank)
            {
                if (m_systemInfo.CollisionOff == true)
                {
                    m_currentRank = 14;
                }
                else
                {
                    m_currentRank = (m_scoring.MultiplierCount) / 100 + m_systemInfo.CurrentLevel - 1;
                }
                m_currentRank = Math.Min(m_currentRank, 14);
            }
        }
    }
}
