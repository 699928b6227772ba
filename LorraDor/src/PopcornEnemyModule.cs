/*
 * Runs a pool of small enemies spawned in timed waves, drawing each one as a transform on this
 * module's Entity2DBatch, and runs the bullets they fire. Each Update applies any parameter event
 * due in this frame and starts a kamikaze or rain wave once level time passes m_timeToNextWave. It
 * then moves each enemy that has appeared, schedules or fires its bullet, and destroys enemies
 * inside the laser column. Kamikaze enemies home on the player; rain enemies drop to a height
 * (Down), bob in place (Bustle) and then leave sideways (Away). Enemies and bullets live in arrays
 * whose slots are free while Dead is true; an array grows by 16 when no slot is free. The module
 * registers with the bullet manager in Initialize, and UpdateBullets moves and draws the bullets.
 * Positions use 0 to 1 screen units with y growing downward, and times are level-time
 * milliseconds.
 */
using System;
using SyveRa;
using Microsoft.Xna.Framework;

namespace LorraDor
{
    public class PopcornEnemyModule : SyveRa.SequenceModule, IBulletModule
    {
        private float m_enemyTimeVariance;
        /// <summary>
        /// Starting pool sizes. They also bound the loops, and GetFreeEnemy and GetFreeBullet raise
        /// them by 16 when a pool is full.
        /// </summary>
        private int m_maxEnemies = 32;
        private int m_maxBullets = 32;
        private float m_waveInterval;
        private int m_enemiesInWave;
        private float m_enemySpeed;
        private float m_enemySpeedVariance;
        /// <summary>
        /// Kamikaze spawn heights run from this value (0.3 after Initialize) down to
        /// m_kamikazeLowerBorder (0.05).
        /// </summary>
        private float m_kamikazeUpperBorder;
        private float m_kamikazeLowerBorder;
        private float m_rainEnterInterval;
        private float m_rainTargetHeight;
        private float m_enemySpaceVariance;
        private float m_rainBustleDuration;
        private Vector2Property m_enemySaveMargin;
        private int m_enemyType;
        private FloatProperty m_bulletCreateMinTime;
        private FloatProperty m_bulletCreateRandomTime;
        private float m_bulletSpeed;
        private float m_timeToNextWave;
        private float m_enemyRadius;
        /// <summary>
        /// Largest random spawn delay for one rain enemy, in milliseconds. A kamikaze's delay
        /// instead scales with the wave size.
        /// </summary>
        private const float m_enemyTimeVarianceRain = 300f;
        private const float m_enemyTimeVarianceKamikaze = 225f;
        private const float m_enemyTimeVarianceMin = 200f;
        private float m_rainSideMargin;
        private float m_rainTargetHeightVariance;
        private PopcornEnemyStruct[] m_enemies;
        private PopcornBulletStruct[] m_bullets;
        private SyveRa.Random m_random;

        [Inject]
        public Player m_player { private get; set; }
        [Inject]
        public LaserWrapper m_laserWrapper { private get; set; }
        [Inject]
        public EnemyManager m_enemyManager { private get; set; }
        [Inject]
        public BulletManager m_bulletManager { private get; set; }
        [Inject]
        public IGlobalProperties m_globalProperties { private get; set; }
        [Inject]
        public IRankManager m_rankManager { private get; set; }
        [Inject]
        public Scoring m_scoring { private get; set; }
        [Inject]
        public AttackStateManager m_attackStateManager { private get; set; }

        /// <summary>
        /// Rank range 0 to 14, the same cap RankManager applies.
        /// </summary>
        public int MinRank
        {
            get { return 0; }
        }

        public int MaxRank
        {
            get { return 14; }
        }

        public override void Initialize()
        {
            // Properties are looked up by name and cast, so a missing one or one of another type
            // fails here.
            m_enemySaveMargin = (Vector2Property)m_globalProperties.GetPropertyByName("enemySaveMargin");
            m_bulletCreateMinTime = (FloatProperty)m_globalProperties.GetPropertyByName("bulletCreateMinTime");
            m_bulletCreateRandomTime = (FloatProperty)m_globalProperties.GetPropertyByName("bulletCreateRandomTime");

            m_random = new SyveRa.Random();
            // Every slot starts Dead, which marks it as free in the pool.
            m_enemies = new PopcornEnemyStruct[m_maxEnemies];
            m_bullets = new PopcornBulletStruct[m_maxBullets];
            for (int i = 0; i < m_maxEnemies; i++)
            {
                m_enemies[i].Dead = true;
            }
            for (int i = 0; i < m_maxBullets; i++)
            {
                m_bullets[i].Dead = true;
            }

            // Registers this module with the bullet manager as an IBulletModule.
            m_bulletManager.AddModule(this);

            // Half of the default vis's on-screen width. When an enemy is destroyed, the laser is
            // cut one diameter below it.
            EnemyVis vis = (EnemyVis)(m_entity as IDynamicEntity2D).GetActiveAnimation().GetDefaultVis();
            m_enemyRadius = vis.ScreenTargetSize.X / 2;

            // Defaults. AddParameter can override the speed, speed variance, time variance, bustle
            // duration and bullet speed; parameter events change the wave interval, wave size and
            // enemy type.
            m_waveInterval = 2000f;
            m_enemiesInWave = 5;
            m_enemySpeed = 1f;
            m_enemySpeedVariance = 0.2f;
            m_enemyTimeVariance = m_enemyTimeVarianceRain;
            m_kamikazeUpperBorder = 0.3f;
            m_kamikazeLowerBorder = 0.05f;
            m_rainSideMargin = 0.1f;
            m_rainEnterInterval = 0.4f;
            m_enemySpaceVariance = 0.07f;
            m_rainBustleDuration = 1500f;
            m_rainTargetHeight = 0.3f;
            m_rainTargetHeightVariance = 0.03f;
            m_bulletSpeed = 1f;
        }

        public override void OnStart()
        {
            base.OnStart();
            // The first wave comes one interval after the start, 2000 ms with the defaults.
            m_timeToNextWave = m_gameTime.GetLevelTime() + m_waveInterval;
        }

        /// <summary>
        /// Each call spawns one enemy, so it also counts one in scoring. It returns the first Dead
        /// slot. If there is none, the array grows by 16 and the first new slot is returned: with
        /// all 32 slots alive, the array grows to 48 and slot 32 is returned.
        /// </summary>
        int GetFreeEnemy()
        {
            m_scoring.IncTotalEnemies();
            for (int i = 0; i < m_maxEnemies; i++)
            {
                if (m_enemies[i].Dead)
                {
                    return i;
                }
            }
            int oldMaxEnemies = m_maxEnemies;
            m_maxEnemies += 16;
            Array.Resize<PopcornEnemyStruct>(ref m_enemies, m_maxEnemies);
            for (int i = oldMaxEnemies; i < m_maxEnemies; i++)
                m_enemies[i].Dead = true;

            return oldMaxEnemies;
        }

        /// <summary>
        /// Works like GetFreeEnemy but does not touch scoring.
        /// </summary>
        int GetFreeBullet()
        {
            for (int i = 0; i < m_maxBullets; i++)
            {
                if (m_bullets[i].Dead)
                {
                    return i;
                }
            }
            int oldMaxBullets = m_maxBullets;
            m_maxBullets += 16;
            Array.Resize<PopcornBulletStruct>(ref m_bullets, m_maxBullets);
            for (int i = oldMaxBullets; i < m_maxBullets; i++)
                m_bullets[i].Dead = true;

            return oldMaxBullets;
        }

        public override void Update()
        {
            // Events are applied first, so a wave created in this frame already uses the new
            // interval, size and type.
            HandleParameterEvent();

            float levelTime = m_gameTime.GetLevelTime();
            if (levelTime > m_timeToNextWave)
            {
                // The next wave is timed from the current time, not the previous schedule, so a
                // late frame pushes later waves back.
                m_timeToNextWave = m_waveInterval + levelTime;
                if (m_enemyType == (int)PopcornEnemyType.Kamikaze)
                    CreateKamikazeWave();
                else
                    CreateRainWave();
            }

            // Transforms are rebuilt every frame, and an enemy that gets no AddTransform is not
            // drawn in this frame.
            Entity2DBatch entity = m_entity as Entity2DBatch;
            entity.ClearTransforms();

            Vector2 playerPosition = m_player.GetPosition();
            for (int i = 0; i < m_maxEnemies; i++)
            {
                // An enemy whose CreationTime is still ahead is waiting to enter. It is not moved,
                // drawn, hit or checked for bullets.
                if (m_enemies[i].Dead == false && m_enemies[i].CreationTime <= levelTime)
                {
                    Vector2 targetPos;
                    float rotation = 0f;

                    // A kamikaze aims 0.1 above the player. Once the player is dead it heads to
                    // (0.5, -0.1), above the top edge. No arrival check applies, so it leaves only
                    // through the laser check.
                    if (m_enemies[i].EnemyType == PopcornEnemyType.Kamikaze)
                    {
                        //kamikaze..
                        if (m_attackStateManager.AttackState != AttackState.Dead)
                            targetPos = playerPosition - new Vector2(0f, 0.1f);
                        else
                            targetPos = new Vector2(0.5f, -0.1f);

                        // The heading returned by MoveToDestination becomes the drawn rotation.
                        rotation = MoveToDestination(i, targetPos);
                    }
                    else if (m_enemies[i].RainState == RainState.Down)
                    {
                        //down
                        targetPos = m_enemies[i].TargetPosition;
                        MoveToDestination(i, targetPos);

                        // Turns to face the player, easing the stored angle 10% of the remaining
                        // difference per frame. The minus π/2 makes an angle of 0 face +y, which
                        // is downward.
                        Vector2 toPlayer = playerPosition - m_enemies[i].Position;
                        if (toPlayer != Vector2.Zero)
                        {
                            rotation = (float)Math.Atan2(toPlayer.Y, toPlayer.X);
                            rotation -= (float)(Math.PI * 0.5);
                        }

                        float deltaAngle = rotation - m_enemies[i].Angle;
                        m_enemies[i].Angle += deltaAngle * 0.1f;
                        rotation = m_enemies[i].Angle;

                        // On reaching the target height within 0.01, the enemy starts to bustle.
                        // CreationTime and CreationPosition are reused as the bustle start time
                        // and its anchor point.
                        if (Math.Abs(targetPos.Y - m_enemies[i].Position.Y) < 0.01f)
                        {
                            m_enemies[i].RainState = RainState.Bustle;
                            m_enemies[i].CreationTime = levelTime;
                            m_enemies[i].CreationPosition = m_enemies[i].Position;
                        }
                    }
                    else if (m_enemies[i].RainState == RainState.Bustle)
                    {
                        // Leaves after m_rainBustleDuration milliseconds (1500 by default) of
                        // bustling.
                        if (levelTime > m_enemies[i].CreationTime + m_rainBustleDuration)
                        {
                            m_enemies[i].RainState = RainState.Away;
                        }
                        else
                        {
                            Vector2 toPlayer = playerPosition - m_enemies[i].Position;
                            if (toPlayer != Vector2.Zero)
                            {
                                rotation = (float)Math.Atan2(toPlayer.Y, toPlayer.X);
                                rotation -= (float)(Math.PI * 0.5);
                            }

                            float deltaAngle = rotation - m_enemies[i].Angle;
                            m_enemies[i].Angle += deltaAngle * 0.1f;
                            rotation = m_enemies[i].Angle;

                            // Bobs around the anchor. The x offset is
                            // sin(0.008·t·speed)·sin(0.005·t) and the y offset is
                            // cos(0.005·t·speed), both scaled by 0.007. At t = 0 this gives an
                            // offset of (0, 0.007), just below the anchor.
                            float deltaTime = levelTime - m_enemies[i].CreationTime;
                            Vector2 v = new Vector2((float)(Math.Sin(deltaTime * 0.008f * m_enemies[i].Speed) * Math.Sin(deltaTime * 0.005f)),
                                                    (float)(Math.Cos(deltaTime * 0.005f * m_enemies[i].Speed)));
                            v *= new Vector2(0.007f, 0.007f);
                            m_enemies[i].Position = m_enemies[i].CreationPosition + v;
                        }
                    }
                    else //away
                    {
                        // Exits toward the nearer side: a target x below 0.5 aims at (-0.1, 0.2),
                        // otherwise at (1.1, 0.2). The enemy is freed once its x is within 0.01 of
                        // that edge.
                        targetPos = ((m_enemies[i].TargetPosition.X < 0.5) ? new Vector2(-0.1f, 0.2f) : new Vector2(1.1f, 0.2f));
                        rotation = MoveToDestination(i, targetPos);
                        if (Math.Abs(targetPos.X - m_enemies[i].Position.X) < 0.01f)
                        {
                            m_enemies[i].Dead = true;
                        }
                    }

                    CheckAndCreateBullet(i);

                    float laserHalfWidth = m_laserWrapper.GetLaserWidth() * 0.5f;
                    // An enemy is destroyed only while the player is alive, inside the laser
                    // column centred on the player's x, above the player, and inside the safe
                    // margins (left and right, and below the top margin). Enemies within a margin
                    // survive the laser.
                    if (m_attackStateManager.AttackState != AttackState.Dead && m_enemies[i].Position.X > (playerPosition.X - laserHalfWidth) && m_enemies[i].Position.X < (playerPosition.X + laserHalfWidth)
                        && m_enemies[i].Position.Y < playerPosition.Y
                        && m_enemies[i].Position.X > m_enemySaveMargin.Value.X && m_enemies[i].Position.X < (1f - m_enemySaveMargin.Value.X)
                        && m_enemies[i].Position.Y > m_enemySaveMargin.Value.Y)
                    {
                        m_enemyManager.EnemyFromBatchDestroy(entity, m_enemies[i].Position);
                        m_enemies[i].Dead = true;

                        // The laser is cut one enemy diameter below the hit enemy and clamped to
                        // [0, player y − 0.05]. For example, an enemy at y 0.3 with radius 0.02
                        // gives 0.34; with the player at 0.35 this clamps to 0.30.
                        float limitY = m_enemies[i].Position.Y + m_enemyRadius * 2;
                        limitY = MathHelper.Clamp(limitY, 0.0f, m_player.GetPosition().Y - 0.05f);
                        m_laserWrapper.LimitLaserToYPosition(limitY);
                    }
                    else
                    {
                        entity.AddTransform(m_enemies[i].Position, Vector2.One, rotation);
                    }
                }
            }
        }

        /// <summary>
        /// The new direction is 5% toward the target and 95% the previous direction, so turns are
        /// gradual. The blend is not renormalized, so speed dips while turning. The step per frame
        /// is elapsed ms × 0.0005 × speed: 16 ms at speed 1 moves 0.008. The returned rotation is 0
        /// when moving along +y.
        /// </summary>
        private float MoveToDestination(int i, Vector2 targetPoint)
        {
            Vector2 direction = targetPoint - m_enemies[i].Position;
            float length = direction.Length();
            direction.Normalize();
            direction = Vector2.Lerp(direction, m_enemies[i].MoveDirection, 0.95f);
            m_enemies[i].MoveDirection = direction;

            float vel = m_gameTime.GetFrameElapsedTime() * 0.0005f * m_enemies[i].Speed;
            Vector2 moveVec = direction * vel;

            float rotation = 0f;
            if (direction != Vector2.Zero)
            {
                rotation = (float)Math.Atan2(direction.Y, direction.X);
                rotation -= (float)(Math.PI * 0.5);
            }

            m_enemies[i].Position += moveVec;

            return rotation;
        }

        /// <summary>
        /// Next fire time is (min + random[0, randomTime]) / (rank + 1) plus now. For example, a
        /// min of 2000 and a random part of 1000 at rank 3 fire 500 to 750 ms from now.
        /// </summary>
        float GetCreateBulletTime()
        {
            float diffTime = m_random.Between(0, m_bulletCreateRandomTime.Value);
            return (m_bulletCreateMinTime.Value + diffTime) / ((float)m_rankManager.CurrentRank + 1) + m_gameTime.GetLevelTime();
        }

        /// <summary>
        /// Spawns on the side away from the player. A player left of centre puts the wave at x 1.1
        /// moving (-1, 0); otherwise it spawns at x -0.1 moving (1, 0).
        /// </summary>
        public void CreateKamikazeWave()
        {
            int sign;
            if (m_player.GetPosition().X < 0.5f)
                sign = -1;
            else
                sign = 1;

            // Heights step evenly from 0.3 toward 0.05. With 5 enemies the step is -0.0625, giving
            // 0.3, 0.2375, 0.175, 0.1125 and 0.05, each jittered by ±0.07. With a single enemy the
            // step is infinite, but it is added only after that enemy is placed.
            float range = m_kamikazeLowerBorder - m_kamikazeUpperBorder;
            float deltaHeight = range / (m_enemiesInWave - 1);

            float levelTime = m_gameTime.GetLevelTime();
            float yPos = m_kamikazeUpperBorder;
            for (int i = 0; i < m_enemiesInWave; i++)
            {
                int e = GetFreeEnemy();
                m_enemies[e].Dead = false;

                float heightVar = m_random.Between(-m_enemySpaceVariance, m_enemySpaceVariance);

                float xPos = -0.1f;
                if (sign < 0)
                    xPos = 1.1f;

                m_enemies[e].Position = new Vector2(xPos, yPos + heightVar);
                m_enemies[e].CreationPosition = m_enemies[e].Position;

                float speedVar = m_random.Between(-m_enemySpeedVariance, m_enemySpeedVariance);
                m_enemies[e].Speed = m_enemySpeed + speedVar;
                m_enemies[e].EnemyType = PopcornEnemyType.Kamikaze;

                // Entry delays spread over up to wave size × 225 ms, up to 1125 ms for 5 enemies.
                float timeVar = m_random.Between(0f, m_enemiesInWave * m_enemyTimeVarianceKamikaze);
                m_enemies[e].CreationTime = levelTime + timeVar;
                m_enemies[e].MoveDirection = new Vector2(sign, 0f);
                m_enemies[e].CreateBulletTime = GetCreateBulletTime();

                yPos += deltaHeight;
            }
        }

        /// <summary>
        /// Columns fill the half of the screen away from the player, 0.4 wide. With the player left
        /// of centre and 5 enemies, they start at 0.9 and step by 0.1 down to 0.5; otherwise they
        /// run from 0.1 up to 0.5. A single enemy gives an infinite step that is never used.
        /// </summary>
        public void CreateRainWave()
        {
            bool rightSide;
            if (m_player.GetPosition().X < 0.5f)
                rightSide = false;
            else
                rightSide = true;

            float range = m_rainEnterInterval;
            float deltaHeight = range / (m_enemiesInWave - 1);

            float levelTime = m_gameTime.GetLevelTime();
            float xPos = rightSide ? m_rainSideMargin : 1 - m_rainSideMargin;
            for (int i = 0; i < m_enemiesInWave; i++)
            {
                int e = GetFreeEnemy();
                m_enemies[e].Dead = false;
                m_enemies[e].Position = new Vector2(xPos, -0.1f);
                m_enemies[e].CreationPosition = m_enemies[e].Position;

                // The speed spread is lopsided, from -0.2 to +0.6 with the default variance.
                float speedVar = m_random.Between(-m_enemySpeedVariance, m_enemySpeedVariance * 3);
                m_enemies[e].Speed = m_enemySpeed + speedVar;
                m_enemies[e].EnemyType = PopcornEnemyType.Rain;

                float timeVar = m_random.Between(0f, m_enemyTimeVarianceRain);
                m_enemies[e].CreationTime = levelTime + timeVar;
                m_enemies[e].MoveDirection = new Vector2(0f, 1f);
                m_enemies[e].RainState = RainState.Down;
                float heightVar = m_random.Between(-m_rainTargetHeightVariance, m_rainTargetHeightVariance);
                // Each enemy drops straight down its own column to about 0.3 ± 0.03.
                m_enemies[e].TargetPosition = new Vector2(m_enemies[e].Position.X, m_rainTargetHeight + heightVar);
                m_enemies[e].CreateBulletTime = GetCreateBulletTime();

                xPos = rightSide ? xPos + deltaHeight : xPos - deltaHeight;
            }
        }

        public void CheckAndCreateBullet(int enemyIndex)
        {
            float time = m_gameTime.GetLevelTime();
            float deltaTime = m_gameTime.GetFrameElapsedTime();

            // Fires when the scheduled time falls inside this frame's window (time − elapsed,
            // time]. Consecutive windows don't overlap, so a schedule fires at most once.
            if (m_enemies[enemyIndex].CreateBulletTime > time - deltaTime && m_enemies[enemyIndex].CreateBulletTime <= time)
            {
                //create bullet
                int f = GetFreeBullet();
                m_bullets[f].Dead = false;
                // The bullet aims at the player's position at firing time and keeps that
                // direction.
                m_bullets[f].MoveDirection = m_player.GetPosition() - m_enemies[enemyIndex].Position;
                m_bullets[f].MoveDirection.Normalize();
                m_bullets[f].Position = m_enemies[enemyIndex].Position;
                m_bullets[f].Speed = m_bulletSpeed;
                m_bullets[f].CreationTime = time;
                m_enemies[enemyIndex].CreateBulletTime = GetCreateBulletTime();
            }
        }

        /// <summary>
        /// Moves each live bullet elapsed × 0.0002 × speed per frame. A bullet whose next position
        /// leaves the [-0.1, 1.1] box is freed. Otherwise it is drawn with its age (ms × 0.01) and
        /// freed if it hits the voltage laser.
        /// </summary>
        public void UpdateBullets()
        {
            for (int i = 0; i < m_maxBullets; i++)
            {
                if (!m_bullets[i].Dead)
                {
                    float deltaTime = m_gameTime.GetFrameElapsedTime();
                    Vector2 nextPos = m_bullets[i].Position + m_bullets[i].MoveDirection * deltaTime * 0.0002f * m_bullets[i].Speed;
                    if (nextPos.X >= -0.1f && nextPos.X <= 1.1f && nextPos.Y >= -0.1f && nextPos.Y <= 1.1f)
                    {
                        float time = (m_gameTime.GetLevelTime() - m_bullets[i].CreationTime) * 0.01f;
                        m_bullets[i].Position = nextPos;

                        bool hit = m_bulletManager.DrawBulletAndCheckVoltageLaserCollision("bullet_simple", nextPos, nextPos, time);
                        if (hit)
                        {
                            m_bullets[i].Dead = true;
                        }
                    }
                    else
                    {
                        m_bullets[i].Dead = true;
                    }
                }
            }
        }

        /// <summary>
        /// Frees every bullet but keeps the grown pool size.
        /// </summary>
        public void ClearBullets()
        {
            for (int i = 0; i < m_maxBullets; i++)
            {
                m_bullets[i].Dead = true;
            }
        }

        /// <summary>
        /// Always returns false.
        /// </summary>
        public bool HasFinished()
        {
            return false;
        }

        /// <summary>
        /// Event times are in seconds relative to the sequence start plus this module's start time,
        /// so the millisecond level time is divided by 1000. An event applies when its time falls
        /// inside this frame's window. When several fall in one frame, the last one in the list
        /// wins.
        /// </summary>
        private void HandleParameterEvent()
        {
            if (m_events.Count == 0)
                return;

            float currentTime = m_gameTime.GetLevelTime() / 1000.0f;
            float seqStartTime = m_sequence.StartTime + m_startTime;
            currentTime -= seqStartTime;
            float elapsedTime = m_gameTime.GetFrameElapsedTime() / 1000.0f;
            foreach (IParameterEvent e in m_events)
            {
                if (e.Time > currentTime - elapsedTime && e.Time <= currentTime)
                {
                    PopcornEnemyParameterEvent pe = e as PopcornEnemyParameterEvent;
                    m_waveInterval = pe.WaveInterval;
                    m_enemiesInWave = pe.EnemiesInWave;
                    m_enemyType = pe.EnemyType;
                }
            }
        }

        public override void AddParameter(InstanceParameter parameter)
        {
            // The base class sees every parameter first. Names not listed below leave this
            // module's fields unchanged.
            base.AddParameter(parameter);
            switch (parameter.name)
            {
                case "EnemySpeed":
                    m_enemySpeed = (float)parameter.value;
                    break;
                case "EnemySpeedVariance":
                    m_enemySpeedVariance = (float)parameter.value;
                    break;
                case "EnemyTimeVariance":
                    m_enemyTimeVariance = (float)parameter.value;
                    break;
                case "RainBustleDuration":
                    m_rainBustleDuration = (float)parameter.value;
                    break;
                case "BulletSpeed":
                    m_bulletSpeed = (float)parameter.value;
                    break;
            }
        }
    }
}
