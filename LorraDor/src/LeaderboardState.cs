/*
 * Runs the leaderboard dialog, switching between a friends list and a global list of high scores
 * for the current game mode. OnEnter reads the game mode, subscribes the two fill methods to the
 * highscore manager's reply events and sends a request, and OnLeave removes those subscriptions.
 * Each reply rebuilds the shared name-to-score table and clears m_scoresDisplayed, and Update then
 * calls DisplayLeaderboard, which draws one page of ten rows and sets the flag once drawn. Friends
 * mode depends on the Facebook connection state: RequestFriendScores shows a status message
 * instead of requesting when not connected, and Update resends the request once the state reaches
 * CONNECTED.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyveRa;
using Microsoft.Xna.Framework;

namespace LorraDor
{
    /// <summary>
    /// Initialize must run before OnEnter, because OnEnter registers the dialog on m_parentState,
    /// which is set only in Initialize.
    /// </summary>
    public class LeaderboardState : GameSubState
    {
        /// <summary>
        /// While false, Update calls DisplayLeaderboard every frame; the fill methods reset it
        /// after rebuilding the table, and DisplayLeaderboard sets it only after a full page is
        /// drawn.
        /// </summary>
        private bool m_scoresDisplayed;
        /// <summary>
        /// Despite its name it is also set by the global fill; while false in Friends mode, Update
        /// resends the friends request once the connection is CONNECTED.
        /// </summary>
        private bool m_friendScoresRead;

        [Inject]
        public ISysIndependent m_sysIndependent { protected get; set; }
        [Inject]
        public LeaderboardDialog m_dialog { protected get; set; }
        [Inject]
        public FacebookManager m_facebookManager { protected get; set; }
        /// <summary>
        /// Zero-based page of ten rows; DisplayLeaderboard steps it back when it points past the
        /// end of the table.
        /// </summary>
        private int m_page;
        /// <summary>
        /// Shared by the fill methods and DisplayLeaderboard; rows are read by position, so
        /// insertion order is the display order and rank.
        /// </summary>
        private Dictionary<string, long> m_scoreTable;        
        [Inject]
        public HighscoreManager m_highscoreManager { protected get; set; }

        /// <summary>
        /// Set to Global in Initialize and changed only by the tab buttons, so the tab last chosen
        /// is kept for the next OnEnter.
        /// </summary>
        private LeaderboardMode m_leaderboardMode;
        /// <summary>
        /// Chooses both the request sent and which score column, casual or arcade, fills the table.
        /// </summary>
        private GameMode m_gameMode;

        [Inject]
        public IContentLoader m_contenLoader { private get; set; }
        private BelbedorTexture2D m_friendsTexture;
        private BelbedorTexture2D m_globalTexture;

        [Inject]
        public DataProxy m_dataProxy { protected get; set; }

        [Inject]
        public ApprequestManager m_apprequestManager { private get; set; }

        private enum LeaderboardMode
        {
            Friends = 0,
            Global = 1
        }

        public override void Initialize(IGameState parent)
        {
            base.Initialize(parent);

            m_scoreTable = new Dictionary<string, long>();

            m_name = "Leaderboards";
            this.m_parentState = parent;
            LayoutProfile profile = m_contentLoader.LayoutProfile;
            m_dialog.Initialize(profile.GetPage("dialog_leaderboard"), profile);
            m_dialog.ButtonOKPressed += new LeaderboardDialog.ButtonHandler(delegate(object o, EventArgs e)
            {
            });
            m_dialog.Cancel += new LeaderboardDialog.ButtonHandler(delegate(object o, EventArgs e)
            {
            });

            // Switching tabs changes mode first so the request and background both use the new
            // mode.
            m_dialog.ButtonFriendsPressed += new LeaderboardDialog.ButtonHandler(delegate(object o, EventArgs e)
                                                                                          {
                                                                                              m_leaderboardMode = LeaderboardMode.Friends;
                                                                                              // When not yet connected this only shows a status
                                                                                              // message; Update sends the real request later.
                                                                                              RequestFriendScores();

                                                                                              SetBackground();
                                                                                          });
            m_dialog.ButtonGlobalPressed += new LeaderboardDialog.ButtonHandler(delegate(object o, EventArgs e)
                                                                                          {
                                                                                              m_leaderboardMode = LeaderboardMode.Global;
                                                                                              RequestGlobalScores();

                                                                                              SetBackground();
                                                                                          });
            // The dialog reports a row id and a friend name for the pressed send-credit button.
            m_dialog.ButtonSendCreditPressed += new LeaderboardDialog.SendCreditHandler(ButtonSendCredit);

            // Placeholder shown until the first scores arrive.
            m_dialog.SetItem(0, 0, "Wait for connection", 0);

            m_leaderboardMode = LeaderboardMode.Global;
            m_gameMode = GameMode.Casual;
            // The dialog's layout background is the friends texture; the global one is loaded
            // separately.
            m_friendsTexture = m_dialog.BackgroundTexture;
            // Both textures are kept so SetBackground can swap them on each tab change without
            // reloading.
            m_globalTexture = m_contenLoader.LoadBelbedorTexture2D("menu/leaderboard_global", "gui");

            // Subscribed once here, unlike the highscore events, which are added and removed on
            // each entry and exit.
            m_apprequestManager.CreditsSent += delegate()
            {
                m_dialog.UpdateSendCreditButtons();
            };
        }

        /// <summary>
        /// Only the friend name is passed on; the row id is not used.
        /// </summary>
        private void ButtonSendCredit(int id, string friendName)
        {
            m_apprequestManager.SendUserRequestItem(friendName, "credit_send_request");
        }

        /// <summary>
        /// Builds the table from the local user plus joined friends, sorted highest first, only
        /// when the connection is fully initialized.
        /// </summary>
        public void GetFacebookScores()
        {
            if (m_facebookManager.FBConnectionState == FBConnectionState.CONNECTED)
            {
                var friendsScoresList = new List<KeyValuePair<string, long>>();

                // The local user's own score is added alongside friends, and only friends marked
                // Joined are included.
                friendsScoresList.Add(new KeyValuePair<String, long>(m_facebookManager.UserName, m_facebookManager.HighScore));
                foreach (var friend in m_facebookManager.Friends)
                {
                    if (friend.Value.Joined)
                    {
                        friendsScoresList.Add(new KeyValuePair<String, long>(friend.Value.Name, friend.Value.HighScore));
                    }
                }

                // LINQ orderby is a stable sort, so equal scores keep insertion order and the
                // local user, added first, ranks above a friend with the same score.
                friendsScoresList = (from friend in friendsScoresList
                                     orderby friend.Value descending
                                     select friend).ToList();

                m_scoreTable.Clear();

                // Dictionary enumeration order is relied on to keep the sorted order for
                // ElementAt; a repeated name keeps only its first, highest score.
                foreach (var friendsScore in friendsScoresList)
                {
                    if (!m_scoreTable.ContainsKey(friendsScore.Key))
                    {
                        m_scoreTable.Add(friendsScore.Key, friendsScore.Value);
                    }
                }

                m_friendScoresRead = true;
                m_scoresDisplayed = false;
            }
        }

        /// <summary>
        /// Skips the local user's own row, so no send-credit button is set up for sending credit to
        /// oneself.
        /// </summary>
        private void SetupSendCreditButton(int index, string fbName)
        {
            if (fbName != m_facebookManager.UserName)
            {
                string fbId = m_facebookManager.GetFriendIdByName(fbName);
                bool ready = m_dataProxy.CheckSendCreditReady(fbName);
                m_dialog.SetSendCreditButton(index, fbId, fbName, ready);
            }
        }

        private void GetFriendsScoresFromDB()
        {
            // Handles both friends reply events, arcade and casual, so it reads the list for the
            // current m_gameMode whichever event fired.
            var scoreLists = m_highscoreManager.GetFriendsHighscore(m_gameMode);
            // Locks the manager's list, which may be filled by another thread while the reply is
            // read.
            lock (scoreLists)
            {
                // An empty reply leaves the previous table and "receiving" text in place.
                if (scoreLists.Count > 0)
                {
                    m_scoreTable.Clear();

                    m_friendScoresRead = true;
                    m_scoresDisplayed = false;

                    foreach (var entry in scoreLists)
                    {
                        // A repeated name keeps only its first entry in the list's order.
                        if (!m_scoreTable.ContainsKey(entry.fbName))
                        {
                            if (m_gameMode == GameMode.Casual)
                            {
                                m_scoreTable.Add(entry.fbName, entry.ScoreCasual);
                            }
                            else
                            {
                                m_scoreTable.Add(entry.fbName, entry.ScoreArcade);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as GetFriendsScoresFromDB on the global list; it also sets
        /// m_friendScoresRead, which stops Update's friends retry until a connecting state clears
        /// it again.
        /// </summary>
        private void GetGlobalScores()
        {
            var scoreLists = m_highscoreManager.GetGlobalHighscore(m_gameMode);
            lock (scoreLists)
            {
                if (scoreLists.Count > 0)
                {
                    m_scoreTable.Clear();

                    m_friendScoresRead = true;
                    m_scoresDisplayed = false;

                    foreach (var entry in scoreLists)
                    {
                        if (!m_scoreTable.ContainsKey(entry.fbName))
                        {
                            if (m_gameMode == GameMode.Casual)
                            {
                                m_scoreTable.Add(entry.fbName, entry.ScoreCasual);
                            }
                            else
                            {
                                m_scoreTable.Add(entry.fbName, entry.ScoreArcade);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows page m_page, ten rows per page: page 2 covers entries 20 to 29, shown as ranks 21
        /// to 30.
        /// </summary>
        public void DisplayLeaderboard()
        {
            bool ready = true;

            if (m_leaderboardMode == LeaderboardMode.Friends)
            {
                // Friends mode waits for the Facebook connection; global mode always draws.
                ready = m_facebookManager.FBConnectionState == FBConnectionState.CONNECTED;
            }

            if (ready)
            {
                m_dialog.ClearWidgets();

                int entryCount = m_scoreTable.Count;
                // Example: page 1 with 14 entries gives min 10 and max 20, cut to 14 below,
                // drawing ranks 11 to 14 in rows 0 to 3.
                int min = m_page * 10;
                int max = min + 10;

                // Check min
                if (min >= entryCount)
                {
                    // On page 0 an empty table shows the status text and returns with
                    // m_scoresDisplayed still false, so Update redraws it each frame until scores
                    // arrive.
                    if (m_page == 0)
                    {
                        m_dialog.SetItem(0, 0, "No connection", 0);
                    }
                    else
                    {
                        // Steps back one page at a time: page 3 with 25 entries falls to page 2
                        // and draws ranks 21 to 25; the recursion stops at page 0 at the latest.
                        m_page--;
                        DisplayLeaderboard();
                    }

                    return;
                }

                // Check max
                max = Math.Min(entryCount, max);

                int dialogIndex = 0;
                for (int i = min; i < max; i++)
                {
                    // The row index counts from 0 on each page while the shown rank is the table
                    // position plus one; ElementAt enumerates the dictionary from its start on
                    // each call.
                    m_dialog.SetItem(dialogIndex, i + 1, m_scoreTable.ElementAt(i).Key, m_scoreTable.ElementAt(i).Value);
                    if (m_leaderboardMode == LeaderboardMode.Friends)
                    {
                        // Passes the table index i, not the row; beyond page 0 this exceeds 9 and
                        // the dialog swallows it.
                        SetupSendCreditButton(i, m_scoreTable.ElementAt(i).Key);
                    }
                    dialogIndex++;

                }
                // Set only after drawing, so Update keeps retrying while Friends mode is not
                // connected.
                m_scoresDisplayed = true;
            }
        }

        private void DisplayLabel()
        {
            if (m_gameMode == GameMode.Arcade)
            {
                ((TextPanel)m_dialog.Widgets["label"]).Text = "Leaderboard Arcade";
            }
            else
            {
                ((TextPanel)m_dialog.Widgets["label"]).Text = "Leaderboard Survival";
            }
        }

        public override void Update()
        {
            base.Update();

            // Check Facebook
            if (!m_friendScoresRead)
            {
                // Only the friends tab retries here; global mode relies on the reply event alone.
                if (m_leaderboardMode == LeaderboardMode.Friends)
                {
                    if (m_facebookManager.FBConnectionState == FBConnectionState.CONNECTED)
                    {
                        m_friendScoresRead = true;
                        RequestFriendScores();
                    }
                }
            }

            // Check if displayed already
            if (!m_scoresDisplayed)
            {
                DisplayLeaderboard();
            }
        }

        private void SetBackground()
        {
            if (m_leaderboardMode == LeaderboardMode.Friends)
            {
                m_dialog.BackgroundTexture = m_friendsTexture;
            }
            else
            {
                m_dialog.BackgroundTexture = m_globalTexture;
            }
        }

        public override void OnLeave()
        {
            base.OnLeave();

            // Unsubscribe
            m_highscoreManager.GlobalHighscoreArcadeReceived -= GetGlobalScores;
            // Must mirror the subscriptions in OnEnter; a handler left subscribed would be added a
            // second time on the next entry and run twice per reply.
            m_highscoreManager.GlobalHighscoreCasualReceived -= GetGlobalScores;
            m_highscoreManager.FriendsHighscoreArcadeReceived -= GetFriendsScoresFromDB;
            m_highscoreManager.FriendsHighscoreCasualReceived -= GetFriendsScoresFromDB;
        }

        public override void OnEnter()
        {
            // Read on every entry so the title, requests and score column match the current mode.
            m_gameMode = m_dataProxy.GetGametMode();

            // Background and title are set before the request so they match the mode even while
            // the waiting text is shown.
            SetBackground();
            DisplayLabel();

            // Subscribe to event signals before the request, whose answer may come at once
            m_highscoreManager.GlobalHighscoreArcadeReceived += GetGlobalScores;
            m_highscoreManager.GlobalHighscoreCasualReceived += GetGlobalScores;
            m_highscoreManager.FriendsHighscoreArcadeReceived += GetFriendsScoresFromDB;
            m_highscoreManager.FriendsHighscoreCasualReceived += GetFriendsScoresFromDB;

            // Uses the tab kept from the last visit, not a fixed default.
            if (m_leaderboardMode == LeaderboardMode.Global)
            {
                RequestGlobalScores();
            }
            else
            {
                RequestFriendScores();
            }

            m_dialog.ShowDialog();
            // Registering the dialog with the parent makes it the active message dialog.
            m_parentState.MessageDialogState = m_dialog;
        }

        private void RequestGlobalScores()
        {
            // The table itself is not cleared, so the old scores stay in m_scoreTable until a
            // reply replaces them; if m_scoresDisplayed is already true the waiting text stays on
            // screen until then.
            m_dialog.ClearWidgets();
            m_dialog.SetItem(0, 0, "Currently", 0);
            m_dialog.SetItem(1, 1, "receiving...", 0);

            m_highscoreManager.RequestGlobalHighscore(m_gameMode);
        }

        private void RequestFriendScores()
        {
            m_dialog.ClearWidgets();

            // Sends nothing; Update retries later only if m_friendScoresRead is already false,
            // since this branch does not reset it.
            if (m_facebookManager.FBConnectionState == FBConnectionState.NOT_CONNECTED)
            {
                m_dialog.SetItem(0, 0, "You have to login", 0);
                m_dialog.SetItem(1, 1, "to Facebook first.", 0);
                return;
            }
            // Any state other than NOT_CONNECTED and CONNECTED is treated as still connecting.
            if (m_facebookManager.FBConnectionState != FBConnectionState.CONNECTED)
            {
                // Lets Update retry the request once the connection finishes initializing.
                m_friendScoresRead = false;
                m_dialog.SetItem(0, 0, "Connecting", 0);
                m_dialog.SetItem(1, 1, "to Facebook...", 0);

                return;
            }

            m_dialog.SetItem(0, 0, "Currently", 0);
            m_dialog.SetItem(1, 1, "receiving...", 0);

            // Reached only when CONNECTED; the reply arrives through the friends events subscribed
            // in OnEnter.
            m_highscoreManager.RequestFriendsHighscore(m_gameMode);
        }
    }
}
