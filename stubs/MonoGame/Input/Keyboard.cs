// Stand-in for MonoGame's Microsoft.Xna.Framework.Input.Keyboard: the keys the host says are down
// (an Android device here has none).
using System;

namespace Microsoft.Xna.Framework.Input
{
    public static class Keyboard
    {
        private static KeyboardState s_state;

        public static KeyboardState GetState()
        {
            return s_state;
        }

        /// <summary>
        /// For the host: the keys held down from now on.
        /// </summary>
        public static void SetState(KeyboardState state)
        {
            s_state = state;
        }
    }

    public struct KeyboardState
    {
        private Keys[] m_pressedKeys;

        public KeyboardState(params Keys[] keys)
        {
            m_pressedKeys = keys;
        }

        public bool IsKeyDown(Keys key)
        {
            return m_pressedKeys != null && Array.IndexOf(m_pressedKeys, key) >= 0;
        }
    }

    public enum Keys
    {
        Space = 32,
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40,
        LeftShift = 160,
    }
}
