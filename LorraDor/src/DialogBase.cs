/*
 * A menu page that reports a button click only after a short delay. A cancel click raises Cancel
 * and deactivates the page at once; any other click marks the button selected and starts a
 * stopwatch, and once more than 250 ms have passed UpdateDialog clears the highlight and raises
 * ButtonPressed. While the stopwatch runs, the base page update is skipped. Initialize creates the
 * stopwatch, so it must run before the other members that use it.
 */
using System.Linq;
using SyveRa;
using Microsoft.Xna.Framework;
using System.Diagnostics;

namespace LorraDor
{
    public class DialogBase : MenuPageState
    {
        public delegate void ButtonHandler(string buttonName);

        protected string m_clickSound;
        protected string m_pressedButton;

        private Stopwatch m_stopwatch;
        /// <summary>
        /// Delay in milliseconds between a click and the ButtonPressed notification.
        /// </summary>
        private float m_crossCheckTime = 250.0f;

        public string ClickSound
        {
            get { return m_clickSound; }
            set { m_clickSound = value; }
        }

        public bool Blocking
        {
            get { return m_blocking; }
            set { m_blocking = value; }
        }

        public string PressedButton
        {
            get { return m_pressedButton; }
            set { m_pressedButton = value; }
        }

        [Inject()]
        public ISoundManager m_soundManager { private get; set; }

        [Inject()]
        public DataProxy m_dataProxy { private get; set; }

        public event ButtonHandler ButtonPressed;
        public event ButtonHandler Cancel;

        protected bool m_blocking = true;

        public override void Initialize()
        {
            base.Initialize();
            m_stopwatch = new Stopwatch();
        }

        public override void Update()
        {
            UpdateDialog();
        }

        public void UpdateDialog()
        {
            // An inactive page neither updates nor completes a pending click.
            if (m_active)
            {
                if (m_stopwatch.IsRunning)
                {
                    if (m_stopwatch.ElapsedMilliseconds > m_crossCheckTime)
                    {
                        m_stopwatch.Stop();
                        // m_pressedButton was stored by ButtonClicked and must still be a key of
                        // m_buttons.
                        m_buttons[m_pressedButton].Selected = false;
                        ButtonClickedAction();
                    }
                }
                else
                {
                    // The base update runs only when no click is pending, so the page stays still
                    // during the delay.
                    base.Update();
                }
            }
        }

        public override void OnEnd()
        {
            // Stopping here means a click still pending when the page ends never raises
            // ButtonPressed.
            m_stopwatch.Stop();
        }

        public override void ButtonClicked(string buttonName)
        {
            base.ButtonClicked(buttonName);

            if (m_clickSound != null)
            {
                m_soundManager.PlayEffect(m_clickSound);
            }

            if (buttonName == "button_cancel")
            {
                if (Cancel != null)
                {
                    Cancel("button_cancel");
                }

                m_active = false;
            }
            else
            {
                // Reset before Start makes a new click restart the delay from zero.
                m_pressedButton = buttonName;

                // effect
                m_stopwatch.Reset();
                m_stopwatch.Start();

                m_buttons[buttonName].Selected = true;
            }
        }

        protected virtual void ButtonClickedAction()
        {
            if (ButtonPressed != null)
            {
                ButtonPressed(m_pressedButton);
            }
        }

        /// <summary>
        /// Reactivates the page and drops any pending click, so an earlier click cannot fire after
        /// reopening.
        /// </summary>
        public void ShowDialog()
        {
            // make active but reset inner states

            m_active = true;
            m_stopwatch.Stop();

            var buttons = m_buttons.Keys.ToList();
            foreach (var button in buttons)
            {
                m_buttons[button].Selected = false;
            }
        }
    }
}
