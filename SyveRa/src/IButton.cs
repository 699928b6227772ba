/*
 * Internal contract for an on-screen button tested against an array of touch positions and a count
 * of valid entries.
 */
using Microsoft.Xna.Framework;

namespace SyveRa
{
    interface IButton
    {
        bool IsPressed(Vector2[] touchPositions, int numOfTouchPoints);
    }
}
