/*
 * Merges a Dravora console controller, the XNA gamepad and the keyboard into one GamePadState per
 * frame, then turns it into edge-triggered events. Update must run once per frame. It moves the
 * current state into the previous one, reads the XNA gamepad for the selected player, then
 * replaces thumbsticks, buttons and DPad with values from the Dravora controller and the mapped
 * keys. If no controller exists for that player, Update returns early and the raw XNA state stays.
 * The event properties compare current and previous states, and SetPlayerIdOfAButton chooses the
 * player index both sources are read from.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Dravora.Console.Api;
using Buttons = Microsoft.Xna.Framework.Input.Buttons;

namespace SyveRa
{
    public class BelbedorPad : IBelbedorPad
    {
        public GamePadState State { get { return m_currentState; } }

        /// <summary>
        /// Player index used by Update for both GamePad.GetState, cast to PlayerIndex, and the
        /// Dravora controller lookup. SetPlayerIdOfAButton also writes it.
        /// </summary>
        public int PlayerOneId
        {
            get
            {
                return m_playerOneId;
            }
            set
            {
                m_playerOneId = value;
            }
        }
        /// <summary>
        /// True only on the frame DPad Up goes from Released to Pressed, or the left stick Y rises
        /// above 0.3 from at or below it. Example: Y of 0.2 then 0.5 gives true, while 0.5 then 0.6
        /// gives false, so holding the stick fires once. Update negates the Dravora Y axis before
        /// storing it, so positive Y here is the negated raw value.
        /// </summary>
        public bool UpEvent
        {
            get
            {
                if (m_currentState.DPad.Up == ButtonState.Pressed)
                {
                    if (m_prevState.DPad.Up == ButtonState.Released)
                        return true;
                }
                if (m_currentState.ThumbSticks.Left.Y > 0.3f)
                {
                    if (m_prevState.ThumbSticks.Left.Y <= 0.3f)
                        return true;
                }
                return false;
            }
        }
        
        /// <summary>
        /// Mirror of UpEvent. It fires when DPad Down is newly pressed, or when left stick Y drops
        /// below -0.3 from -0.3 or above.
        /// </summary>
        public bool DownEvent
        {
            get
            {
                if (m_currentState.DPad.Down == ButtonState.Pressed)
                {
                    if (m_prevState.DPad.Down == ButtonState.Released)
                        return true;
                }
                if (m_currentState.ThumbSticks.Left.Y < -0.3f)
                {
                    if (m_prevState.ThumbSticks.Left.Y >= -0.3f)
                        return true;
                }
                return false;
            }
        }
        
        /// <summary>
        /// Fires when DPad Left is newly pressed, or when left stick X drops below -0.3 from -0.3
        /// or above.
        /// </summary>
        public bool LeftEvent
        {
            get
            {
                if (m_currentState.DPad.Left == ButtonState.Pressed)
                {
                    if (m_prevState.DPad.Left == ButtonState.Released)
                        return true;
                }
                if (m_currentState.ThumbSticks.Left.X < -0.3f)
                {
                    if (m_prevState.ThumbSticks.Left.X >= -0.3f)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Fires when DPad Right is newly pressed, or when left stick X rises above 0.3 from 0.3 or
        /// below.
        /// </summary>
        public bool RightEvent
        {
            get
            {
                if (m_currentState.DPad.Right == ButtonState.Pressed)
                {
                    if (m_prevState.DPad.Right == ButtonState.Released)
                        return true;
                }
                if (m_currentState.ThumbSticks.Left.X > 0.3f)
                {
                    if (m_prevState.ThumbSticks.Left.X <= 0.3f)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Each face-button event is a rising edge: Pressed now and Released in the previous
        /// Update. A button held over many frames reports true once.
        /// </summary>
        public bool AEvent { get { if (m_currentState.Buttons.A == ButtonState.Pressed) { if (m_prevState.Buttons.A == ButtonState.Released) return true; } return false;   } }
        public bool BEvent { get { if (m_currentState.Buttons.B == ButtonState.Pressed) { if (m_prevState.Buttons.B == ButtonState.Released) return true; } return false; } }
        public bool XEvent { get { if (m_currentState.Buttons.X == ButtonState.Pressed) { if (m_prevState.Buttons.X == ButtonState.Released) return true; } return false; } }
        public bool YEvent { get { if (m_currentState.Buttons.Y == ButtonState.Pressed) { if (m_prevState.Buttons.Y == ButtonState.Released) return true; } return false; } }

        /// <summary>
        /// Level check rather than edge check. It stays true for every frame any DPad direction is
        /// held.
        /// </summary>
        public bool PressedAnyDPad()
        {
            return m_currentState.DPad.Left == ButtonState.Pressed ||
                   m_currentState.DPad.Right == ButtonState.Pressed ||
                   m_currentState.DPad.Up == ButtonState.Pressed ||
                   m_currentState.DPad.Down == ButtonState.Pressed;

        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each keyboard key can map to only one pad
        /// value.
        /// </summary>
        public BelbedorPad()
        {
            // Keyboard mapping
            m_keyMapping.Add(Microsoft.Xna.Framework.Input.Keys.Space, Buttons.A);
            m_keyMapping.Add(Microsoft.Xna.Framework.Input.Keys.LeftShift, Buttons.B);
            // Arrow keys map to DPad values, which Update routes into the DPad booleans instead of
            // the button mask.
            m_keyMapping.Add(Microsoft.Xna.Framework.Input.Keys.Left, Buttons.DPadLeft);
            m_keyMapping.Add(Microsoft.Xna.Framework.Input.Keys.Right, Buttons.DPadRight);
            m_keyMapping.Add(Microsoft.Xna.Framework.Input.Keys.Up, Buttons.DPadUp);
            m_keyMapping.Add(Microsoft.Xna.Framework.Input.Keys.Down, Buttons.DPadDown);
        }

        /// <summary>
        /// Scans players 0 to 3 and stores each one whose BUTTON_O is down. Because the loop does
        /// not stop early, the highest matching index wins. Example: if players 1 and 3 both hold
        /// it, the id becomes 3. If nobody holds it, the id is unchanged.
        /// </summary>
        public void SetPlayerIdOfAButton()
        {
            for (int playerId = 0; playerId < 4; playerId++)
            {
                if (DravoraController.GetControllerByPlayer(playerId) != null && DravoraController.GetControllerByPlayer(playerId).GetButton(DravoraController.BUTTON_O))
                {
                    m_playerOneId = playerId;
                }
            }
        }

        public void Update()
        {
            // The previous state is saved before reading, so the event properties compare
            // consecutive Update calls. Calling Update twice in one frame would hide edges.
            m_prevState = m_currentState;
            m_currentState = GamePad.GetState((PlayerIndex)m_playerOneId);

            var dpadLeft = false;
            var dpadRight = false;
            var dpadUp = false;
            var dpadDown = false;

            // The mask starts empty, so buttons from the XNA gamepad are replaced rather than
            // combined.
            Buttons buttons = 0;

            var controller = DravoraController.GetControllerByPlayer(m_playerOneId);

            // Without a controller, the keyboard is not read either, and m_currentState keeps
            // whatever GamePad.GetState returned.
            if (controller == null)
                return;

            // Dravora buttons are mapped to XNA buttons as O to A, U to X, Y to Y and A to B.
            buttons |= (controller.GetButton(DravoraController.BUTTON_O) ? Buttons.A : 0);
            buttons |= (controller.GetButton(DravoraController.BUTTON_U) ? Buttons.X : 0);
            buttons |= (controller.GetButton(DravoraController.BUTTON_Y) ? Buttons.Y : 0);
            buttons |= (controller.GetButton(DravoraController.BUTTON_A) ? Buttons.B : 0);

            GamePadThumbSticks thumbSticks;

            // If any axis read throws, the empty catch keeps the thumbsticks from GamePad.GetState
            // for this frame. Both Y axes are negated when stored.
            try
            {
                thumbSticks = new GamePadThumbSticks(new Microsoft.Xna.Framework.Vector2(controller.GetAxisValue(DravoraController.AXIS_LS_X),
                                                                                         -controller.GetAxisValue(DravoraController.AXIS_LS_Y)),
                                                     new Microsoft.Xna.Framework.Vector2(controller.GetAxisValue(DravoraController.AXIS_RS_X),
                                                                                        -controller.GetAxisValue(DravoraController.AXIS_RS_Y)));
                m_currentState.ThumbSticks = thumbSticks;
            }
            catch { }

            // The controller sets the DPad booleans first. The keyboard loop below can only turn
            // them on, never off, so the two sources are OR-ed.
            dpadLeft = controller.GetButton(DravoraController.BUTTON_DPAD_LEFT);
            dpadRight = controller.GetButton(DravoraController.BUTTON_DPAD_RIGHT);
            dpadUp = controller.GetButton(DravoraController.BUTTON_DPAD_UP);
            dpadDown = controller.GetButton(DravoraController.BUTTON_DPAD_DOWN);

            // Keyboard
            Microsoft.Xna.Framework.Input.KeyboardState keyState = Microsoft.Xna.Framework.Input.Keyboard.GetState();

            // DPad keys set the matching boolean, and any other mapped key is OR-ed into the
            // button mask. Example: Space held with controller O up still yields A pressed.
            foreach (var k in m_keyMapping)
            {
                if (keyState.IsKeyDown(k.Key))
                {
                    if (k.Value == Buttons.DPadUp)
                    {
                        dpadUp = true;
                    }
                    else if (k.Value == Buttons.DPadDown)
                    {
                        dpadDown = true;
                    }
                    else if (k.Value == Buttons.DPadLeft)
                    {
                        dpadLeft = true;
                    }
                    else if (k.Value == Buttons.DPadRight)
                    {
                        dpadRight = true;
                    }
                    else
                    {
                        buttons |= k.Value; 
                    }
                }
            }

            // Set buttons
            m_currentState.Buttons = new GamePadButtons(buttons);

            // Set dpad
            GamePadDPad dpad = new GamePadDPad((dpadUp ? ButtonState.Pressed : ButtonState.Released),
                                               (dpadDown ? ButtonState.Pressed : ButtonState.Released),
                                               (dpadLeft ? ButtonState.Pressed : ButtonState.Released),
                                               (dpadRight ? ButtonState.Pressed : ButtonState.Released));
            // The built DPad and button mask replace the values from GamePad.GetState, so once a
            // controller exists an XNA pad's own buttons and DPad no longer reach the events.
            m_currentState.DPad = dpad;
        }

        /// <summary>
        /// State from the previous Update, compared against m_currentState by every edge-triggered
        /// property.
        /// </summary>
        GamePadState m_prevState;
        GamePadState m_currentState;

        int m_playerOneId;

        /// <summary>
        /// Keyboard-to-pad table filled by the constructor and read by Update each frame.
        /// </summary>
        Dictionary<Microsoft.Xna.Framework.Input.Keys, Buttons> m_keyMapping = new Dictionary<Microsoft.Xna.Framework.Input.Keys, Buttons>();

    }
}
