/*
 * Holds one timed change for the popcorn enemy module: from Time on, waves use WaveInterval,
 * EnemiesInWave and EnemyType. Its fields are filled by name through AddParameter, and names not
 * listed there are ignored. PopcornEnemyModule compares Time with the seconds elapsed since its
 * sequence start plus its own start time, and applies the three values when that moment falls
 * inside a frame.
 */
using System;
using SyveRa;
using Microsoft.Xna.Framework;

namespace LorraDor
{
    public class PopcornEnemyParameterEvent : SyveRa.IParameterEvent, SyveRa.IParametrizable
    {
        private string m_guid;
        private float m_time;

        public string Guid
        {
            get { return m_guid; }
            set { m_guid = value; }
        }

        public float Time
        {
            get { return m_time; }
            set { m_time = value; }
        }

        /// <summary>
        /// Added to the millisecond level time to schedule the next wave, so it is in milliseconds.
        /// </summary>
        public float WaveInterval { get; set; }

        /// <summary>
        /// Also divides the spacing of spawn positions, and a value of 0 makes waves spawn nothing.
        /// </summary>
        public int EnemiesInWave { get; set; }

        /// <summary>
        /// Compared with (int)PopcornEnemyType.Kamikaze; every other value makes rain waves.
        /// </summary>
        public int EnemyType { get; set; }

        public void OnEnd()
        {
        }

        public void AddParameter(InstanceParameter parameter)
        {
            switch (parameter.name)
            {
                case "Time":
                    m_time = (float)parameter.value;
                    break;
                case "WaveInterval":
                    WaveInterval = (float)parameter.value;
                    break;
                case "EnemiesInWave":
                    EnemiesInWave = (int)parameter.value;
                    break;
                case "EnemyType":
                    EnemyType = (int)parameter.value;
                    break;
            }
        }
    }
}
