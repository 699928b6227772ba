/*
 * Forwards named events to the analytics proxy on the game's activity object.
 */
using Microsoft.Xna.Framework;

namespace LorraDor
{
	public class StatisticsTracker
	{
		static public void LogEvent(string eventName)
		{
			((Activity1)Game.Activity).FlurryProxy.LogEvent(eventName);
		}

	}
}
