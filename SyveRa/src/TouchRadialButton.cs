/*
 * Circular touch button that reports a press when any of the first numOfTouchPoints positions lies
 * within Radius of Position, boundary included. Later array entries are ignored.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace SyveRa
{
	public class TouchRadialButton : IButton
	{
		protected Vector2 m_position;
		protected float m_radius;

		public Vector2 Position
		{
			get { return m_position; }
			set { m_position = value; }
		}

		public float Radius
		{
			get { return m_radius; }
			set { m_radius = value; }
		}


		public bool IsPressed(Vector2[] touchPositions, int numOfTouchPoints)
		{
            for (int i = 0; i < numOfTouchPoints; ++i)
                if (Vector2.Distance(touchPositions[i], m_position) <= m_radius)
                    return true;

			return false;
		}
	}
}
