/*
 * When the entity holding this module starts, it marks the shared LevelState as being in the
 * end-boss phase and stores the entity there; ending clears only the stored entity.
 */
using SyveRa;
using LorraDor;

namespace LorraDor
{
    public class EndBossModule : Module
    {
        [Inject]
        public LevelState m_levelState { private get; set; }

        public override IModule Clone()
        {
            throw new System.NotSupportedException();
        }

        public override void OnStart()
        {
            base.OnStart();

            m_levelState.EndBossPhase = true;
            m_levelState.EndBossEntity = m_entity;
        }

        public override void OnEnd()
        {
            base.OnEnd();

            m_levelState.EndBossEntity = null;
        }
    }
}
