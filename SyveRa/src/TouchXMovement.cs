/*
 * Moves the parent's position horizontally each frame, then clamps X to the playfield. The input
 * is a touch drag, a control-stick property, or the gamepad. Initialize reads the position and
 * stick properties from the parent, and the playfield bounds and classicControls flag from global
 * properties. Update combines a drag or stick shift with a pad step, scaled by a speed chosen from
 * the A button, the D-pad or the analog speed zones.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace SyveRa
{
	public class TouchXMovement : Modifier
	{
		protected float m_speed = 2.4f;
		protected float m_slowSpeed = 0.8f;

		public TouchXMovement()
		{
			m_xStep = 0.011f;
		}

		public override void Update()
		{
			Vector2 pos = m_position.Value;

	
			Vector2 shift = Vector2.Zero;

			if (m_classicControlsProp != null && m_classicControlsProp.Value)
			{
				//gamepad sticks as controls
				m_yStep = m_xStep * m_systemInfo.GuiScreenRatio();

				float coef = m_gameTime.GetFrameElapsedSystemTime();
				coef /= 15.0f;

				// The stick value scales a fixed 0.010 step by elapsed system time over 15, so 30
				// ms of elapsed time doubles the step.
				shift = m_controlStrickProp.Value * new Vector2(0.010f, 0) * coef;
			}
			else
			{
				bool dragging = false;

				//check if the touch we started with still exists
				bool exists = m_touchInput.TouchList.Exists((touch) => touch.Id == m_previousTouchId);

				// Only the touch that was adopted while alone is followed. Its first frame only
				// records X, and later frames shift by the change in X, so a new drag causes no
				// jump.
				if (exists)
				{
					BelbedorTouchLocation touchLocation = m_touchInput.TouchList.FirstOrDefault((touch) => touch.Id == m_previousTouchId);

					dragging = true;

					if (!m_isDragging)
					{
						m_isDragging = true;
					}
					else
					{
						shift.X = (touchLocation.GamePositionCanvas.X - m_lastX);
					}

					m_lastX = touchLocation.GamePositionCanvas.X;
				}
				else if (m_touchInput.TouchCount == 1)
				{
					//new touch, assign this touch as our own
					m_previousTouchId = m_touchInput.TouchList[0].Id;
				}

				// Losing the tracked touch ends the drag, so the next adopted touch starts without
				// a delta.
				if (!dragging)
					m_isDragging = false;
			}

			float speed = 1.0f;
			var padState = m_belbedorPad.State;

			// A held gives the slow speed. Otherwise the full speed is used when no zones are set
			// or any D-pad button is pressed. Otherwise the zone matching the left stick's X
			// magnitude decides.
			if (padState.Buttons.A == ButtonState.Pressed)
				speed = m_slowSpeed;
			else if (m_speedZones == null || m_belbedorPad.PressedAnyDPad())
				speed = m_speed;
			else
			{
				float analog = Math.Abs(m_belbedorPad.State.ThumbSticks.Left.X);
				speed = GetZoneSpeed(analog);
			}


			pos.X += PadMovement().X * speed;

			// The touch or stick shift is added after speed scaling, so speed affects only pad
			// movement; only X is clamped.
			pos += shift;

			pos.X = MathHelper.Clamp(pos.X, m_playFieldMin.X, m_playFieldMax.X);
			m_position.Value = pos;
		}

		public Vector2 PadMovement()
		{
			float factorX = 0.01f;

			float factorY = factorX * m_systemInfo.GameScreenRatio();

			Vector2 padShift = Vector2.Zero;
			float coef = m_gameTime.GetFrameElapsedSystemTime();
			// Stick values beyond ±0.2 count as pressed. At 16.7 ms, holding left gives about
			// -0.01 × 0.67 ≈ -0.0067.
			coef /= 25.0f;

			if (m_belbedorPad.State.DPad.Left == ButtonState.Pressed ||
				m_belbedorPad.State.ThumbSticks.Left.X < -0.2f)
			{
				padShift.X -= factorX;
			}
			if (m_belbedorPad.State.DPad.Right == ButtonState.Pressed ||
				m_belbedorPad.State.ThumbSticks.Left.X > 0.2f)
			{
				padShift.X += factorX;
			}
			if (m_belbedorPad.State.DPad.Up == ButtonState.Pressed ||
				m_belbedorPad.State.ThumbSticks.Left.Y > 0.2f)
			{
				padShift.Y -= factorY;
			}
			if (m_belbedorPad.State.DPad.Down == ButtonState.Pressed ||
				m_belbedorPad.State.ThumbSticks.Left.Y < -0.2f)
			{
				padShift.Y += factorY;
			}

			return padShift * coef;
		}

		private struct SpeedZone
		{
			public float IntervalStart;
			public float Speed;
		}


		private TouchXMovement.SpeedZone[] m_speedZones;

		public override void Initialize()
		{
			base.Initialize();

			m_position = (Vector2Property)m_parent.GetPropertyByName("position");

			Vector2Property minProp = (Vector2Property)m_globalProperties.GetPropertyByName("playfieldMin");
			m_playFieldMin = minProp.Value;

			Vector2Property maxProp = (Vector2Property)m_globalProperties.GetPropertyByName("playfieldMax");
			m_playFieldMax = maxProp.Value;

			m_classicControlsProp = (BoolProperty)m_globalProperties.GetPropertyByName("classicControls");
			m_controlStrickProp = (FloatProperty)m_parent.GetPropertyByName("controlStrick");

		}

		private float GetZoneSpeed(float zone)
		{
			float result;

			// Zones must be in ascending order of IntervalStart. Input below the first start gives
			// speed 0, and otherwise the last zone whose start is not above the input wins.
			if (zone < m_speedZones[0].IntervalStart)
			{
				result = 0;
			}
			else
			{
				var i = 0;

				// The loop stops at the first start that is above the input, then steps back
				// one. With the example zones, an input of 0.4 gives 0.5 and 0.9 gives 1.0.
				for (;
					i < m_speedZones.Count() && zone >= m_speedZones[i].IntervalStart;
					i++)
				{ }

				i--;

				result = m_speedZones[i].Speed;
			}

			return result;
		}

		public override void AddParameter(InstanceParameter parameter)
		{
			if (parameter.name == "Speed")
			{
				m_speed = (float) parameter.value;
			}
			else if (parameter.name == "SlowSpeed")
			{
				m_slowSpeed = (float)parameter.value;
			}
			else if (parameter.name == "AnalogSpeedZones")
			{
				// Expects "start:speed" pairs separated by semicolons. For example,
				// "0.2:0.5;0.8:1.0" gives two zones, and a pair without a colon makes elements[1]
				// throw.
				var zonesStr = (string)parameter.value;
				var zones = zonesStr.Split(';');
				var number = zones.Count();

				m_speedZones = new SpeedZone[number];

				var j = 0;

				foreach (var zone in zones)
				{
					var elements = zone.Split(':');
					m_speedZones[j].IntervalStart = elements[0].ParseFloat();
					m_speedZones[j].Speed = elements[1].ParseFloat();
					j++;
				}
			}

			base.AddParameter(parameter);
		}

		public override IModifier Clone()
		{
			// Returns a fresh instance with no speeds, zones or drag state copied.
			var clone = m_kernelWrapper.GetKernel().GetNamed<IModifier>("TouchXMovement");

			return clone;
		}

		[Inject]
		public IGlobalProperties m_globalProperties { protected get; set; }

		[Inject]
		public ISystemInfo m_systemInfo { protected get; set; }

		[Inject]
		public ITouchInput m_touchInput { protected get; set; }

		[Inject]
		public IGameTime m_gameTime { protected get; set; }

		[Inject]
		public NinjectKernelWrapper m_kernelWrapper { protected get; set; }

		[Inject]
		public IBelbedorPad m_belbedorPad { protected get; set; }

		protected Vector2Property m_position;
		float m_xStep;
		float m_yStep;

		protected Vector2 m_playFieldMin;
		protected Vector2 m_playFieldMax;
		BoolProperty m_classicControlsProp;
		FloatProperty m_controlStrickProp;

		protected bool m_isDragging;
		float m_lastX;
		protected int m_previousTouchId;
	}
}
