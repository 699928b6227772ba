using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace SyveRa
{
	/// <summary>
	/// TouchXMovement in both axes: moves the parent by the drag of the touch it took, by the
	/// control-stick property (X) or by the gamepad, then clamps the position to the global
	/// playfield bounds.
	/// </summary>
	public class TouchXYMovement : Modifier
	{
		private float m_speed = 2.4f;
		private float m_slowSpeed = 0.8f;

		public override void Update()
		{
			Vector2 pos = m_position.Value;

			Vector2 shift = Vector2.Zero;

			if (m_classicControlsProp != null && m_classicControlsProp.Value)
			{
				// The control-stick property holds X only, as in TouchXMovement.
				float coef = m_gameTime.GetFrameElapsedSystemTime() / 15.0f;
				shift = m_controlStrickProp.Value * new Vector2(0.010f, 0) * coef;
			}
			else
			{
				bool dragging = false;

				//check if the touch we started with still exists
				bool exists = m_touchInput.TouchList.Exists((touch) => touch.Id == m_previousTouchId);

				if (exists)
				{
					BelbedorTouchLocation touchLocation = m_touchInput.TouchList.FirstOrDefault((touch) => touch.Id == m_previousTouchId);

					dragging = true;

					// The first frame of a drag only records the point, so the ship moves by the
					// finger's motion and never jumps to it.
					if (!m_isDragging)
					{
						m_isDragging = true;
					}
					else
					{
						shift = touchLocation.GamePositionCanvas - m_last;
					}

					m_last = touchLocation.GamePositionCanvas;
				}
				else if (m_touchInput.TouchCount == 1)
				{
					//new touch, assign this touch as our own
					m_previousTouchId = m_touchInput.TouchList[0].Id;
				}

				if (!dragging)
					m_isDragging = false;
			}

			float speed = m_speed;
			if (m_belbedorPad.State.Buttons.A == ButtonState.Pressed)
				speed = m_slowSpeed;

			pos += PadMovement() * speed;

			pos += shift;

			pos.X = MathHelper.Clamp(pos.X, m_playFieldMin.X, m_playFieldMax.X);
			pos.Y = MathHelper.Clamp(pos.Y, m_playFieldMin.Y, m_playFieldMax.Y);
			m_position.Value = pos;
		}

		/// <summary>
		/// D-pad or left stick, scaled by frame time against a 25 ms reference frame.
		/// </summary>
		public Vector2 PadMovement()
		{
			float factorX = 0.01f;

			float factorY = factorX * m_systemInfo.GameScreenRatio();

			Vector2 padShift = Vector2.Zero;
			float coef = m_gameTime.GetFrameElapsedSystemTime();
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

			base.AddParameter(parameter);
		}

		public override IModifier Clone()
		{
			var clone = m_kernelWrapper.GetKernel().GetNamed<IModifier>("TouchXYMovement");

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

		Vector2Property m_position;

		Vector2 m_playFieldMin;
		Vector2 m_playFieldMax;
		BoolProperty m_classicControlsProp;
		FloatProperty m_controlStrickProp;

		bool m_isDragging;
		Vector2 m_last;
		int m_previousTouchId;
	}
}
