/*
 * Sets the multiplier manager's LockMultiplierDecrease flag when this module starts and clears it
 * when it ends.
 */
using System;
using SyveRa;

namespace LorraDor
{
    public class MultiplierLockModule : Module
    {

        [Inject]
        public MultiplierManager m_multiplierManager { private get; set; }

        /// <summary>
        /// Cloning is not supported; Clone always throws.
        /// </summary>
        public override IModule Clone()
        {
            throw new NotSupportedException();
        }

        public override void OnStart()
        {
            base.OnStart();
            m_multiplierManager.LockMultiplierDecrease = true;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            m_multiplierManager.LockMultiplierDecrease = false;
        }

    }
}
