/*
 * Shakes the whole scene by writing a translation matrix to the scene manager's global transform
 * on each update, and puts the identity back when the module ends. Strength and duration arrive as
 * instance parameters through AddParameter, and Initialize then reads duration from the entity's
 * "duration" property. OnStart records the start time. Update uses that time to fade the offset
 * toward zero as elapsed time nears the duration.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SyveRa
{
    public class CameraShakeModule : Module
    {
        private float m_strength;
        private float m_duration;
        private float m_startTime;

        [Inject]
        public IGameTime m_gameTime
        {
            protected get;
            set;
        }

        [Inject]
        public NinjectKernelWrapper m_kernelWrapper
        {
            protected get;
            set;
        }

        [Inject]
        public ISceneManager m_sceneManager
        {
            private get;
            set;
        }

        [Inject]
        public ISystemInfo m_systemInfo
        {
            private get;
            set;
        }

        private Matrix m_shakeQuaternion = Matrix.Identity;

        public override IModule Clone()
        {
            // A fresh instance comes from the kernel by name; only the active flag is copied, so
            // strength and duration must be supplied again.
            CameraShakeModule shakeModule = (CameraShakeModule)m_kernelWrapper.GetKernel().GetNamed<IModule>("CameraShakeModule");
            shakeModule.m_active = this.m_active;

            return shakeModule;
        }

        public override void Initialize()
        {
            base.Initialize();

            // This overwrites any value stored by a "Duration" parameter; the unboxing cast needs
            // the property value to be a float.
            m_duration = (float)m_entity.GetPropertyByName("duration").GetValue();
        }

        public override void OnStart()
        {
            base.OnStart();
            // Update measures elapsed time from this value, so OnStart must run before Update.
            m_startTime = (float)m_gameTime.GetTotalGameTime();
        }

        public override void Update()
        {
            base.Update();

            // current strength
            float currStrength = m_systemInfo.GameScreenWidth * 0.01f * m_strength * ((1.0f - (((float)m_gameTime.GetTotalGameTime() - m_startTime) / m_duration)));

            float speed = 100.7f;
            float shakeTime = m_gameTime.GetTotalGameTime() / 1000f;

            // Each axis adds a fast wave and one at 0.3 times the speed with a different phase, so
            // X and Y differ and each sum stays within -2 to 2 before scaling.
            float screenShakeX = (float)(Math.Sin(shakeTime * speed) + Math.Sin(shakeTime * speed * 0.3 + 1));
            float screenShakeY = (float)(Math.Sin(shakeTime * speed + 2) + Math.Sin(shakeTime * speed * 0.3 + 0.5));

            m_shakeQuaternion = Matrix.CreateTranslation(new Vector3(screenShakeX * currStrength, screenShakeY * currStrength, 0.0f));

            m_sceneManager.GlobalTransform = m_shakeQuaternion;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            // Restoring the identity keeps the scene from staying offset after the shake.
            m_sceneManager.GlobalTransform = Matrix.Identity;
        }

        public override void AddParameter(InstanceParameter parameter)
        {

            if (parameter.name == "Active")
            {
                Active = (bool)parameter.value;
                AddInitialParameter(parameter);
                return;
            }

            if (parameter.name == "Strength")
            {
                m_strength = (float)parameter.value;
                return;
            }

            if (parameter.name == "Duration")
            {
                m_duration = (float)parameter.value;
                return;
            }
        }

    }
}
