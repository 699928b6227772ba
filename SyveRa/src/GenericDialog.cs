/*
 * Turns a named menu page from the layout profile into a dialog that starts inactive and reports
 * each button click to subscribers through the ButtonPressed event. The "cancel" button also
 * deactivates the dialog before the event fires.
 */
using System;
using System.Linq;

namespace SyveRa
{
    public class ButtonEventArgs : EventArgs
    {
        public string name;

        public ButtonEventArgs(string buttonName)
        {
            name = buttonName;
        }
    }

    public class GenericDialog : MenuPageState
    {
        public void Initialize(string dialogName)
        {
            LayoutProfile pageProfile = m_contentLoader.LayoutProfile;

            // First throws if no page in the profile has this name.
            Initialize(pageProfile.Pages.First(p => p.Name == dialogName), pageProfile);
            Active = false;
        }

        public override void ButtonClicked(string buttonName)
        {
            base.ButtonClicked(buttonName);
            if (buttonName == "cancel")
            {
                m_active = false;
            }
            if (ButtonPressed != null)
            {
                ButtonPressed(this, new ButtonEventArgs(buttonName));
            }
        }

        public delegate void ButtonHandler(object o, ButtonEventArgs e);

        public event ButtonHandler ButtonPressed;
    }
}
