/*
 * Runs one timed wave of bullets from a fixed pool of 500 slots. CreateWave lays out NumOfCluster
 * clusters of ClusterSize bullets each, working out every bullet's direction, speed, start
 * position and start time from the parameters. Update moves each started bullet in a straight line
 * from its start position by the time since its start time, then draws it through the bullet
 * manager. A bullet is freed when it leaves the unit square or when the manager reports a hit.
 * OnEnd frees every slot, and Finished becomes true once an Update finds nothing pending or
 * moving.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using SyveRa;
using Microsoft.Xna.Framework;
using System.Xml.Linq;

namespace LorraDor
{
    public class BulletClusterWave : IParameterEvent, IParametrizable
    {
        /// <summary>
        /// Pool size. When every slot is alive, CreateWave returns at once and the rest of that
        /// wave is not created.
        /// </summary>
        private const int m_maxBullets = 500;

        private string m_bulletName;
        private float m_baseAngle;
        private float m_spreadAngle;
        private float m_clusterSideDisplacement;
        private float m_speed;
        private float m_spin;
        private int m_numOfCluster;
        private int m_clusterSize;
        private float m_sideDisplacement;
        private float m_angleVariance;
        private float m_speedVariance;
        private float m_timeVariance;
        private bool m_aimAtUser;
        private bool m_randomAngle;
        private bool m_randomSpeed;
        private bool m_randomTime;

        private IDynamicEntity m_entity;

        public string BulletName { set { m_bulletName = value; } }
        public float BaseAngle { set { m_baseAngle = value; } }
        public float SpreadAngle { set { m_spreadAngle = value; } }
        public float ClusterSideDisplacement { set { m_clusterSideDisplacement = value; } }
        public float Speed { set { m_speed = value; } }
        public float Spin { set { m_spin = value; } }
        public int NumOfCluster { set { m_numOfCluster = value; } }
        public int ClusterSize { set { m_clusterSize = value; } }
        public float SideDisplacement { set { m_sideDisplacement = value; } }
        public float AngleVariance { set { m_angleVariance = value; } }
        public float SpeedVariance { set { m_speedVariance = value; } }
        public float TimeVariance { set { m_timeVariance = value; } }
        public bool AimAtUser { set { m_aimAtUser = value; } }
        public bool RandomAngle { set { m_randomAngle = value; } }
        public bool RandomSpeed { set { m_randomSpeed = value; } }
        public bool RandomTime { set { m_randomTime = value; } }

        private string m_guid;
        public string Guid
        {
            get { return m_guid; }
            set { m_guid = value; }
        }

        private float m_time;
        public float Time
        {
            get { return m_time; }
            set { m_time = value; }
        }

        private float m_sequenceTimeOffset;
        public float SequenceOffset
        {
            get { return m_sequenceTimeOffset; }
            set { m_sequenceTimeOffset = value; }
        }

        private bool m_finished;
        public bool Finished
        {
            get { return m_finished; }
            set { m_finished = value; }
        }

        [Inject]
        public BulletManager m_bulletManager { protected get; set; }

        [Inject]
        public IGameTime m_gameTime { protected get; set; }

        [Inject]
        public PlayerWrapper m_player { protected get; set; }

        [Inject]
        public VoltageItemManager m_dropItemManager { private get; set; }

        /// <summary>
        /// One pooled bullet. alive marks the slot as in use. startTime is in level-time units.
        /// previousPosition is the position last drawn, which is passed along with the new position
        /// to the bullet manager.
        /// </summary>
        public struct ClusterElement
        {
            public Vector2 movement;
            public Vector2 startPosition;
            public Vector2 previousPosition;
            public float angle;
            public float startTime;
            public bool alive;
        }

        /// <summary>
        /// Because this is an array of structs, fields are changed in place through m_bullets[i]; a
        /// local copy of an element would not write back.
        /// </summary>
        public ClusterElement[] m_bullets = new ClusterElement[m_maxBullets];

        private SyveRa.Random m_random = new SyveRa.Random();

        public void CreateWave(float sequenceOffset, string bulletName, Vector2 position, IDynamicEntity entity)
        {
            m_entity = entity;
            m_bulletName = bulletName;
            m_sequenceTimeOffset = sequenceOffset;

            // By default bullets start along -UnitY, turned by the base angle plus the entity's
            // rotation. Aimed waves instead point straight at the player and zero the cluster
            // angle, so BaseAngle and rotation are ignored.
            Vector2 direction = -Vector2.UnitY;
            float clusterAngle = m_baseAngle + (entity as IDynamicEntity2D).GetRotation();

            if (m_aimAtUser)
            {
                direction = m_player.GetPosition() - position;
                direction.Normalize();
                clusterAngle = 0.0f;
            }

            for (int clusterIndex = 0; clusterIndex < m_numOfCluster; ++clusterIndex)
            {
                float clusterDisplacement = 0.0f;
                if (m_numOfCluster > 1)
                {
                    // Centres the cluster indices around zero: 3 clusters give -1, 0, 1 and 4
                    // clusters give -1.5, -0.5, 0.5, 1.5.
                    clusterDisplacement = (float)clusterIndex - ((float)(m_numOfCluster - 1) / 2.0f);
                }

                for (int i = 0; i < m_clusterSize; ++i)
                {
                    // find free bullet
                    int freeBullet = -1;
                    // Searches linearly from slot 0 for each bullet and claims the slot at once,
                    // so later bullets in the same wave skip it.
                    for (int bulletIndex = 0; bulletIndex < m_maxBullets; ++bulletIndex)
                    {
                        if (m_bullets[bulletIndex].alive == false)
                        {
                            m_bullets[bulletIndex].alive = true;
                            freeBullet = bulletIndex;
                            break;
                        }
                    }

                    if (freeBullet == -1)
                    {
                        return;
                    }

                    float sideDisplacement = 0.0f;
                    if (m_clusterSize > 1)
                    {
                        sideDisplacement = (float)i - ((float)(m_clusterSize - 1) / 2.0f);
                    }
                    
                    // spread angle (or cluster angle)
                    float angleBase = clusterAngle;
                    if (m_numOfCluster > 1)
                    {
                        // Spreads the clusters evenly across SpreadAngle, centred on clusterAngle:
                        // with 3 clusters and a spread of 0.6, the clusters sit at -0.3, 0 and
                        // +0.3.
                        angleBase = clusterAngle - 0.5f * m_spreadAngle + ((m_spreadAngle * (1.0f / (m_numOfCluster - 1))) * clusterIndex);
                    }

                    // Bullets within a cluster fan out by their centred index times AngleVariance:
                    // a size of 3 with a variance of 0.1 gives -0.1, 0 and +0.1. RandomAngle then
                    // adds NextFloat() × variance − variance/2.
                    float angle = angleBase + (sideDisplacement * m_angleVariance);
                    
                    if (m_randomAngle)
                    {
                        angle += m_random.NextFloat() * m_angleVariance - (m_angleVariance * 0.5f);
                    }

                    Vector2 movement = Vector2.Transform(direction, Matrix.CreateFromAxisAngle(Vector3.UnitZ, angle));
                    // clusterMovement leaves out the per-bullet fan, so cluster offsets run across
                    // the cluster's central direction. Side offsets follow each bullet's own
                    // movement.
                    Vector2 clusterMovement = Vector2.Transform(direction, Matrix.CreateFromAxisAngle(Vector3.UnitZ, angleBase));

                    if (m_aimAtUser)
                    {
                        // For aimed waves, the stored angle is rebuilt from the actual movement
                        // vector with atan2, so bullets drawn with rotateToDirection face along
                        // their path.
                        angle = (float)(Math.Atan2(movement.Y, movement.X) - (MathHelper.PiOver2) + MathHelper.Pi);
                    }

                    m_bullets[freeBullet].angle = angle;

                    // Speed variance grows with the bullet index: with a variance of 0.1, bullet 0
                    // keeps the base speed and bullet 2 moves at 1.2×. Bullet 0 also gets no
                    // random change, since its variance is 0.
                    float speedVariace = i * m_speedVariance;
                    if (m_randomSpeed)
                    {
                        speedVariace += m_random.NextFloat() * speedVariace - (speedVariace * 0.5f);
                    }
                    m_bullets[freeBullet].movement = movement * m_speed * (1.0f + speedVariace);

                    Vector2 sideDirection = Vector2.Transform(movement, Matrix.CreateFromAxisAngle(Vector3.UnitZ, MathHelper.PiOver2));
                    sideDirection.Normalize();
                    Vector2 clusterSideDirection = Vector2.Transform(clusterMovement, Matrix.CreateFromAxisAngle(Vector3.UnitZ, MathHelper.PiOver2));
                    clusterSideDirection.Normalize();
                    
                    // The start point adds two offsets: the bullet's centred index along its own
                    // side direction, and the cluster's centred index along the cluster's side
                    // direction.
                    m_bullets[freeBullet].startPosition = position +
                        sideDirection * sideDisplacement * m_sideDisplacement +
                        clusterSideDirection * clusterDisplacement * m_clusterSideDisplacement;
                    
                    // Starting previousPosition at the start point makes the first segment passed
                    // to the manager zero length.
                    m_bullets[freeBullet].previousPosition = m_bullets[freeBullet].startPosition;

                    // Staggers start times by index in milliseconds: with TimeVariance 0.05,
                    // bullets 0, 1 and 2 start 0, 50 and 100 later. Random timing follows the same
                    // pattern as speed.
                    float timeVariance = m_timeVariance * 1000.0f * i;
                    if (m_randomTime)
                    {
                        timeVariance += m_random.NextFloat() * timeVariance - (timeVariance * 0.5f);
                    }
                    
                    float currentTime = sequenceOffset + m_time;
                    // For example, a sequence offset of 2.5 and an event time of 0.25 give 2750,
                    // plus 50 for bullet 1, so 2800.
                    m_bullets[freeBullet].startTime = currentTime * 1000.0f + timeVariance;

                }
            }
        }

        public void Update(bool rotateToDirection)
        {
            float time = m_gameTime.GetLevelTime();

            int numOfActiveBullets = 0;
            for (int i = 0; i < m_maxBullets; ++i)
            {
                if (m_bullets[i].alive)
                {
                    // A bullet that has not started yet counts as active. If the entity is dead,
                    // it is cancelled instead and never launches, while bullets already moving
                    // carry on.
                    if (m_bullets[i].startTime > time)
                    {
                        if (m_entity.Dead)
                        {
                            m_bullets[i].alive = false;
                        }
                        else
                        {
                            ++numOfActiveBullets;
                        }
                        continue;
                    }

                    ++numOfActiveBullets;
                    float elapsedTime = time - m_bullets[i].startTime;
                    // Straight-line motion scaled by 0.0001 per time unit: movement (0, -0.5) over
                    // 1000 gives a shift of (0, -0.05).
                    Vector2 bulletPosition = m_bullets[i].startPosition + m_bullets[i].movement * elapsedTime * 0.0001f;

                    // Any position outside [0, 1] on either axis frees the slot without drawing.
                    if (bulletPosition.X >= 0.0f && bulletPosition.X <= 1.0f && 
						bulletPosition.Y >= 0.0f && bulletPosition.Y <= 1.0f)
                    {
                        // The sprite angle is the stored angle minus π, or 0 without
                        // rotateToDirection. Spin then adds m_spin × elapsed × 0.01, so a spin of
                        // 1 over 500 adds 5.
                        float angle = rotateToDirection ? m_bullets[i].angle - MathHelper.Pi : 0.0f;

                        angle += m_spin * elapsedTime * 0.01f;
                        bool killBullet = m_bulletManager.DrawBulletAndCheckVoltageLaserCollision(m_bulletName, bulletPosition, m_bullets[i].previousPosition, angle);

                        m_bullets[i].previousPosition = bulletPosition;
                        m_bullets[i] = m_bullets[i];

                        // A bullet the manager reports as hit is still drawn once at its new
                        // position before its slot is freed.
                        if (killBullet)
                        {
                            m_bullets[i].alive = false;
                        }
                    }
                    else
                    {
                        m_bullets[i].alive = false;
                    }

                }
            }

            // Bullets freed during this pass were already counted, so Finished turns true only on
            // the following Update. Nothing here sets it back to false.
            if (numOfActiveBullets == 0)
            {
                m_finished = true;
            }
        }

        /// <summary>
        /// Unlike the dead-entity path in Update, this also frees bullets already in flight.
        /// </summary>
        public void OnEnd()
        {
            // kill all pending bullets
            for (int i = 0; i < m_maxBullets; ++i)
            {
                m_bullets[i].alive = false;
            }

            m_finished = true;
        }

        public void DropItems()
        {
        }

        /// <summary>
        /// Only the listed names are read, and each cast needs the exact boxed type. BulletName has
        /// no case here, since CreateWave overwrites it anyway.
        /// </summary>
        public void AddParameter(InstanceParameter parameter)
        {
            switch (parameter.name)
            {
                case "Time":
                    m_time = (float)parameter.value;
                    break;
                case "BaseAngle":
                    m_baseAngle = (float)parameter.value;
                    break;
				case "SpreadAngle":
                    m_spreadAngle = (float)parameter.value;
                    break;
                case "ClusterSideDisplacement":
                    m_clusterSideDisplacement = (float)parameter.value;
                    break;
                case "NumOfCluster":
                    m_numOfCluster = (int)parameter.value;
                    break;
                case "ClusterSize":
                    m_clusterSize = (int)parameter.value;
                    break;
                case "Speed":
                    m_speed = (float)parameter.value;
                    break;
                case "Spin":
                    m_spin = (float)parameter.value;
                    break;
                case "SideDisplacement":
                    m_sideDisplacement = (float)parameter.value;
                    break;
                case "AngleVariance":
                    m_angleVariance = (float)parameter.value;
                    break;
                case "SpeedVariance":
                    m_speedVariance = (float)parameter.value;
                    break;
                case "TimeVariance":
                    m_timeVariance = (float)parameter.value;
                    break;
                case "AimAtUser":
                    m_aimAtUser = (bool)parameter.value;
                    break;
                case "RandomAngle":
                    m_randomAngle = (bool)parameter.value;
                    break;
                case "RandomSpeed":
                    m_randomSpeed = (bool)parameter.value;
                    break;
                case "RandomTime":
                    m_randomTime = (bool)parameter.value;
                    break;
            }
        }
    }

}
