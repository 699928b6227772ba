/*
 * Polls the touch panel on each UpdateTouch call, rebuilding a list of at most ten touches with
 * screen, GUI-canvas and game-canvas positions. Each poll also clears the navigate and space
 * flags. It raises TouchEvent when the touch count goes from zero to nonzero, and reading
 * TouchEvent clears it.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace SyveRa
{
    public class TouchInput : ITouchInput 
    {
        [Inject]
        public ISystemInfo m_systemInfo { private get; set; }

        private List<BelbedorTouchLocation> m_touchList = new List<BelbedorTouchLocation>(10); 

        protected Vector2 m_mouseOffset;
        private bool m_lockMouse;
        private bool m_touchEvent;
        private int m_numOfTouch = 0;
        private bool m_prevButtonUp;
        private bool m_prevButtonDown;

        public Vector2 MouseOffset
        {
            get { return m_mouseOffset; }
            set { m_mouseOffset = value; }
        }

        public bool LockMouse
        {
            get { return m_lockMouse; }
            set { m_lockMouse = value; }
        }

        public Vector2 MousePosition { get; set; }
        public bool IsMouseLeftDown { get; set; }
        public bool IsMouseRightDown { get; set; }
        public bool IsSpaceDown { get; set; }
        public bool IsBackKey { get; set; }
        public bool IsNavigateDown { get; set; }
        public bool IsNavigateUp { get; set; }

        public bool TouchEvent
        {
            get
            {
                // Reading clears the flag, so only the first reader after a new touch sees true.
                bool readTouchEvent = m_touchEvent;
                m_touchEvent = false;
                return readTouchEvent;
            }
        }

        public int TouchCount
        {
            get { return m_numOfTouch; }
        }

        public List<BelbedorTouchLocation> TouchList
        {
            get { return m_touchList; }
            set { m_touchList = value; }
        }

        public void CreateWindowTouchList()
        {
        }

        public void UpdateTouch()
        {
            // These flags are cleared at the start of each poll; only the public setters set them.
            IsNavigateDown = false;
            IsNavigateUp = false;
            IsSpaceDown = false;

            int prevNumOfTouch = m_numOfTouch;

            m_numOfTouch = 0;
            // The same list object is cleared and refilled, so references obtained from TouchList
            // see the new contents.
            m_touchList.Clear();

            TouchCollection touchCollection = TouchPanel.GetState();

            foreach (var location in touchCollection)
            {
                BelbedorTouchLocation touchLocation = new BelbedorTouchLocation();
                touchLocation.Id = location.Id;
                touchLocation.State = location.State;
                touchLocation.PositionScreen = location.Position;
                touchLocation.GuiPositionCanvas = m_systemInfo.ScreenToGuiCanvas(location.Position);
                touchLocation.GamePositionCanvas = m_systemInfo.ScreenToGameCanvas(location.Position);
                m_touchList.Add(touchLocation);
                m_numOfTouch++;
                // The loop stops once ten touches have been collected.
                if (m_numOfTouch > 9)
                {
                    break;
                }
            }

            // The event is true only on the first poll with touches, and the next poll overwrites
            // it even if it was never read.
            if (prevNumOfTouch == 0 && m_numOfTouch > 0)
            {
                m_touchEvent = true;
            }
            else
            {
                m_touchEvent = false;
            }
        }
    }
}
