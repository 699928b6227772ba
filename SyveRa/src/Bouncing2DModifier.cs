/*
 * Moves an entity's position property in a straight line across a rectangular play field and
 * reflects it off the edges. Initialize reads the entity's position and speed properties and the
 * global play field bounds. OnStart turns the entity's angle into a unit direction. Each Update
 * advances the position by frame time and speed, flips the direction component of any edge that
 * was reached, and then clamps the position back inside the bounds.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Ninject;

namespace SyveRa
{
	public class Bouncing2DModifier : Modifier
	{
		private Vector2Property m_position;
		private Vector2 m_playFieldMin;
		private Vector2 m_playFieldMax;
		private Vector2 m_direction = new Vector2(1, 1);
		private float m_radius;
		private FloatProperty m_speed;
		/// <summary>
		/// Subtracted from the play field's upper Y bound in Initialize, so it only takes effect if
		/// it is set before Initialize runs.
		/// </summary>
		protected float m_lowerMargin;

		#region DI
		[Inject]
		public IGlobalProperties m_globalProperties { protected get; set; }

		[Inject]
		public IGameTime m_gameTime { protected get; set; }

		[Inject]
		public NinjectKernelWrapper m_kernelWrapper { protected get; set; }
		#endregion

		public float LowerMargin
		{
			get { return m_lowerMargin; }
			set { m_lowerMargin = value; }
		}

		public Bouncing2DModifier()
		{
			m_Name = "bouncing2DModifier";
		}

		public Bouncing2DModifier(Bouncing2DModifier original) : base(original)
		{
			m_Name = "bouncing2DModifier";
		}

		public override void Initialize()
		{
			base.Initialize();

			m_position = (Vector2Property)m_parent.GetPropertyByName("position");
			m_playFieldMin = ((Vector2Property)m_globalProperties.GetPropertyByName("playfieldMin")).Value;
			m_playFieldMax = ((Vector2Property)m_globalProperties.GetPropertyByName("playfieldMax")).Value;

			m_playFieldMax.Y -= m_lowerMargin;

			// After the margin is applied, both Y bounds are widened by 0.02, so the entity can
			// travel slightly past the nominal top and bottom edges.
			m_playFieldMax.Y += 0.02f;
			m_playFieldMin.Y -= 0.02f;

			m_speed = (FloatProperty)m_parent.GetPropertyByName("speed");
		}

		public override IModifier Clone()
		{
			// Resolves a fresh instance by name from the Ninject kernel instead of copying this
			// modifier's fields.
			return m_kernelWrapper.GetKernel().GetNamed<IModifier>("Bouncing2DModifier");
		}

		public override void OnStart()
		{
			base.OnStart();
			float angle = ((FloatProperty)m_parent.GetPropertyByName("angle")).Value;

			// Rotating the unit X vector by the angle (in radians, as CreateRotationZ expects)
			// gives a unit direction: an angle of 0 moves right, and pi/2 gives (0, 1).
			m_direction = new Vector2(1.0f,0.0f);
			Matrix rotateMatrix = Matrix.CreateRotationZ(angle);
			m_direction = Vector2.Transform(m_direction, rotateMatrix);
		}

		public override void Update()
		{
			const double baseSpeed = 0.0003f;
			float timeElapsed = m_gameTime.GetFrameElapsedTime();

			// The clamp is written back to the shared speed property, so other readers of that
			// property also see at most 5.5.
			m_speed.Value = System.Math.Min(m_speed.Value, 5.5f);

			// Speed scales with height: at Y 0 the factor is 1.25 times speed, and at Y 1 it is 5
			// times speed. For example, Y 0.5 and speed 2 give 3.125 * 2 = 6.25, and with 16
			// elapsed the step is 16 * 6.25 * 0.0003 = 0.03 along the direction.
			float effectiveSpeed = (0.25f + (m_position.Value.Y) * 0.75f) * 5.0f * m_speed.Value;

			Vector2 position = m_position.Value;
			position += m_direction * (float)(timeElapsed * effectiveSpeed * baseSpeed);
			m_position.Value = position;

			if (m_position.Value.X + m_radius >= m_playFieldMax.X ||
				m_position.Value.X - m_radius <= m_playFieldMin.X ||
				m_position.Value.Y + m_radius >= m_playFieldMax.Y ||
				m_position.Value.Y - m_radius <= m_playFieldMin.Y)
			{
				// Each axis is flipped on its own, so reaching a corner reverses both components
				// and reaching one side reverses only that one.
				if (m_position.Value.X + m_radius >= m_playFieldMax.X ||
				m_position.Value.X - m_radius <= m_playFieldMin.X)
				{
					m_direction.X = m_direction.X * (-1);
				}

				if (m_position.Value.Y + m_radius >= m_playFieldMax.Y ||
				m_position.Value.Y - m_radius <= m_playFieldMin.Y)
				{
					m_direction.Y = m_direction.Y * (-1);
				}
			}

			// Clamping after the flip means the next step starts inside the bounds and heads away
			// from the edge it reached.
			m_position.Value = new Vector2(System.Math.Min(m_playFieldMax.X - m_radius, m_position.Value.X),
			                               System.Math.Min(m_playFieldMax.Y - m_radius, m_position.Value.Y));
			m_position.Value = new Vector2(System.Math.Max(m_playFieldMin.X + m_radius, m_position.Value.X),
			                               System.Math.Max(m_playFieldMin.Y + m_radius, m_position.Value.Y));
		}

		public override void Reset()
		{
			base.Reset();
		}

		public override void AddParameter(InstanceParameter parameter)
		{
			// Only the "Active" parameter is handled; any other name is ignored.
			switch (parameter.name)
			{
				case "Active":
					Active = (bool)parameter.value;
					AddInitialParameter(parameter);
					break;
			}
			
		}
	}
}
