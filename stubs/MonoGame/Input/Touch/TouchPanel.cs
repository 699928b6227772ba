// Stand-in for MonoGame's Microsoft.Xna.Framework.Input.Touch: the touches the host hands in.
// Each touch reads Pressed on the first GetState after it goes down, Moved while it stays down,
// and Released once after it goes up. Each press gets a new touch id; the host's finger number
// only says which held finger a later move or up means.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input.Touch
{
    public static class TouchPanel
    {
        private class Finger
        {
            public int Id;
            public int Number;
            public Vector2 Position;
            public bool Reported;
            public bool Up;
        }

        private static readonly List<Finger> s_fingers = new List<Finger>();
        private static readonly object s_lock = new object();
        private static int s_lastId;

        /// <summary>
        /// For the host: finger number goes down at position (screen pixels).
        /// </summary>
        public static void Press(int number, Vector2 position)
        {
            lock (s_lock)
            {
                Finger finger = new Finger();
                finger.Id = ++s_lastId;
                finger.Number = number;
                finger.Position = position;
                s_fingers.Add(finger);
            }
        }

        /// <summary>
        /// For the host: the latest press of finger number moves to position.
        /// </summary>
        public static void Move(int number, Vector2 position)
        {
            lock (s_lock)
            {
                Finger finger = s_fingers.FindLast(f => f.Number == number && !f.Up);
                if (finger != null)
                {
                    finger.Position = position;
                }
            }
        }

        /// <summary>
        /// For the host: the latest press of finger number goes up at position.
        /// </summary>
        public static void Release(int number, Vector2 position)
        {
            lock (s_lock)
            {
                Finger finger = s_fingers.FindLast(f => f.Number == number && !f.Up);
                if (finger != null)
                {
                    finger.Position = position;
                    finger.Up = true;
                }
            }
        }

        public static TouchCollection GetState()
        {
            lock (s_lock)
            {
                List<TouchLocation> locations = new List<TouchLocation>();
                foreach (Finger finger in s_fingers.ToArray())
                {
                    TouchLocationState state;
                    if (!finger.Reported)
                    {
                        state = TouchLocationState.Pressed;
                        finger.Reported = true;
                    }
                    else if (finger.Up)
                    {
                        state = TouchLocationState.Released;
                        s_fingers.Remove(finger);
                    }
                    else
                    {
                        state = TouchLocationState.Moved;
                    }
                    locations.Add(new TouchLocation(finger.Id, state, finger.Position));
                }
                return new TouchCollection(locations.ToArray());
            }
        }

        /// <summary>
        /// No gestures are enabled, so none is ever available.
        /// </summary>
        public static bool IsGestureAvailable { get { return false; } }

        public static GestureSample ReadGesture()
        {
            return new GestureSample();
        }
    }

    public class TouchCollection : IEnumerable<TouchLocation>
    {
        private TouchLocation[] m_locations;

        public TouchCollection(TouchLocation[] touches)
        {
            m_locations = touches;
        }

        public IEnumerator<TouchLocation> GetEnumerator()
        {
            return ((IEnumerable<TouchLocation>)m_locations).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_locations.GetEnumerator();
        }
    }

    public struct TouchLocation
    {
        private int m_id;
        private TouchLocationState m_state;
        private Vector2 m_position;

        public TouchLocation(int id, TouchLocationState state, Vector2 position)
        {
            m_id = id;
            m_state = state;
            m_position = position;
        }

        public int Id { get { return m_id; } }
        public TouchLocationState State { get { return m_state; } }
        public Vector2 Position { get { return m_position; } }
    }

    public enum TouchLocationState
    {
        Invalid,
        Moved,
        Pressed,
        Released,
    }

    public struct GestureSample
    {
        public GestureType GestureType { get; private set; }
        public Vector2 Delta { get; private set; }
    }

    public enum GestureType
    {
        None,
        Flick,
    }
}
