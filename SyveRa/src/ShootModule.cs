/*
 * Raises a shoot flag at jittered intervals, reading the interval, bullet speed and position from
 * the entity's properties. Initialize and OnStart zero the timer. Update adds each frame's elapsed
 * time and sets the flag once the threshold is passed; within this class, only OnStart clears the
 * flag.
 */
using System;
using Microsoft.Xna.Framework;

namespace SyveRa
{
	public class ShootModule : Module
	{
		private Random m_rand = new Random();

		public ShootModule()
		{
			m_Name = "shootModule";
		}

		public override IModule Clone()
		{
			// Only the active flag is copied to the new instance.
			ShootModule clone = (ShootModule)m_kernelWrapper.GetKernel().GetNamed<IModule>("ShootModule");
			clone.m_active = this.m_active;

			return clone;
		}

		[Inject]
		public IGameTime m_gameTime { protected get; set; }

		[Inject]
		public NinjectKernelWrapper m_kernelWrapper { protected get; set; }

		public override void Initialize()
		{
			base.Initialize();

			m_positionProp = (Vector2Property)m_entity.GetPropertyByName("position");
			m_shootIntervalProp = (FloatProperty)m_entity.GetPropertyByName("shootInterval");
			m_bulletSpeedProp = (FloatProperty)m_entity.GetPropertyByName("bulletSpeed");

			m_timeToNextShot = 0;
		}

		public float GetBulletSpeed()
		{
			if (m_bulletSpeedProp != null)
			{
				return m_bulletSpeedProp.Value;
			}

			// Returns 0 when the entity has no bulletSpeed property.
			return 0.0f;
		}

		public Vector2 GetPosition()
		{
			return m_positionProp.Value;
		}

		public bool Shoot
		{
			get { return m_shoot; }
			set { m_shoot = value; }
		}

		public override void OnStart()
		{
			base.OnStart();

			m_timeToNextShot = 0;
			m_shoot = false;
		}

		public override void Update()
		{
			base.Update();

			float timeElapedMs = m_gameTime.GetFrameElapsedTime();

			m_timeToNextShot += timeElapedMs;

			// The random offset from Between(-500, 500) is drawn anew every frame. So with
			// shootInterval 2000, the flag rises once the accumulated time passes a threshold of
			// roughly 1500 to 2500, and the timer restarts from zero.
			if (m_timeToNextShot > (m_shootIntervalProp.Value + m_rand.Between(-500f, 500f)))
			{
				m_timeToNextShot = 0;
				m_shoot = true;
			}
		}

		public override void AddParameter(InstanceParameter parameter)
		{
			switch (parameter.name)
			{
				case "Active":
					this.Active = (bool) parameter.value;
					AddInitialParameter(parameter);
					break;
			}
		}

		protected Vector2Property m_positionProp;
		protected FloatProperty m_shootIntervalProp;
		protected FloatProperty m_bulletSpeedProp;
		private double m_timeToNextShot;
		private bool m_shoot;
	}
}
