/*
 * A fixed pool of 2D sprite particles. Initialize fills a 512-slot array and queues every index as
 * free. AddParticle or GetFreeParticle take slots from that queue, Update advances the active
 * particles and returns a slot to the queue once its particle stops being active, and Draw renders
 * live particles in an alpha-blend pass and an additive pass, each within its own scene-manager
 * batch. Textures are loaded once per name through RegisterTexture and looked up by each
 * particle's TextureName at draw time, so a particle's texture must be registered before it is
 * drawn.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;


namespace SyveRa {
    public class SpriteParticleManager
    {
        [Inject]
        public IContentLoader m_contentLoader { private get; set; }

        [Inject]
        public IGraphicsDeviceWrapper m_graphicsWrappter { private get; set; }

        [Inject]
        public IGameTime m_gameTime { private get; set; }

        [Inject]
        public ISystemInfo m_systemInfo { private get; set; }

        [Inject]
        public ISceneManager m_sceneManager { private get; set; }

        /// <summary>
        /// Fixed pool size; once every slot is in use, new particles are dropped.
        /// </summary>
        private const int m_particleBatchSize = 512;           // theoretically we shouldn't need this many
        private Particle2D[] m_particles;          // all particles
        /// <summary>
        /// Indices of slots that may be reused; Update adds an index back when its particle stops
        /// being active.
        /// </summary>
        private Queue<int> m_freeParticles;      // free particles

        public int FreeParticleCount { get { return m_freeParticles.Count; } }

        Dictionary<string, BelbedorTexture2D> m_textures = new Dictionary<string, BelbedorTexture2D>();

        protected Random m_rand = new Random();

        protected BlendState m_blendMode;

        private const float m_particleTargetWidth = 0.01f;

        public float PerformanceFactor = 1.0f;

        private int m_slowCount = 0;

        public BlendState BlendMode { get { return m_blendMode; } set { m_blendMode = value; } }

        public SpriteParticleManager()
        {
        }

        /// <summary>
        /// Must run before any other pool call, since the array and queue are created only here;
        /// each slot starts with lifetime 0 and every index is queued.
        /// </summary>
        public void Initialize()
        {
            m_particles = new Particle2D[m_particleBatchSize];
            m_freeParticles = new Queue<int>(m_particleBatchSize);

            for (int i = 0; i < m_particles.Length; i++)
            {
                m_particles[i] = new Particle2D();
                m_particles[i].Lifetime = 0.0f;
                m_freeParticles.Enqueue(i);
            }
        }

        /// <summary>
        /// Only the texture cache is emptied; live particles stay in the pool, and drawing them
        /// needs their textures registered again.
        /// </summary>
        public void Clear()
        {
            m_textures.Clear();
        }

        /// <summary>
        /// Loads each texture name only once, from the "level" content group.
        /// </summary>
        public void RegisterTexture(string textureName)
        {
            if (!m_textures.ContainsKey(textureName))
            {
                m_textures.Add(textureName, m_contentLoader.LoadBelbedorTexture2D(textureName, "level"));
            }
        }

        /// <summary>
        /// When no slot is free, the particle is silently dropped.
        /// </summary>
        public void AddParticle(Particle2D p)
        {
            if (m_freeParticles.Count > 0)
            {
                int freeIdx = m_freeParticles.Dequeue();
                m_particles[freeIdx] = p;
            }
        }

        /// <summary>
        /// The index is removed from the free queue, so the caller owns that slot; -1 means the
        /// pool is full.
        /// </summary>
        public int GetFreeParticle()
        {
            if (m_freeParticles.Count > 0)
            {
                int freeIdx = m_freeParticles.Dequeue();
                return freeIdx;
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// update all particles states
        /// </summary>
        public void Update()
        {
            // get elapsed time since last call
            float dt = (float)m_gameTime.GetFrameElapsedTime() * 0.001f;

            // dt is the frame value scaled by 0.001, so the threshold is 120 of the source's
            // units; the reset in the else branch makes m_slowCount count consecutive slow frames
            // only.
            if (dt > 0.12f)
            {
                // keep track how many slow frames we have
                m_slowCount++;

                if (m_slowCount > 10)
                {
                    PerformanceFactor -= 0.1f;

                    PerformanceFactor = Math.Max(0.5f, 0.1f);
                }
            }
            else
            {
                m_slowCount = 0;
            }

            // for all particles..
            int particleCount = m_particles.Length;
            for (int i = 0; i < particleCount; i++)
            {
                // if the particle is active (i.e. being used)..
                if (m_particles[i].Active)
                {
                    // update it and check if the particle has just died..
                    m_particles[i].Update(dt);
                    // A particle that goes inactive during this update gives its index back to the
                    // free queue exactly once, because inactive slots are skipped on later passes.
                    if (!m_particles[i].Active)
                    {
                        m_freeParticles.Enqueue(i);		// then its now free!
                    }
                }

            }
        }

        /// <summary>
        /// Alpha-blended particles are drawn first and additive ones second; each particle has one
        /// BlendState, so each pass draws a disjoint subset.
        /// </summary>
        public void Draw()
        {
            m_sceneManager.StartBatch("particle_deferred");
            Draw(m_sceneManager.GetSpriteBatch(), BlendState.AlphaBlend);
            m_sceneManager.EndBatch();

            m_sceneManager.StartBatch("particle_additive");
            Draw(m_sceneManager.GetSpriteBatch(), BlendState.Additive);
            m_sceneManager.EndBatch();
        }

        public void Draw(BelbedorSpriteBatch spriteBatch, BlendState blendState)
        {
            // for all particles in the pool

            int particleCount = m_particles.Length;

            for (int i = 0; i < particleCount; i++)
            {
                // Every slot is scanned, and only particles still within their lifetime whose
                // blend state matches this pass are drawn.
                if ((m_particles[i].TimeSinceStart < m_particles[i].Lifetime) && (m_particles[i].BlendState == blendState))
                {
                    float relage = m_particles[i].TimeSinceStart / m_particles[i].Lifetime;
                    // 4r(1-r) is 0 at birth and death and peaks at 1 at half its life; at r = 0.25
                    // it is 0.75.
                    float glowIntensity = 4.0f * relage * (1.0f - relage);//how bright particle is

                    Color color = new Color(glowIntensity, glowIntensity, glowIntensity, glowIntensity);

                    // Size grows from 75% of Scale at birth to the full Scale at the end of life.
                    float scale = m_particles[i].Scale * (0.75f + 0.25f * relage);      // scale slowly increases over lifetime
                    BelbedorTexture2D texture;
                    // The dictionary indexer throws when the name was never registered.
                    texture = m_textures[m_particles[i].TextureName];

                    // The sprite is rotated about the centre of its atlas source rectangle;
                    // integer division truncates odd widths and heights.
                    spriteBatch.Draw(texture, m_particles[i].Position,
                        texture.AtlasStruct.SourceRectangle,
                        color,
                        m_particles[i].Rotation,
                        new Vector2(texture.AtlasStruct.SourceRectangle.Width / 2, texture.AtlasStruct.SourceRectangle.Height / 2),
                        scale,
                        SpriteEffects.None, 0);

                }
            }

        }


    }
}
