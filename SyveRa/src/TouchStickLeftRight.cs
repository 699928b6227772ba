/*
 * Turns horizontal touch positions into a left-right stick value between -1 and 1, using the first
 * touch whose X lies within Radius of the stick's X.
 */
using System;
using Microsoft.Xna.Framework;

namespace SyveRa
{
	public class TouchStickLeftRight
	{
		protected Vector2 m_position;
		protected float m_radius;

		public Vector2 Position
		{
			set { m_position = value; }
			get { return m_position; }
		}
		public float Radius
		{
			set { m_radius = value; }
			get { return m_radius; }
		}

		public float GetValue(Vector2[] touchPositions, int numOfTouchPoints)
		{
			for (int i = 0; i < numOfTouchPoints; i++)
			{
				Vector2 touchPoint = touchPositions[i];
				float dist = (touchPoint.X - m_position.X);
				if (Math.Abs(dist) <= m_radius)
				{
					// Full deflection is reached at a third of the radius, and a square root then
					// boosts small offsets. Example: radius 90 and a touch 15 to the right give
					// 15/30 = 0.5, and the square root turns that into about 0.71.
					float tmpVal = dist / (m_radius / 3);
					tmpVal = MathHelper.Clamp(tmpVal, -1, 1);
					
					int sign = tmpVal < 0 ? -1 : 1;
					tmpVal = sign * (float) Math.Sqrt(Math.Abs(tmpVal));

					return tmpVal;
				}
			}
			return 0.0f;
		}
	}
}
