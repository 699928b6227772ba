/*
 * Holds the state of one voltage item: its name, start and current position, start time, sideways
 * drift and two status flags.
 */
using System;
using Microsoft.Xna.Framework;


namespace LorraDor
{
    public class VoltageItem
    {
        public String Name;
        public Vector2 StartPosition;
        public Vector2 Position;
        public Single StartTime;
        public Single SideDrift;
        public Boolean Sucked;
        public Boolean ThrowUp;

        public VoltageItem(String name, Vector2 position, Single time)
        {
            Name = name;
            StartPosition = position;
            Position = position;
            StartTime = time;
            SideDrift = 0.0f;
            Sucked = false;
            ThrowUp = false;
        }

        /// <summary>
        /// Resets an existing instance to the state the constructor produces, with drift at zero
        /// and both flags cleared.
        /// </summary>
        public void Set(String name, Vector2 position, Single time)
        {
            Name = name;
            StartPosition = position;
            Position = position;
            StartTime = time;
            SideDrift = 0.0f;
            Sucked = false;
            ThrowUp = false;
        }

        /// <summary>
        /// The same reset with a given side drift. Here time is the last argument, after drift.
        /// </summary>
        public void Set(String name, Vector2 position, Single sideDrift, Single time)
        {
            Name = name;
            StartPosition = position;
            Position = position;
            StartTime = time;
            SideDrift = sideDrift;
            Sucked = false;
            ThrowUp = false;
        }
    }
}
