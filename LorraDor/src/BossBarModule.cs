/*
 * Drives the HUD boss bar from the owning entity's "lifeEnergy" property. Initialize records the
 * starting value as the maximum, OnStart and OnEnd switch the HUD's boss mode on and off, and each
 * Update passes the remaining fraction to the renderer.
 */
using System;
using SyveRa;

namespace LorraDor
{
    public class BossBarModule : Module
    {
        [Inject]
        public HudRenderer m_hudRenderer { private get; set; }

        FloatProperty m_energyProp;
        Single m_maxEnergy;

        public override IModule Clone()
        {
            throw new NotSupportedException();
        }

        public override void Initialize()
        {
            base.Initialize();
            m_energyProp = (FloatProperty)m_entity.GetPropertyByName("lifeEnergy");

            m_maxEnergy = m_energyProp.Value;
        }

        public override void OnStart()
        {
            base.OnStart();
            m_hudRenderer.BossBattle = true;
            m_hudRenderer.BossHealth = 1.0f;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            m_hudRenderer.BossBattle = false;
        }

        public override void Update()
        {
            base.Update();

            // Energy above the starting maximum shows an empty bar instead of a ratio above 1.
            if (m_energyProp.Value > m_maxEnergy)
            {
                m_hudRenderer.BossHealth = 0.0f;
                return;
            }

            // For example, 30 of 120 energy gives 0.25.
            Single p = m_energyProp.Value / m_maxEnergy;

            m_hudRenderer.BossHealth = p;
        }
    }
}
