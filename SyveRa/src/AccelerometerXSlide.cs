/*
 * Moves the parent's X position each frame from the device tilt, then wraps it across the
 * horizontal edges of a 0..1 play area. Initialize caches property references from the parent and
 * the global property set, so it must run before Update. Update turns the tilt into a force,
 * scales it by the vertical position, writes the speed property from it, and then uses that speed
 * plus the global horizontal speed to step and wrap X.
 */
using System;
using Microsoft.Xna.Framework;

namespace SyveRa
{
    public class AccelerometerXSlide : Modifier
    {
        [Inject]
        public IGlobalProperties m_globalProperties { protected get; set; }

        [Inject]
        public IAccelerometerControl m_acceleromterControl { protected get; set; }

        [Inject]
        public IGameTime m_gameTime { protected get; set; }

        [Inject]
        public NinjectKernelWrapper m_kernelWrapper { protected get; set; }

        private const float m_g = 9.81f;
        private float m_groundFriction = 0.2f;
        private float m_weight = 5.0f;

        FloatProperty m_horizontalSpeedProp;
        Vector2Property m_positionProp;
        Vector2Property m_screenTargetSizeProp;
        protected Vector2Property m_worldOffsetProp;
        Vector2 m_playFieldMin;
        Vector2 m_playFieldMax;
        FloatProperty m_speedProp;
        FloatProperty m_accelerationProp;
        FloatProperty m_jumpForceProp;
        BoolProperty m_absolutePositionProp;

        public override void Initialize()
        {
            base.Initialize();

            m_positionProp = (Vector2Property)m_parent.GetPropertyByName("position");
            m_playFieldMin = ((Vector2Property)m_globalProperties.GetPropertyByName("playfieldMin")).Value;
            m_playFieldMax = ((Vector2Property)m_globalProperties.GetPropertyByName("playfieldMax")).Value;
            m_horizontalSpeedProp = (FloatProperty)(m_globalProperties.GetPropertyByName("horizontalSpeed"));
            m_screenTargetSizeProp = (Vector2Property)m_parent.GetPropertyByName("screenTargetSize");
            m_speedProp = (FloatProperty)(m_parent.GetPropertyByName("speed"));
            m_accelerationProp = (FloatProperty)(m_parent.GetPropertyByName("acceleration"));
            m_jumpForceProp = (FloatProperty)(m_parent.GetPropertyByName("jumpForce"));
            m_worldOffsetProp = (Vector2Property)m_parent.GetPropertyByName("worldOffset");
            m_absolutePositionProp = (BoolProperty)m_parent.GetPropertyByName("absolutePosition");
        }

        public override IModifier Clone()
        {
            IModifier clone = m_kernelWrapper.GetKernel().GetNamed<IModifier>("AccelerometerXSlide");
            return clone;
        }

        public override void Update()
        {
            float deltaTime = m_gameTime.GetFrameElapsedTime();
            // Frame time is divided by 1000, so it is treated as milliseconds and deltaTime is in
            // seconds.
            deltaTime /= 1000f;

            // The tilt is clamped to ±2.3 radians and negated, so tilting one way pushes the other
            // way. For example, a tilt of -0.5 becomes 0.5, sin(0.5) is about 0.479, and the
            // applied force is 5 × 9.81 × 0.479, about 23.5.
            float radianRotation = -MathHelper.Clamp(m_acceleromterControl.GetTildeAngle(), -2.3f, 2.3f);

            float appliedForceX = m_weight * m_g * (float)Math.Sin(radianRotation);
            float naturalForceX = appliedForceX;

            float forceRange = 1f;

            // forceRange = Lerp(3, 1, y), so y = 0 gives 3, y = 0.5 gives 2 and y = 1 gives 1.
            // Lerp does not clamp, so y outside 0..1 extrapolates. Without an absolutePosition
            // property, or when it is false, y is measured relative to the world offset.
            if (m_absolutePositionProp != null && m_absolutePositionProp.Value)
            {
                forceRange = MathHelper.Lerp(3f, 1f, m_positionProp.Value.Y);
            }
            else
            {
                forceRange = MathHelper.Lerp(3f, 1f, m_positionProp.Value.Y - m_worldOffsetProp.Value.Y);
            }
            

            // The weight cancels, so this is g × sin × forceRange × 50. With sin 0.479 and
            // forceRange 2, that is about 470.
            float accelerationX = (naturalForceX / m_weight * forceRange) * 50;

            // Speed is overwritten every frame, not accumulated, so it follows the current tilt
            // only.
            m_speedProp.Value = accelerationX * deltaTime;

            float currentFrameHorizontalSpeed = forceRange * m_horizontalSpeedProp.Value * 1.5f;
            float frameAmountOfHorizontalSpeed = (m_speedProp.Value + currentFrameHorizontalSpeed) * deltaTime * 0.2f;
            
            float posX = m_positionProp.Value.X + frameAmountOfHorizontalSpeed;
            
            // X wraps once it passes half the target width beyond either edge. With a width of 0.2
            // (half 0.1), posX -0.12 jumps to 1.1, and posX 1.15 jumps to -0.1.
            float frameAmountOfExtend = m_screenTargetSizeProp.Value.X / 2;

            if (posX < -frameAmountOfExtend)
            {
                posX = 1 + frameAmountOfExtend;
            }
            else
            if (posX > 1 + frameAmountOfExtend)
            {
                posX = -frameAmountOfExtend;
            }

            m_positionProp.Value = new Vector2(posX, m_positionProp.Value.Y);
        }
    }
}
