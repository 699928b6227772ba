/*
 * Shows pending Facebook app requests in a one-button dialog and clears them all when its button
 * is pressed. On entry, up to seven rows are filled with sender names from the manager's request
 * list, and any unused rows are disabled. The dialog is then shown and set as the parent state's
 * message dialog. The button handler deletes each request by id through the manager, passes the
 * deleted batch back to it, and empties the list.
 */
using System.Collections.Generic;
using System.Linq;

namespace SyveRa
{
    public enum FBConnectionState
    {
        NOT_CONNECTED,
        WAIT_TOKEN,
        WAIT_FB_USER_INFO,
        WAIT_FB_FRIENDS_INFO,
        WAIT_FB_SCORES,

        WAIT_DB_USER_INFO,
        WAIT_DB_FRIENDS_INFO,
        CONNECTED

    };

    public enum FacebookPublishPermit
    {
        NOT_REQUESTED,
        GRANTED,
        NOT_GRANTED
    };
    public class ApprequestDialog : GameSubState
    {
        [Inject]
        public ISysIndependent m_sysIndependent { protected get; set; }
        [Inject]
        public OneButtonDialog m_dialog { protected get; set; }
        [Inject]
        public FacebookManager m_facebookManager { protected get; set; }

        public override void Initialize(IGameState parent)
        {
            base.Initialize(parent);

            m_name = "Apprequest";

            m_parentState = parent;

            LayoutProfile profile = m_contentLoader.LayoutProfile;

            m_dialog.Initialize(profile.Pages.First(p => p.Name == "dialog_apprequest"), profile);

            // Each request is deleted and copied into delList inside the loop. The manager's list
            // is cleared only after the loop ends and after OnReceivedApprequests has received the
            // copies.
            m_dialog.Button1Pressed += (o, e) =>
            {
                List<ApprequestStruct> delList = new List<ApprequestStruct>();

                // clear requests
                foreach (ApprequestStruct s in m_facebookManager.Apprequests)
                {
                    m_facebookManager.DeleteApprequest(s.Id);
                    delList.Add(s);
                   
                }

                m_facebookManager.OnReceivedApprequests(delList);

                m_facebookManager.Apprequests.Clear();

            };
        }

        /// <summary>
        /// Row widgets use a 1-based suffix, so index 1 toggles panel_1, name_1 and credit_1
        /// together.
        /// </summary>
        void SetEntrieEnable(int index, bool enable)
        {
            m_dialog.Widgets["panel_" + index].Enable = enable;
            m_dialog.Widgets["name_" + index].Enable = enable;
            m_dialog.Widgets["credit_" + index].Enable = enable;
        }

        void ReadApprequests()
        {
            int size = m_facebookManager.Apprequests.Count;

            // The row count is fixed at seven. For example, with three requests rows 1–3 show
            // sender names and rows 4–7 are disabled. Requests after the seventh are not
            // displayed.
            for (int i = 0; i < 7; ++i)
            {
                if (i < size)
                {
                    int index = i+1;

                    SetEntrieEnable(index, true);

                    ApprequestStruct appRequest = m_facebookManager.Apprequests[i];

                    TextPanel nameField = (TextPanel)m_dialog.Widgets["name_" + index];
                    nameField.Text = appRequest.FromName;
                }
                else
                {
                    SetEntrieEnable(i + 1, false);
                }
            }
        }

        public override void Update()
        {
            base.Update();
        }

        public override void OnEnter()
        {
            FBConnectionState fbConnectionState = m_facebookManager.FBConnectionState;

            ReadApprequests();

            m_dialog.ShowDialog();

            m_parentState.MessageDialogState = m_dialog;

            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
        }
    }
}
