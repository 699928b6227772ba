using System;
using Microsoft.Xna.Framework;

namespace SyveRa
{
    /// <summary>
    /// Turns the entity towards the direction it moved since the last update. Rotation 0 faces
    /// down the screen (+Y), as the game's bullets and enemies do; without movement the rotation
    /// stays.
    /// </summary>
    public class RotateToMoveDirectionModule : Module
    {
        [Inject]
        public NinjectKernelWrapper m_kernelWrapper { protected get; set; }

        protected Vector2Property m_positionProp;
        protected FloatProperty m_rotationProp;
        protected Vector2 m_lastPosition;

        public override IModule Clone()
        {
            RotateToMoveDirectionModule clone = (RotateToMoveDirectionModule)m_kernelWrapper.GetKernel().GetNamed<IModule>("RotateToMoveDirectionModule");
            clone.m_active = m_active;
            return clone;
        }

        public override void Initialize()
        {
            base.Initialize();

            m_positionProp = (Vector2Property)m_entity.GetPropertyByName("position");
            m_rotationProp = (FloatProperty)m_entity.GetPropertyByName("rotation");
            m_lastPosition = m_positionProp.Value;
        }

        public override void OnStart()
        {
            base.OnStart();
            m_lastPosition = m_positionProp.Value;
        }

        public override void Update()
        {
            base.Update();

            Vector2 direction = m_positionProp.Value - m_lastPosition;
            if (direction != Vector2.Zero)
            {
                m_rotationProp.Value = (float)Math.Atan2(direction.Y, direction.X) - (float)(Math.PI * 0.5);
            }
            m_lastPosition = m_positionProp.Value;
        }
    }
}
