/*
 * Moves its parent's position along a ballistic arc. OnStart turns the parent's direction vector
 * into horizontal and vertical speeds, and each Update advances the position and lets gravity
 * reduce the vertical speed. Initialize must run after the parent is registered, since it looks up
 * the parent's position and direction properties.
 */
using System;
using System.Xml.Linq;
using Microsoft.Xna.Framework;

namespace SyveRa
{
    public class JumpModifier : Modifier
    {
        private const float m_g = 9.81f;

        private float m_jumpFactor;

        private float m_verticalSpeed;

        private float m_horizontalSpeed;

        private float m_slowMotion;

        private Vector2Property m_position;

        private Vector2Property m_direction;

        [Inject]
        public IGameTime m_gameTime { protected get; set; }

        [Inject]
        public NinjectKernelWrapper m_kernelWrapper { protected get; set; }

        public override void Update()
        {
            float frameTime = m_gameTime.GetFrameElapsedTime();
            // Frame time arrives in milliseconds; it is converted to seconds and scaled by the
            // slow motion factor, so a 16 ms frame advances the jump by 0.016 × 0.3 = 0.0048 s.
            frameTime = frameTime / 1000.0f;
            frameTime = frameTime * m_slowMotion;
            // Y is negated so a positive vertical speed moves toward smaller Y; the position moves
            // before gravity changes the speed.
            Vector2 velocity = new Vector2(m_horizontalSpeed * frameTime, -m_verticalSpeed * frameTime);
            m_position.Value += velocity;
            m_verticalSpeed -= m_g * frameTime;
        }

        public JumpModifier()
            : base()
        {
            m_jumpFactor = 1.0f;
            m_slowMotion = 0.3f;
        }

        public override void Initialize()
        {
            base.Initialize();

            // Both casts throw InvalidCastException if the parent holds these names as another
            // property type.
            m_position = (Vector2Property)m_parent.GetPropertyByName("position");
            m_direction = (Vector2Property)m_parent.GetPropertyByName("direction");
        }

        public override IModifier Clone()
        {
            // Returns a fresh instance from the kernel; this instance's jump factor and parameters
            // are not carried over.
            IModifier modifier = m_kernelWrapper.GetKernel().GetNamed<IModifier>("JumpModifier");
            return modifier;
        }

        public override void OnStart()
        {
            base.OnStart();

            // Length times the unit vector gives back the direction itself: for direction (3, 4)
            // and factor 1 the length is 5, the unit vector is (0.6, 0.8), and the speeds become 3
            // and 4.
            float squareLength = m_direction.Value.Length();
            Vector2 unitVector = m_direction.Value;
            unitVector.Normalize();


            m_horizontalSpeed = m_jumpFactor * squareLength * unitVector.X;
            m_verticalSpeed = m_jumpFactor * squareLength * unitVector.Y;

        }

        public override void AddParameter(InstanceParameter parameter)
        {
            switch (parameter.name)
            {
                case "Active":
                    {
                        Active = (bool)parameter.value;
                        AddInitialParameter(parameter);
                        break;
                    }
                case "JumpFactor":
                    {
                        // Not passed to AddInitialParameter, so Reset does not restore the jump
                        // factor; parameter names other than these two are ignored.
                        m_jumpFactor = (float)parameter.value;
                        break;
                    }
            }
        }
    }
}
