using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace SyveRa
{
	/// <summary>
	/// TouchXMovement in both axes: the base moves X by the drag of the touch it took, the
	/// control-stick property or the gamepad; this moves Y by the same drag and the gamepad, then
	/// clamps Y to the global playfield bounds.
	/// </summary>
	public class TouchXYMovement : TouchXMovement
	{
		float m_lastY;

		public override void Update()
		{
			// Read before the base starts a drag: like X, Y moves only from a drag's second frame on.
			bool wasDragging = m_isDragging;

			base.Update();

			Vector2 pos = m_position.Value;

			if (m_isDragging)
			{
				BelbedorTouchLocation touchLocation = m_touchInput.TouchList.First((touch) => touch.Id == m_previousTouchId);

				if (wasDragging)
				{
					pos.Y += touchLocation.GamePositionCanvas.Y - m_lastY;
				}

				m_lastY = touchLocation.GamePositionCanvas.Y;
			}

			float speed = m_speed;
			if (m_belbedorPad.State.Buttons.A == ButtonState.Pressed)
				speed = m_slowSpeed;

			pos.Y += PadMovement().Y * speed;

			pos.Y = MathHelper.Clamp(pos.Y, m_playFieldMin.Y, m_playFieldMax.Y);
			m_position.Value = pos;
		}

		public override IModifier Clone()
		{
			var clone = m_kernelWrapper.GetKernel().GetNamed<IModifier>("TouchXYMovement");

			return clone;
		}
	}
}
