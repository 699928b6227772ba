/*
 * Keeps a fixed pool of bullet slots that CreateShot fills one volley at a time and that Update
 * moves, draws through the bullet manager and frees when a bullet leaves the unit square or the
 * manager reports a hit. The schedule lives in m_nextShotTime and m_shotCount. CreateShot resets
 * both whenever the given start time lies after the next scheduled shot, so calling it each frame
 * with the stream's start time is enough to restart it. Finished turns false with each volley. It
 * turns true again once an Update finds no live bullet, or when OnEnd clears the pool. Parameters
 * arrive either through the setters or by name through AddParameter.
 */
using System;
using SyveRa;
using Microsoft.Xna.Framework;

namespace LorraDor
{
    /// <summary>
    /// A stream of volleys: from its time on, every CreateInterval ms a volley of BulletsPerShot
    /// bullets is spread over SpreadAngle around BaseAngle, which turns by AngleSpin per second.
    /// Each volley is SpeedIncrease faster than the one before, and a bullet accelerates by
    /// BulletAcceleration per second up to MaxSpeed. Movement uses the scale of BulletClusterWave.
    /// The events are made with new, so RapidBulletModule hands in the time, the player and the
    /// bullet manager.
    /// </summary>
    public class RapidBulletParameterEvent : IParameterEvent, IParametrizable
    {
        /// <summary>
        /// Size of the bullet pool; a volley that finds no free slot loses the bullets it cannot
        /// place.
        /// </summary>
        private const int m_maxBullets = 500;

        private float m_baseAngle;
        private float m_angleSpin;
        private float m_spreadAngle;
        private float m_speed;
        private float m_speedIncrease;
        private float m_bulletAcceleration;
        private float m_maxSpeed;
        private float m_spin;
        private float m_sideDisplacement;
        private float m_createInterval;
        private int m_bulletsPerShot;
        private bool m_aimAtUser;

        /// <summary>
        /// Level time in ms of the next volley; it advances by CreateInterval from the scheduled
        /// time, not from the current time, so a late frame does not shift the schedule.
        /// </summary>
        private float m_nextShotTime;
        /// <summary>
        /// Volleys fired since the stream started; SpeedIncrease is multiplied by it.
        /// </summary>
        private int m_shotCount;

        public float BaseAngle { set { m_baseAngle = value; } }
        public float AngleSpin { set { m_angleSpin = value; } }
        public float SpreadAngle { set { m_spreadAngle = value; } }
        public float Speed { set { m_speed = value; } }
        public float SpeedIncrease { set { m_speedIncrease = value; } }
        public float BulletAcceleration { set { m_bulletAcceleration = value; } }
        public float MaxSpeed { set { m_maxSpeed = value; } }
        public float Spin { set { m_spin = value; } }
        public float SideDisplacement { set { m_sideDisplacement = value; } }
        public float CreateInterval { set { m_createInterval = value; } }
        public int BulletsPerShot { set { m_bulletsPerShot = value; } }
        public bool AimAtUser { set { m_aimAtUser = value; } }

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

        /// <summary>
        /// Starts true so an event that never fired counts as done.
        /// </summary>
        private bool m_finished = true;
        public bool Finished
        {
            get { return m_finished; }
            set { m_finished = value; }
        }

        public struct RapidElement
        {
            public Vector2 position;
            public Vector2 previousPosition;
            public Vector2 direction;
            public float speed;
            public float angle;
            public float startTime;
            public bool alive;
        }

        /// <summary>
        /// Slots are reused: a slot is free whenever alive is false, and the first free one is
        /// taken.
        /// </summary>
        public RapidElement[] m_bullets = new RapidElement[m_maxBullets];

        /// <summary>
        /// Fires the volley that is due, at most one per frame. Times are level time in
        /// milliseconds; startTime is when the stream begins, and a stream from an earlier run
        /// starts over.
        /// </summary>
        public void CreateShot(float time, float startTime, Vector2 position, float rotation, PlayerWrapper player)
        {
            // The schedule starts fresh when the start time lies past the next shot, which covers
            // the first call whenever startTime is above zero, as m_nextShotTime begins at zero.
            if (m_nextShotTime < startTime)
            {
                m_nextShotTime = startTime;
                m_shotCount = 0;
            }
            if (time < m_nextShotTime)
            {
                return;
            }

            // The default direction is -Y, as in BulletClusterWave.
            Vector2 direction = -Vector2.UnitY;
            // The spin is taken at the scheduled time, not the current one: with AngleSpin 1 and a
            // volley due 200 ms after the start, 0.2 is added.
            float shotAngle = m_baseAngle + rotation + m_angleSpin * (m_nextShotTime - startTime) * 0.001f;

            // Aiming replaces the base angle and the entity rotation; the spin still turns it.
            if (m_aimAtUser)
            {
                // The direction toward the player comes from both positions at the moment of
                // firing, so each volley aims anew.
                direction = player.GetPosition() - position;
                direction.Normalize();
                shotAngle = m_angleSpin * (m_nextShotTime - startTime) * 0.001f;
            }

            // Speed 2 with SpeedIncrease 0.5 gives the third volley (count 2) a speed of 3.
            float speed = m_speed + m_speedIncrease * m_shotCount;

            for (int i = 0; i < m_bulletsPerShot; ++i)
            {
                int freeBullet = -1;
                for (int bulletIndex = 0; bulletIndex < m_maxBullets; ++bulletIndex)
                {
                    if (m_bullets[bulletIndex].alive == false)
                    {
                        freeBullet = bulletIndex;
                        break;
                    }
                }

                // When the pool is full, the rest of the volley is skipped, but the volley still
                // counts and the schedule still advances below.
                if (freeBullet == -1)
                {
                    break;
                }

                float sideDisplacement = 0.0f;
                float angle = shotAngle;
                // A single bullet flies at the shot angle with no side offset; this check also
                // keeps the divisor below at one or more.
                if (m_bulletsPerShot > 1)
                {
                    // Centres the indices, e.g. 4 bullets give -1.5, -0.5, 0.5, 1.5, and spreads the
                    // volley evenly across the spread angle.
                    sideDisplacement = (float)i - ((float)(m_bulletsPerShot - 1) / 2.0f);
                    angle = shotAngle - 0.5f * m_spreadAngle + (m_spreadAngle / (m_bulletsPerShot - 1)) * i;
                }

                // The side direction is the movement turned a quarter turn about Z, so the side
                // offset lies across the direction of flight.
                Vector2 movement = Vector2.Transform(direction, Matrix.CreateFromAxisAngle(Vector3.UnitZ, angle));
                Vector2 sideDirection = Vector2.Transform(movement, Matrix.CreateFromAxisAngle(Vector3.UnitZ, MathHelper.PiOver2));
                sideDirection.Normalize();

                if (m_aimAtUser)
                {
                    // Turns the aimed direction back into a sprite angle where the default -Y
                    // direction gives zero: for (0, -1), Atan2 gives -Pi/2, and -Pi/2 - Pi/2 + Pi
                    // is 0.
                    angle = (float)(Math.Atan2(movement.Y, movement.X) - (MathHelper.PiOver2) + MathHelper.Pi);
                }

                m_bullets[freeBullet].alive = true;
                m_bullets[freeBullet].direction = movement;
                m_bullets[freeBullet].speed = speed;
                m_bullets[freeBullet].angle = angle;
                m_bullets[freeBullet].startTime = m_nextShotTime;
                // With 4 bullets and SideDisplacement 0.01, the outer bullets start 0.015 from the
                // position on either side.
                m_bullets[freeBullet].position = position + sideDirection * sideDisplacement * m_sideDisplacement;
                // The first draw after firing therefore gets the same position as both the current
                // and the previous one.
                m_bullets[freeBullet].previousPosition = m_bullets[freeBullet].position;
            }

            m_finished = false;
            ++m_shotCount;
            m_nextShotTime += m_createInterval;
        }

        public void Update(BulletManager bulletManager, string bulletName, float time, float elapsedTime, bool rotateToDirection)
        {
            // Counts bullets that were alive when the frame began, so Finished turns true only on
            // the Update after the last bullet died.
            int numOfActiveBullets = 0;
            for (int i = 0; i < m_maxBullets; ++i)
            {
                if (!m_bullets[i].alive)
                {
                    continue;
                }

                ++numOfActiveBullets;
                // Movement is scaled per millisecond as in BulletClusterWave: speed 1 moves 0.1
                // units a second.
                m_bullets[i].position += m_bullets[i].direction * m_bullets[i].speed * elapsedTime * 0.0001f;
                // The speed changes after the move, so the new speed takes effect on the next
                // frame; Math.Min caps it from above only, and a bullet already faster than
                // MaxSpeed drops to it at once.
                if (m_bulletAcceleration != 0.0f)
                {
                    m_bullets[i].speed = Math.Min(m_maxSpeed, m_bullets[i].speed + m_bulletAcceleration * elapsedTime * 0.001f);
                }

                Vector2 bulletPosition = m_bullets[i].position;
                // The playfield is the unit square; a bullet that leaves it is freed without being
                // drawn.
                if (bulletPosition.X >= 0.0f && bulletPosition.X <= 1.0f &&
                    bulletPosition.Y >= 0.0f && bulletPosition.Y <= 1.0f)
                {
                    float angle = rotateToDirection ? m_bullets[i].angle - MathHelper.Pi : 0.0f;
                    // The spin counts from the volley's scheduled time at 0.01 per ms: Spin 1
                    // turns a bullet by 5 after 500 ms.
                    angle += m_spin * (time - m_bullets[i].startTime) * 0.01f;
                    bool killBullet = bulletManager.DrawBulletAndCheckVoltageLaserCollision(bulletName, bulletPosition, m_bullets[i].previousPosition, angle);

                    // Stored after the draw, so the next frame passes this frame's position as the
                    // previous one.
                    m_bullets[i].previousPosition = bulletPosition;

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

            if (numOfActiveBullets == 0)
            {
                m_finished = true;
            }
        }

        /// <summary>
        /// Kills every bullet of the stream.
        /// </summary>
        public void OnEnd()
        {
            // Clearing the flags is enough, since CreateShot overwrites every field of a slot it
            // takes.
            for (int i = 0; i < m_maxBullets; ++i)
            {
                m_bullets[i].alive = false;
            }

            m_finished = true;
        }

        public void AddParameter(InstanceParameter parameter)
        {
            // Names that match no case are ignored; each value must be boxed as the exact type it
            // is cast to, as unboxing a boxed double or int into float throws.
            switch (parameter.name)
            {
                case "Time":
                    m_time = (float)parameter.value;
                    break;
                case "BaseAngle":
                    m_baseAngle = (float)parameter.value;
                    break;
                case "AngleSpin":
                    m_angleSpin = (float)parameter.value;
                    break;
                case "SpreadAngle":
                    m_spreadAngle = (float)parameter.value;
                    break;
                case "Speed":
                    m_speed = (float)parameter.value;
                    break;
                case "SpeedIncrease":
                    m_speedIncrease = (float)parameter.value;
                    break;
                case "BulletAcceleration":
                    m_bulletAcceleration = (float)parameter.value;
                    break;
                case "MaxSpeed":
                    m_maxSpeed = (float)parameter.value;
                    break;
                case "Spin":
                    m_spin = (float)parameter.value;
                    break;
                case "SideDisplacement":
                    m_sideDisplacement = (float)parameter.value;
                    break;
                case "CreateInterval":
                    m_createInterval = (float)parameter.value;
                    break;
                case "BulletsPerShot":
                    m_bulletsPerShot = (int)parameter.value;
                    break;
                case "AimAtUser":
                    m_aimAtUser = (bool)parameter.value;
                    break;
            }
        }
    }
}
