/*
 * Plays a sound file for an entity. Initialize registers it with the sound manager as a loop or as
 * an effect, OnStart starts it, and loops are stopped either when Update sees the entity dead or
 * in OnEnd. Every lifecycle method returns early while the module is inactive. Clone takes a new
 * instance from the kernel and copies the active flag, file and loop setting.
 */
using Microsoft.Xna.Framework;

namespace SyveRa
{
    public class SoundModule : Module
    {

        private string m_soundFile;
        private bool m_isLooped = false;
        /// <summary>
        /// Only looped sounds set this flag. It records that a loop was started and not yet ended,
        /// so only loops are ever ended.
        /// </summary>
        private bool m_isPlaying = false;

        [Inject]
        public ISoundManager m_soundManager
        {
            private get;
            set;
        }

        [Inject]
        public NinjectKernelWrapper m_kernelWrapper
        {
            protected get;
            set;
        }


        public override IModule Clone()
        {
            SoundModule soundModule = (SoundModule)m_kernelWrapper.GetKernel().GetNamed<IModule>("SoundModule");
            soundModule.m_active = this.m_active;
            soundModule.m_soundFile = this.m_soundFile;
            soundModule.m_isLooped = this.m_isLooped;

            return soundModule;
        }

        public override void Initialize()
        {
            base.Initialize();

            if (!m_active)
                return;

            if (m_isLooped)
            {
                // The file name is passed as both arguments, so that same string identifies the
                // sound in the later play and end calls.
                m_soundManager.RegisterLoop(m_soundFile, m_soundFile);
            }
            else
            {
                // Effects are registered with an extra argument of 2 and are started once without
                // being tracked or stopped.
                m_soundManager.RegisterEffect(m_soundFile, m_soundFile, 2);
            }

        }

        public override void Update()
        {
            // An inactive module returns here, before base.Update.
            if (!m_active)
                return;
            base.Update();

            // if system is dead, make sure to stop the sound
            if (m_entity.Dead)
            {
                if (m_isPlaying)
                {
                    // Clearing the flag before EndLoop stops OnEnd from ending the same loop a
                    // second time.
                    m_isPlaying = false;
                    if (m_isLooped)
                    {
                        m_soundManager.EndLoop(m_soundFile);
                    }
                }

            }

        }

        public override void OnStart()
        {
            if (!m_active)
                return;

            base.OnStart();

            if (m_isLooped)
            {
                m_isPlaying = true;
                m_soundManager.PlayLoop(m_soundFile);
            }
            else
            {
                m_soundManager.PlayEffect(m_soundFile);
            }

        }

        public override void OnEnd()
        {
            if (!m_active)
                return;

            base.OnEnd();

            // This is skipped when Update already stopped the loop after the entity died.
            if (m_isPlaying)
            {
                if (m_isLooped)
                {
                    m_soundManager.EndLoop(m_soundFile);
                }

            }

        }

        public override void AddParameter(InstanceParameter parameter)
        {
            if (parameter.name == "Active")
            {
                Active = (bool)parameter.value;
                // Only the Active parameter is also recorded through AddInitialParameter.
                AddInitialParameter(parameter);
                return;
            }

            if (parameter.name == "SoundFile")
            {
                m_soundFile = (string)parameter.value;
                return;
            }

            // Parameter names that match none of these checks are ignored.
            if (parameter.name == "IsLooped")
            {
                m_isLooped = (bool)parameter.value;
                return;
            }
        }


    }

}
