/*
 * Gives the player's current and previous positions and collision radius.
 */
using Microsoft.Xna.Framework;

namespace LorraDor
{
	public interface IPlayer
	{
		Vector2 GetPreviousPosition();
		Vector2 GetPosition();
		float CollisionRadius { get; }
	}
}
