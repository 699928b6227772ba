/*
 * Holds one wave of bullets as a fixed-size array of position and alive structs, with the time and
 * canvas position the wave starts from and a finished flag. The constructor sizes the array once.
 * OnStart then records the start position and revives every bullet, so a wave can be started
 * again.
 */
using Microsoft.Xna.Framework;
using System.Xml.Serialization;
using SyveRa;

namespace LorraDor
{
public class BulletWave
{
    #region bullet
    public struct Bullet
    {
        public Vector2 Position;
        public bool Dead;

        public Bullet(Vector2 position, bool dead)
        {
            this.Position = position;
            this.Dead = dead;
        }
    }
    #endregion

    #region variables
    protected Bullet[] m_bullets;
    /// <summary>
    /// Returns the array itself, so callers can change bullets in place through it.
    /// </summary>
    public Bullet[] Bullets
    {
        get { return m_bullets; }
    }

    protected int m_numOfBullets;

    protected float m_startTime;
    public float StartTime
    {
        get { return m_startTime; }
        set { m_startTime = value; }
    }

    protected Vector2 m_startPosition;
    public Vector2 StartPosition
    {
        get { return m_startPosition; }
        set { m_startPosition = value; }
    }

    protected bool m_finished;
    public bool Finished
    {
        get { return m_finished; }
        set { m_finished = value; }
    }
    #endregion

    #region methods
    public BulletWave(float startTime, int count)
    {
        m_finished = false;
        m_numOfBullets = count;
        m_bullets = new Bullet[count];
        this.m_startTime = startTime;
    }

    public void OnStart(BulletManager bulletManager, Vector2 startPosition)
    {
        m_startPosition = startPosition;
        for (int i = 0; i < m_numOfBullets; i++)
        {
            // Writes through the array index because Bullet is a struct; a foreach copy would
            // leave the array unchanged.
            m_bullets[i].Dead = false;
        }
    }
    #endregion

}
}
