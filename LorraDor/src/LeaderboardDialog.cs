/*
 * A leaderboard menu page with ten rows of name, rank and score text panels, plus per-row
 * send-credit buttons. Initialize maps each button whose name contains "send_credit" to a slot
 * chosen by the last character of its name. SetSendCreditButton and UpdateSendCreditButtons set
 * each slot's friend data and texture, using DataProxy to check readiness. ShowDialog marks the
 * dialog DISPLAY and active. ButtonClicked records OK or CANCEL and deactivates, or raises the
 * friends, global or send-credit events. When the page becomes inactive while still in DISPLAY,
 * UpdateDialog or OnEnd turns the result into CANCEL and raises Cancel once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using SyveRa;

namespace LorraDor
{
    public class LeaderboardDialog : MenuPageState
    {
        [Inject]
        public DataProxy m_dataProxy { protected get; set; }

        /// <summary>
        /// DISPLAY means shown but not yet answered; UpdateDialog and OnEnd treat it as pending and
        /// turn it into CANCEL.
        /// </summary>
        public enum DialogResult
        {
            OK = 0,
            CANCEL = 1,
            DISPLAY = 2,
        }

        public class SendCreditDataStruct
        {
            public TouchRectButton Button;
            public string FriendId;
            public string FriendName;
            public bool Active;
        }

        /// <summary>
        /// Indexed by the trailing digit of each send-credit button name. Slots with no matching
        /// button stay null.
        /// </summary>
        private SendCreditDataStruct[] m_sendCreditData;

        public SendCreditDataStruct[] SendCreditData
        {
            get
            {
                return m_sendCreditData;
            }

            set
            {
                m_sendCreditData = value;
            }
        }

        protected DialogResult m_dialogResult;
        protected bool m_blocking = true;
        protected string m_pressedButton;

        public delegate void ButtonHandler(object o, System.EventArgs e);
        public delegate void SendCreditHandler(int id, string friendName);

        public event ButtonHandler ButtonOKPressed;
        public event ButtonHandler ButtonFriendsPressed;
        public event ButtonHandler ButtonGlobalPressed;
        public event ButtonHandler Cancel;
        public event SendCreditHandler ButtonSendCreditPressed;

        private BelbedorTexture2D m_sendCreditDoneTexture;
        private BelbedorTexture2D m_sendCreditTexture;

        public bool Blocking
        {
            get { return m_blocking; } 
            set { m_blocking = value; } 
        }

        public override void Initialize()
        {
            base.Initialize();

            // Ten slots, one for each possible single trailing digit 0..9.
            m_sendCreditData = new SendCreditDataStruct[10];

            foreach (KeyValuePair<string, TouchRectButton> btn in m_buttons)
            {
                if (btn.Key.Contains("send_credit"))
                {
                    // A name such as "send_credit_3" fills slot 3, and a later button ending in
                    // the same digit replaces it. A last character that is not a digit makes
                    // int.Parse throw.
                    int index = int.Parse(btn.Key.Substring(btn.Key.Length - 1));    // Last letter is the id
                    m_sendCreditData[index] = new SendCreditDataStruct();
                    m_sendCreditData[index].Button = btn.Value;
                }
            }

            m_sendCreditDoneTexture = m_contentLoader.LoadBelbedorTexture2D("menu/send_credit_done", "menu");
            m_sendCreditTexture = m_contentLoader.LoadBelbedorTexture2D("menu/send_credit", "menu");
        }

        public void SetSendCreditButton(int id, string fbId, string fbName, bool active)
        {
            // Exceptions, such as an id outside 0..9 or a null slot, are swallowed. Any
            // assignments made before the failure are kept.
            try
            {
                m_sendCreditData[id].Active = active;
                m_sendCreditData[id].FriendId = fbId;
                m_sendCreditData[id].FriendName = fbName;
                // Active selects the send-credit texture and inactive the done texture; the button
                // is enabled in both cases.
                m_sendCreditData[id].Button.Texture = (active ? m_sendCreditTexture : m_sendCreditDoneTexture);
                m_sendCreditData[id].Button.Enable = true;
            }
            catch
            {
            }
        }

        public void UpdateSendCreditButtons()
        {
            foreach (SendCreditDataStruct data in m_sendCreditData)
            {
                // Only enabled buttons are refreshed, and readiness is looked up by friend name
                // rather than id.
                if (data.Button.Enable)
                {
                    bool ready = m_dataProxy.CheckSendCreditReady(data.FriendName);

                    data.Active = ready;
                    data.Button.Texture = (ready ? m_sendCreditTexture : m_sendCreditDoneTexture);
                }
            }
        }

        public override void Update()
        {
            UpdateDialog();
        }

        public void SetItem(int itemNumber, int displayIndex, string text, long score)
        {
            try
            {
                // Only rows 0..9 exist, and other row numbers return at once. A missing widget or
                // failed cast is swallowed, leaving the row's remaining fields unchanged.
                if ((itemNumber < 0) || (itemNumber > 9)) return;
                string entryItem = "item_" + itemNumber.ToString();
                ((TextPanel)m_widgets[entryItem]).Text = text;

                string entryIndex = "index_" + itemNumber.ToString();
                ((TextPanel)m_widgets[entryIndex]).Text = displayIndex.ToString();
                
                string entryScore = "score_" + itemNumber.ToString();
                ((TextPanel)m_widgets[entryScore]).Text = ((int)score).ToScore();
            }
            catch
            {
            }
        } 
        
        public void ClearWidgets()
        {
            foreach (SendCreditDataStruct data in m_sendCreditData)
            {
                data.Button.Enable = false;
            }

            foreach (IWidget wd in m_widgets.Values)
            {
                if (wd is TextPanel)
                {
                    // Text panels named "label" keep their text; every other text panel is
                    // blanked.
                    if (wd.Name == "label")
                        continue;
                    (wd as TextPanel).Text = "";
                }
            }
        }

        /// <summary>
        /// Update calls this each frame. While active it runs the page's normal update; otherwise
        /// it only resolves a pending DISPLAY.
        /// </summary>
        public DialogResult UpdateDialog()
        {
            if (m_active)
            {
                base.Update();
            }
            else
            {
                if (m_dialogResult == DialogResult.DISPLAY)
                {
                    // Setting CANCEL before raising the event stops later frames and OnEnd from
                    // raising Cancel again.
                    m_dialogResult = DialogResult.CANCEL;
                    if (Cancel != null)
                        Cancel(this, null);
                }
            }
            return m_dialogResult;
        }

        public override void OnEnd()
        {
            if (m_dialogResult == DialogResult.DISPLAY)
            {
                m_dialogResult = DialogResult.CANCEL;
                if (Cancel != null)
                    Cancel(this, null);
            }
        }

        public override void ButtonClicked(string buttonName)
        {
            base.ButtonClicked(buttonName);

            if (buttonName == "button_ok")
            {
                m_pressedButton = buttonName;
                m_dialogResult = DialogResult.OK;
                if (ButtonOKPressed != null)
                    ButtonOKPressed(this, null);
                // After OK, the next UpdateDialog sees result OK rather than DISPLAY, so no Cancel
                // follows.
                m_active = false;
            }
            else if (buttonName == "button_cancel")
            {
                m_pressedButton = buttonName;
                m_dialogResult = DialogResult.CANCEL;
                if (Cancel != null)
                    Cancel(this, null);
                m_active = false;
            }
            else if (buttonName == "button_friends")
            {
                // The friends and global buttons raise their events but leave the dialog active
                // and its result unchanged.
                m_pressedButton = buttonName;
                if (ButtonFriendsPressed != null)
                    ButtonFriendsPressed(this, null);
            }
            else if (buttonName == "button_global")
            {
                m_pressedButton = buttonName;
                if (ButtonGlobalPressed != null)
                    ButtonGlobalPressed(this, null);
            }
            else if (buttonName.Contains("send_credit"))
            {
                int index = int.Parse(buttonName.Substring(buttonName.Length - 1));

                // Presses on an inactive slot raise no event.
                if (m_sendCreditData[index].Active)
                {
                    if (ButtonSendCreditPressed != null)
                        ButtonSendCreditPressed(index, m_sendCreditData[index].FriendName);
                }
            }
        }

        public void ShowDialog()
        {
            // Setting DISPLAY here is what lets a close without OK or Cancel report CANCEL later.
            m_dialogResult = DialogResult.DISPLAY;
            m_active = true;
        }
    }
}
