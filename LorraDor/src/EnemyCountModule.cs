/*
 * Counts enemies toward the scoring total: each time an entity carrying this module starts, the
 * total enemy count goes up by one.
 */
using SyveRa;
using LorraDor;

namespace LorraDor
{
    public class EnemyCountModule : Module
    {
        [Inject]
        public Scoring m_scoring { private get; set; }

        public override IModule Clone()
        {
            throw new System.NotSupportedException();
        }

        public override void OnStart()
        {
            base.OnStart();

            m_scoring.IncTotalEnemies();
        }
    }
}
