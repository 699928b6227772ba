/*
 * Fires bullets of a configured name from its entity at regular intervals through the
 * BulletManager. Initialize looks up the position, shootInterval and bulletSpeed properties, and
 * OnStart schedules the first shot at the current level time. Each Update fires a bullet along (0,
 * 1) from the position plus the Offset parameter once level time passes the scheduled time, then
 * schedules the next shot.
 */
using Microsoft.Xna.Framework;
using SyveRa;

namespace LorraDor
{
public class VoltageShootModule : Module
{
    #region variables
    protected Vector2Property m_positionProp;
    protected FloatProperty m_shootIntervalProp;
    protected FloatProperty m_bulletSpeedProp;

    Vector2 m_offset;
    double m_timeToNextShot;
    string m_bulletName;

    SyveRa.Random m_rand = new SyveRa.Random();

    [Inject]
    public IGameTime m_gameTime { protected get; set; }

    [Inject]
    public BulletManager m_bulletManager { protected get; set; }
    #endregion

    #region methods
    public VoltageShootModule()
    {
        m_Name = "shootModule";
        m_offset = Vector2.Zero;
    }

    public float GetBulletSpeed()
    {
        // Returns 0 when the entity has no bulletSpeed float property.
        if (m_bulletSpeedProp != null)
        {
            return m_bulletSpeedProp.Value;
        }
        return 0.0f;
    }

    public Vector2 GetPosition()
    {
        return m_positionProp.Value;
    }

    public override IModule Clone()
    {
        throw new System.NotSupportedException();
    }

    public override void Initialize()
    {
        base.Initialize();
        m_positionProp = (m_entity as Entity).GetPropertyByName("position") as Vector2Property;
        m_shootIntervalProp = (m_entity as Entity).GetPropertyByName("shootInterval") as FloatProperty;
        m_bulletSpeedProp = (m_entity as Entity).GetPropertyByName("bulletSpeed") as FloatProperty;
        m_timeToNextShot = 0;
    }

    public override void OnStart()
    {
        base.OnStart();
        // The first shot comes on the first Update at which level time has moved past this moment.
        m_timeToNextShot = m_gameTime.GetLevelTime();
    }

    public override void Update()
    {
        // The next shot is timed from now, so a late Update delays later shots instead of catching
        // up; for example, an interval of 500 and a shot at 1020 schedule the next one after 1520.
        if (m_gameTime.GetLevelTime() > m_timeToNextShot)
        {
            m_bulletManager.CreateBullet(m_bulletName, m_positionProp.Value + m_offset, new Vector2(0, 1), m_bulletSpeedProp.Value);
            m_timeToNextShot = m_gameTime.GetLevelTime() + m_shootIntervalProp.Value;
        }
    }
    #endregion

    #region ownParameters
    public override void AddParameter(InstanceParameter parameter)
    {
        // Names other than these three are ignored here and are not passed to the base class.
        switch (parameter.name)
        {
            case "Active":
                Active = (bool)parameter.value;
                AddInitialParameter(parameter);
                break;
            case "Offset":
                m_offset = (Vector2)parameter.value;
                break;
            case "BulletName":
                m_bulletName = (string)parameter.value;
                break;
            default:
                break;
        }
    }
    #endregion
}
}
