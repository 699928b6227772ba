/*
 * Emits a one-shot burst of particles and then times out. Parameters arrive through AddParameter,
 * and Initialize registers the texture with the shared SpriteParticleManager. OnStart turns the
 * entity's game canvas position into screen pixels and adds NumOfParticles particles, each with a
 * random direction and speed. Update compares level time with the time recorded at start and
 * clears the active flag once LifeTime has passed. The particles live on in the manager
 * independently of this module.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SyveRa
{
    /// <summary>
    /// Particle burst: on start it emits NumOfParticles particles of Texture at the entity's
    /// position into the SpriteParticleManager, flying outwards in random directions, and stays
    /// active for their LifeTime (ms); then it turns inactive, which ends an effect entity.
    /// Speed is game canvas widths per second; BlendMode is "Additive" (default) or "AlphaBlend".
    /// </summary>
    public class SpriteParticleModule : Module
    {
        [Inject]
        public SpriteParticleManager m_spriteParticleManager { protected get; set; }

        [Inject]
        public ISystemInfo m_systemInfo { protected get; set; }

        [Inject]
        public IGameTime m_gameTime { protected get; set; }

        [Inject]
        public NinjectKernelWrapper m_kernelWrapper { protected get; set; }

        protected string m_textureName;
        protected BlendState m_blendMode = BlendState.Additive;
        protected int m_numOfParticles = 16;
        /// <summary>
        /// Milliseconds. Update compares it with level time differences directly, and OnStart
        /// divides it by 1000 to give the particle lifetime in seconds.
        /// </summary>
        protected float m_lifeTime = 500.0f;
        /// <summary>
        /// A fraction of the game screen width per second. For example, 0.2 on a screen 800 pixels
        /// wide gives 160 pixels per second before the random factor of 0.5 to 1.0 is applied, so
        /// each particle gets 80 to 160.
        /// </summary>
        protected float m_speed = 0.2f;
        protected float m_scale = 1.0f;
        protected float m_rotationSpeed;
        protected bool m_isEffect;
        protected float m_levelTimeAtStart;
        protected Random m_random = new Random();

        public BlendState BlendMode
        {
            get { return m_blendMode; }
        }

        /// <summary>
        /// Set by the EffectManager for modules of its pooled effects.
        /// </summary>
        public bool IsEffect
        {
            get { return m_isEffect; }
            set { m_isEffect = value; }
        }

        /// <summary>
        /// The kernel supplies the copy under the fixed name "SpriteParticleModule". Only the
        /// configuration is copied, so IsEffect and the recorded start time keep the copy's own
        /// values.
        /// </summary>
        public override IModule Clone()
        {
            SpriteParticleModule clone = (SpriteParticleModule)m_kernelWrapper.GetKernel().GetNamed<IModule>("SpriteParticleModule");
            clone.m_active = m_active;
            clone.m_textureName = m_textureName;
            clone.m_blendMode = m_blendMode;
            clone.m_numOfParticles = m_numOfParticles;
            clone.m_lifeTime = m_lifeTime;
            clone.m_speed = m_speed;
            clone.m_scale = m_scale;
            clone.m_rotationSpeed = m_rotationSpeed;
            return clone;
        }

        public override void Initialize()
        {
            base.Initialize();

            // Texture has to be set through AddParameter before Initialize runs, or nothing is
            // registered.
            if (m_textureName != null)
            {
                m_spriteParticleManager.RegisterTexture(m_textureName);
            }
        }

        public override void OnStart()
        {
            base.OnStart();

            // Active is set here so that Update can clear it once LifeTime runs out.
            m_active = true;
            m_levelTimeAtStart = m_gameTime.GetLevelTime();

            // Particles live in screen pixels and seconds.
            Vector2 position = m_systemInfo.GameCanvasToScreen(((Vector2Property)m_entity.GetPropertyByName("position")).Value);
            for (int i = 0; i < m_numOfParticles; i++)
            {
                // The direction is drawn from a full circle, and the speed is scaled by a random
                // factor between 0.5 and 1.
                float angle = m_random.RandBetween(0, (float)Math.PI * 2);
                float speed = m_speed * m_random.RandBetween(0.5f, 1.0f) * m_systemInfo.GameScreenSize.X;
                Vector2 velocity = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * speed;

                Particle2D particle = new Particle2D();
                particle.Initialize(position, velocity, Vector2.Zero, m_lifeTime / 1000.0f, m_scale, m_rotationSpeed);
                particle.TextureName = m_textureName;
                particle.BlendState = m_blendMode;
                m_spriteParticleManager.AddParticle(particle);
            }
        }

        public override void Update()
        {
            base.Update();

            // The test is strict. With a start at 1000 ms and LifeTime 500, the module turns
            // inactive in the first update whose level time is past 1500.
            if (m_gameTime.GetLevelTime() - m_levelTimeAtStart > m_lifeTime)
            {
                m_active = false;
            }
        }

        public override void AddParameter(InstanceParameter parameter)
        {
            base.AddParameter(parameter);

            switch (parameter.name)
            {
                case "Texture":
                    m_textureName = (string)parameter.value;
                    break;
                case "BlendMode":
                    // Any value other than exactly "AlphaBlend" selects Additive, including
                    // misspellings.
                    m_blendMode = (string)parameter.value == "AlphaBlend" ? BlendState.AlphaBlend : BlendState.Additive;
                    break;
                case "NumOfParticles":
                    // Each case needs a value of the matching type (int, float or string), or the
                    // cast throws.
                    m_numOfParticles = (int)parameter.value;
                    break;
                case "LifeTime":
                    m_lifeTime = (float)parameter.value;
                    break;
                case "Speed":
                    m_speed = (float)parameter.value;
                    break;
                case "Scale":
                    m_scale = (float)parameter.value;
                    break;
                case "RotationSpeed":
                    m_rotationSpeed = (float)parameter.value;
                    break;
            }
        }
    }
}
