/*
 * Plain value type holding a 2D position, scale and rotation.
 */
using Microsoft.Xna.Framework;

namespace SyveRa
{
	public struct Transform2DStruct
	{
		public Vector2 Position;
		public Vector2 Scale;
		public float Rotation;
	}
}
