/*
 * Exposes the player position held by level data.
 */
using Microsoft.Xna.Framework;

namespace LorraDor
{
	public interface ILevelData
	{
		Vector2 GetPlayerPosition();
	}
}
