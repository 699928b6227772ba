/*
 * Wraps the player entity and tracks lives, the no-miss flag and the respawn blinking. Initialize
 * creates the entity and reads its collision radius and respawn time, so it has to run before
 * Update or DoRespawn. Die takes a life and notifies sound, effects, attack state and scoring;
 * DoRespawn places the player and starts a blinking period during which LevelState skips hit
 * checks, and Update ends that period after the entity's respawnTime.
 */
using Microsoft.Xna.Framework;
using SyveRa;

namespace LorraDor
{
	public class Player : IPlayer
    {
        [Inject]
        public IEntityFactory m_entityFactory {private get; set;}

        [Inject]
        public IGameTime m_gameTime { private get; set; }

        [Inject]
        public ISoundManager m_soundManager { private get; set; }

        [Inject]
        public IEffectManager m_effectManager { private get; set; }

        [Inject]
        public Scoring m_scoring { private get; set; }

        [Inject]
        public LaserWrapper m_laserWrapper { private get; set; }

        [Inject]
        public AttackStateManager m_attackStateManager { private get; set; }

        private IDynamicEntity2D m_player;
        public IDynamicEntity2D PlayerDynob
        {
            get{ return m_player; }
            set
            {
                m_player = value;
            }
        }

        private float m_collisionRadius;
        public float CollisionRadius
        {
            get{ return m_collisionRadius; }
            set
            {
                m_collisionRadius = value;
            }
        }
        
        /// <summary>
        /// Lives after construction or Clear. LevelState ends the game once Lives drops below zero,
        /// so starting from 2 the third death is the last.
        /// </summary>
        private const int NumOfLives = 2;
        private int m_lives;
        public int Lives
        {
            get{ return m_lives; }
            set{ m_lives = value;}
        }

        private int m_credits;
        public int Credits
        {
            get{ return m_credits; }
            set{ m_credits = value;}
        }

        private bool m_respawn;
        public bool Respawn
        {
            get{ return m_respawn; }
            set{ m_respawn = value; }
        }

        /// <summary>
        /// True until the player dies; reset at each level start and on Clear.
        /// </summary>
        private bool m_noMiss;
        public bool NoMiss
        {
            get
            {
                return m_noMiss;
            }
            set
            {
                m_noMiss = value;
            }
        }

        /// <summary>
        /// Respawn timing in level-time units: the property holding the respawn duration, when the
        /// respawn began, and when the alpha was last toggled.
        /// </summary>
        private FloatProperty m_respawnTimeProp;
        private float m_respawnStartTime;
        private float m_blinkTime;

        public Player()
        {
            m_noMiss = true;
            m_lives = NumOfLives;
        }

        public void Initialize()
        {
            m_respawn = false;
            m_player = (IDynamicEntity2D)m_entityFactory.Create("player");
            // Cast without a check, so the "player" entity needs collisionRadius and respawnTime
            // as float properties.
            m_collisionRadius = ((FloatProperty)m_player.GetPropertyByName("collisionRadius")).Value;
            m_respawnTimeProp = (FloatProperty)m_player.GetPropertyByName("respawnTime");
            m_player.OnStart();
            m_laserWrapper.GetLaserTopAnimation().IgnoreRatioCorrection = true;
            m_laserWrapper.GetVoltageLaserTopAnimation().IgnoreRatioCorrection = true;
            m_laserWrapper.SetShootLaser();
            m_laserWrapper.SetFullLaserLength();
        }

        public void OnLevelStart()
        {
            m_noMiss = true;
        }

        public void Draw()
        {
            m_player.Draw();
        }

        public void Clear()
        {
            m_lives = NumOfLives;
            m_noMiss = true;
        }

        private Vector2 m_previousPosition;
        /// <summary>
        /// Position from before the latest entity update, captured at the start of Update.
        /// </summary>
        public Vector2 GetPreviousPosition()
        {
            return m_previousPosition;
        }

        /// <summary>
        /// While respawning, alpha alternates between 0.5 and 1.0 every 250, and once respawnTime
        /// has passed since DoRespawn the respawn ends with alpha back at 1.0. For example,
        /// respawnTime 2000 starting at 10000 ends after 12000.
        /// </summary>
        public void Update()
        {
            m_previousPosition = m_player.GetPosition();
            m_player.Update();
            if (m_respawn)
            {
                if (m_gameTime.GetLevelTime() > m_blinkTime + 250)
                {
                    m_blinkTime = m_gameTime.GetLevelTime();
                    if (m_player.GetAnimationHandler().GetAnimation("default").AlphaProp.Value == 0.5f)
                    {
                        m_player.GetAnimationHandler().GetAnimation("default").AlphaProp.Value = 1.0f;
                    }
                    else
                    {
                        m_player.GetAnimationHandler().GetAnimation("default").AlphaProp.Value = 0.5f;
                    }
                }
                if (m_gameTime.GetLevelTime() > m_respawnStartTime + m_respawnTimeProp.Value)
                {
                    m_respawn = false;
                    m_player.GetAnimationHandler().GetAnimation("default").AlphaProp.Value = 1.0f;
                }
            }
        }

        /// <summary>
        /// Only takes a life and raises the death effects; repositioning and blinking start in
        /// DoRespawn.
        /// </summary>
        public void Die()
        {
            m_noMiss = false;
            m_lives--;
            m_soundManager.PlayEffect("sounds/user_destroy");
            m_effectManager.CreateEffect("effect_enemy_destroy_medium", m_player, 1500.0f);
            m_attackStateManager.PlayerDie();
            m_scoring.PlayerDie();
        }

        public void DoRespawn()
        {
            m_respawn = true;
            // Fixed respawn position (0.5, 0.85). Starting at half alpha, with m_blinkTime equal
            // to the start time, makes the first toggle to full alpha come 250 after the respawn.
            m_player.PositionProp.Value = new Vector2(0.5f, 0.85f);
            m_player.GetAnimationHandler().GetAnimation("default").AlphaProp.Value = 0.5f;
            m_respawnStartTime = m_gameTime.GetLevelTime();
            m_blinkTime = m_respawnStartTime;
        }

        public Vector2 GetPosition()
        {
            return m_player.GetPosition();
        }

        public IAnimation GetDefaultAnimation()
        {
            return m_player.GetAnimationHandler().GetAnimation("default");
        }

        public IAnimation GetVoltageAnimation()
        {
            return m_player.GetAnimationHandler().GetAnimation("voltage");
        }

        public void SetVoltageAnimation()
        {
            m_player.GetAnimationHandler().SetAnimation("voltage");
        }

        public void SetDefaultAnimation()
        {
            m_player.GetAnimationHandler().SetAnimation("default");
        }
    }
}
