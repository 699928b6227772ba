// Stand-in for MonoGame's Microsoft.Xna.Framework.Input.GamePad and its state types. On Android
// the only pad is the device's back key, reported as Back on player one; the host sets it.
using System;

namespace Microsoft.Xna.Framework.Input
{
    public static class GamePad
    {
        /// <summary>
        /// Set by the host while Android's back key is down.
        /// </summary>
        public static ButtonState BackButton { get; set; }

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            GamePadState state = new GamePadState();
            if (playerIndex == PlayerIndex.One && BackButton == ButtonState.Pressed)
            {
                state.Buttons = new GamePadButtons(Buttons.Back);
            }
            return state;
        }
    }

    public struct GamePadState
    {
        public GamePadButtons Buttons { get; set; }
        public GamePadDPad DPad { get; set; }
        public GamePadThumbSticks ThumbSticks { get; set; }
    }

    public struct GamePadButtons
    {
        private Buttons m_buttons;

        public GamePadButtons(Buttons buttons)
        {
            m_buttons = buttons;
        }

        public ButtonState A { get { return Get(Buttons.A); } }
        public ButtonState B { get { return Get(Buttons.B); } }
        public ButtonState X { get { return Get(Buttons.X); } }
        public ButtonState Y { get { return Get(Buttons.Y); } }
        public ButtonState Back { get { return Get(Buttons.Back); } }

        private ButtonState Get(Buttons button)
        {
            return (m_buttons & button) == button ? ButtonState.Pressed : ButtonState.Released;
        }
    }

    public struct GamePadDPad
    {
        private ButtonState m_up;
        private ButtonState m_down;
        private ButtonState m_left;
        private ButtonState m_right;

        public GamePadDPad(ButtonState upValue, ButtonState downValue, ButtonState leftValue, ButtonState rightValue)
        {
            m_up = upValue;
            m_down = downValue;
            m_left = leftValue;
            m_right = rightValue;
        }

        public ButtonState Up { get { return m_up; } }
        public ButtonState Down { get { return m_down; } }
        public ButtonState Left { get { return m_left; } }
        public ButtonState Right { get { return m_right; } }
    }

    public struct GamePadThumbSticks
    {
        private Vector2 m_left;

        public GamePadThumbSticks(Vector2 leftPosition, Vector2 rightPosition)
        {
            // The right stick position is dropped and there is no Right property, unlike MonoGame,
            // where GamePadThumbSticks keeps and reports both sticks.
            m_left = leftPosition;
        }

        public Vector2 Left { get { return m_left; } }
    }

    [Flags]
    public enum Buttons
    {
        DPadUp = 0x1,
        DPadDown = 0x2,
        DPadLeft = 0x4,
        DPadRight = 0x8,
        Back = 0x20,
        A = 0x1000,
        B = 0x2000,
        X = 0x4000,
        Y = 0x8000,
    }

    public enum ButtonState
    {
        Released,
        Pressed,
    }
}
