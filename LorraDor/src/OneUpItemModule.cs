/*
 * Turns the owning entity into an extra-life pickup. OnStart registers it with ExtraItemManager
 * together with a callback, and the registration is removed on OnEnd or once the entity is dead.
 */
using System;
using SyveRa;

namespace LorraDor
{
    public class OneUpItemModule : Module
    {

        [Inject]
        public ExtraItemManager m_extraItemManager { private get; set; }



        [Inject]
        public Player m_player { private get; set; }

        [Inject]
        public ISoundManager m_soundManager { private get; set; }
        

        public override IModule Clone()
        {
            throw new NotSupportedException();
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void OnStart()
        {
            base.OnStart();
            // Runs when ExtraItemManager finds the player touching the pickup: adds one life and
            // plays a sound.
            m_extraItemManager.RegisterItem((IDynamicEntity2D)m_entity, delegate()
            {
                m_player.Lives += 1;
                m_soundManager.PlayEffect("sounds/1up_item_mono");
            } );
        }

        public override void OnEnd()
        {
            base.OnEnd();
            m_extraItemManager.DeleteItem((IDynamicEntity2D)m_entity);
        }

        public override void Update()
        {
            base.Update();

            // ExtraItemManager marks the entity dead on pickup, so this Update then removes it.
            // DeleteItem ignores entities that are already removed.
            if (m_entity.Dead)
            {
                m_extraItemManager.DeleteItem((IDynamicEntity2D)m_entity);
            }
        }
    }
}
