/*
 * Turns touch, mouse and keyboard state into three one-shot signals: a secondary action, an upward
 * flick and a double tap. GetSecondaryAction and GetDoubleTap compare against state kept from
 * their previous call, and GetWipeUpGesture empties the gesture queue on every call.
 */
using System;
using SyveRa;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace LorraDor
{
    public class ControlInput
    {
        /// <summary>
        /// Contacts seen by the previous GetSecondaryAction call, plus one each for right mouse and
        /// space.
        /// </summary>
        private int m_previousTouchCount = 0;
        private float m_doubleTabInterval = 300;
        private float m_lastTouch;

        [Inject()]
        public ITouchInput m_touchInput { private get; set; }

        [Inject()]
        public ISystemInfo m_systemInfo { protected get; set; }

        [Inject()]
        public IGameTime m_gameTime { protected get; set; }

        public void StartGestures()
        {
        }

        public void EndGestures()
        {
        }

        public bool GetSecondaryAction()
        {
            bool result = false;
            if (m_touchInput.TouchCount == 2 || m_touchInput.IsMouseRightDown || m_touchInput.IsSpaceDown)
            {
                // Fires only on the step up from exactly one contact: one finger held, then a
                // second finger, gives true once, while two fingers held across both calls leave
                // the stored count at 2 and give false.
                if (m_previousTouchCount == 1)
                {
                    result = true;
                }
            }

            m_previousTouchCount = m_touchInput.TouchCount;

            if (m_touchInput.IsMouseRightDown)
            {
                m_previousTouchCount++;
            }

            if (m_touchInput.IsSpaceDown)
            {
                m_previousTouchCount++;
            }

            return result;
        }


        public bool GetWipeUpGesture()
        {
            bool result = false;
            // Reads every queued gesture, so non-flick gestures are consumed and dropped here.
            while (TouchPanel.IsGestureAvailable)
            {
                GestureSample gesture = TouchPanel.ReadGesture();

                switch (gesture.GestureType)
                {
                    case GestureType.Flick:

                        // Upward flick: vertical movement outweighs horizontal and Y is negative,
                        // so Delta (40,-300) counts and (-300,-40) does not.
                        if (Math.Abs(gesture.Delta.Y) > Math.Abs(gesture.Delta.X) && (gesture.Delta.Y < 0))
                            result = true;
                        break;
                }
            }

            return result;
        }



        public bool GetDoubleTap()
        {
            bool result = false;
            
            if(m_touchInput.TouchEvent)
            {
                float time = m_gameTime.GetTotalGameTime() - m_lastTouch;
                // The lower bound of 30 rejects near-simultaneous events; last touch at 1000 and
                // now 1200 gives 200 and true, while 1400 gives 400 and false.
                if(time <= m_doubleTabInterval && time > 30)
                {
                    result = true;
                }

                // Updated on every touch event, so taps at 0, 200 and 400 report two double taps.
                m_lastTouch = m_gameTime.GetTotalGameTime();
            }

            return result;
        }

    }
}
