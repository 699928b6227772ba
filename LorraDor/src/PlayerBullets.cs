/*
 * Keeps a fixed pool of 64 player bullets that fire from the player on an interval, fly up the
 * screen and hit targets through EnemyRowManager and BulletFactory. Update expires the timed
 * double shot and reads the shoot level, which sets both damage and texture. It then moves and
 * tests active bullets and spawns one new bullet if the interval has passed. A double shot is a
 * single pooled bullet drawn and tested at two horizontally offset positions. Initialize clears
 * the pool and loads the textures, and must run before Draw.
 */
using System;
using SyveRa;
using Microsoft.Xna.Framework;

namespace LorraDor
{
    public class PlayerBullets
    {
        /// <summary>
        /// Number of bullet textures; the shoot level from DataProxy must stay within 0–34 to index
        /// them.
        /// </summary>
        private const int m_maxLevel = 35;

        public int Level
        {
          get { return m_level; }
          set { m_level = value; }
        }

        public bool Pause
        {
          get { return m_pause; }
          set { m_pause = value; }
        }

        [Inject]
        public IContentLoader m_contentLoader { private get; set; }

        [Inject]
        public IGameTime m_gameTime { private get; set; }

        [Inject]
        public ISystemInfo m_systemInfo { private get; set; }

        [Inject]
        public RunnerPlayer m_player { private get; set; }  

        [Inject]
        public ISceneManager m_sceneManager { protected get; set; }
        
        [Inject]    
        public EnemyRowManager m_enemyRowManager { private get; set; }

        [Inject]
        public BulletFactory m_bulletFactory { private get; set; }

        [Inject]
        public DataProxy m_dataProxy { private get; set; }

        [Inject]
        public RunnerParameterProxy m_parameter { private get; set; }

        [Inject]
        public RunnerModeManager m_runnerModerManager { private get; set; }

        private const float m_speed = 1f;
        private BelbedorTexture2D[] m_bulletTextures;

        private const float m_bulletWidth = 0.25f;
        private const int m_maxBullets = 64;

        /// <summary>
        /// Time between shots, in level-time units.
        /// </summary>
        private const float m_interval = 100;
        

        struct BulletStruct
        {
            public Vector2 Position;
            public bool Active; 
        }

        private BulletStruct[] m_bullets;        
        private int m_level;
        private float m_nextBulletTime;
        private bool m_pause;
        private bool m_doubleShot;
        private float m_doubleShotOffset;
        private float m_doubleShotStartTime;

  
        public bool DoubleShot
        {
            get { return m_doubleShot; }
            set { m_doubleShot = value; }
        }

        public PlayerBullets()
        {
            m_bulletTextures = new BelbedorTexture2D[m_maxLevel];
            m_bullets = new BulletStruct[m_maxBullets];
            m_level = 0;
        }

        /// <summary>
        /// Has no range check, so level must be 0 to 34.
        /// </summary>
        public BelbedorTexture2D GetBulletTexture(int level)
        {
            return m_bulletTextures[level];
        }

        public void Initialize()
        {
            Clear();

            for (int i = 0; i < m_maxLevel; i++)
            {
                String contentFile = "";
                // Names are zero-padded to two digits: bullet_lv01 to bullet_lv09, then
                // bullet_lv10 to bullet_lv35.
                if ( i < 9)
                    contentFile = "level_r/player_bullets/bullet_lv0" + (i+1).ToString();
                    else
                        contentFile = "level_r/player_bullets/bullet_lv" + (i+1).ToString();
                
                m_bulletTextures[i] = m_contentLoader.LoadBelbedorTexture2D(contentFile, "level");
            }

            // Horizontal distance of each double-shot track from the bullet's centre.
            m_doubleShotOffset = 0.075f * 1f; 
 
        }

        public void Update()
        {
            if (m_gameTime.IsPaused())
                return;
	
            // The double shot lasts ItemDoubleShotDuration from DoDoubleShot and switches off on
            // the first Update after that.
            if (m_doubleShot && m_gameTime.GetLevelTime() > m_doubleShotStartTime + m_parameter.Data.ItemDoubleShotDuration)
                m_doubleShot = false;

            // The DataProxy level replaces anything set through Level. Damage grows linearly, so
            // Lv1 damage 10, growth 2 and level 3 give 16.
            m_level = m_dataProxy.GetRunnerShootLevel();
            float bulletDamage = (m_parameter.Data.BulletLv1Damage) + m_level*(m_parameter.Data.BulletDamageGrowPerLevel);

            for (int i = 0; i < m_maxBullets; ++i)
            {
                if (m_bullets[i].Active)
                {
                    // Y decreases toward the top, and bullets past -0.05 return to the pool.
                    m_bullets[i].Position.Y -= m_gameTime.GetFrameElapsedTime() * 0.001f * m_speed;
                    if (m_bullets[i].Position.Y < -0.05f)
                    {
                        m_bullets[i].Active = false;
                    }
                    // During speed-up, bullets still move but never collide.
                    if (m_runnerModerManager.SpeedUp)
                        continue;
                    // Bullets only collide while below Y 0.05, so they cross the band at the top
                    // edge without hitting anything.
                    if (m_bullets[i].Position.Y> 0.05f)
                    {
                        // Check collide
                        if ( m_doubleShot)
                        {
                            bool isDead = false;
                            // All four checks run because |= does not short-circuit. Each side
                            // deals double damage to enemies, and a hit on either side removes the
                            // whole bullet.
                            isDead |=  m_enemyRowManager.CheckCollide(m_bullets[i].Position - new Vector2(m_doubleShotOffset, 0), 0.03f, 2* bulletDamage);
        
                            isDead |=  m_enemyRowManager.CheckCollide(m_bullets[i].Position +new Vector2(m_doubleShotOffset,0), 0.03f, 2* bulletDamage);
                            isDead |=  m_bulletFactory.CheckCollide(m_bullets[i].Position + new Vector2(m_doubleShotOffset, 0));
                            isDead |=  m_bulletFactory.CheckCollide(m_bullets[i].Position - new Vector2(m_doubleShotOffset, 0));

                            if ( isDead) m_bullets[i].Active = false;

                        } else
                        {
                            bool isDead =  m_enemyRowManager.CheckCollide(m_bullets[i].Position, 0.03f, bulletDamage);
                            isDead |=  m_bulletFactory.CheckCollide(m_bullets[i].Position);

                            if ( isDead) m_bullets[i].Active = false;
                        }
                              
                     }

                }
            }

            // Pause stops firing only, while active bullets keep moving. The timer restarts from
            // now even when all 64 slots are busy and no bullet spawns.
            if (!m_pause && m_gameTime.GetLevelTime() >= m_nextBulletTime)
            {
                m_nextBulletTime = m_gameTime.GetLevelTime() + m_interval;

                for (int i = 0; i < m_maxBullets; ++i)
                {
                    if ( !m_bullets[i].Active)
                    {
                        m_bullets[i].Active = true;
                        m_bullets[i].Position = m_player.GetPosition();
                        // New bullets start 0.075 above the player.
                        m_bullets[i].Position.Y -= 0.075f;
                        break;
                    }
                }
            }
        }

        public void DoDoubleShot()
        {
            m_doubleShotStartTime = m_gameTime.GetLevelTime();
            m_doubleShot = true;
        }

        public void Draw()
        {
            for (int i = 0; i < m_maxBullets; ++i)
            {
                if (m_bullets[i].Active)
                {
                    if ( m_doubleShot)
                    {
                        m_sceneManager.DrawGameSpriteByWidthCentered(m_bulletTextures[m_level], m_bullets[i].Position - new Vector2(m_doubleShotOffset, 0), m_bulletWidth, m_bullets[i].Position.Y, Color.White);
                        m_sceneManager.DrawGameSpriteByWidthCentered(m_bulletTextures[m_level], m_bullets[i].Position + new Vector2(m_doubleShotOffset, 0), m_bulletWidth, m_bullets[i].Position.Y, Color.White);
                    } else
                        m_sceneManager.DrawGameSpriteByWidthCentered(m_bulletTextures[m_level], m_bullets[i].Position, m_bulletWidth, m_bullets[i].Position.Y, Color.White);
                }
            }
        }

        public void Clear()
        {
            for (int i = 0; i < m_maxBullets; ++i)
            {
                m_bullets[i].Active = false;
            }

            // A zero time makes the next unpaused Update fire at once.
            m_nextBulletTime = 0;
            m_pause = false;
            m_doubleShot = false;
        }

    }
}
