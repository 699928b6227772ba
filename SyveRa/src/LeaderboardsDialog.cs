/*
 * Builds and shows a leaderboard of the player's and joined friends' high scores, ten ranked rows
 * per page. OnEnter resets both flags, then either starts a connection or requests fresh high
 * scores, and shows the dialog. Each Update then calls GetFacebookScores and DisplayLeaderboard
 * until each has run while the manager is CONNECTED, so the table is rebuilt and redrawn on every
 * visit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace SyveRa
{
    public class LeaderboardsDialog : GameSubState
    {
	    [Inject]
		public ISysIndependent m_sysIndependent {
			protected get;
			set;
		}
	    
	    [Inject]
		public ItemScoreDialog m_dialog {
			protected get;
			set;
		}
	    
	    [Inject]
	    public FacebookManager m_facebookManager { protected get; set; }

        private bool m_scoresDisplayed = false;
        private bool m_scoresRead = false;
	        
	    private int m_page = 0;
	        
        /// <summary>
        /// Maps a name to a high score, filled in descending score order by GetFacebookScores and
        /// read by position when drawing.
        /// </summary>
        private Dictionary<string, long> m_scoreTable;
	        
        public override void Initialize(IGameState parent) 
	    {
            base.Initialize(parent);
			
		    m_scoreTable = new Dictionary<string,long>();
		    m_name = "Leaderboards";
		    m_parentState = parent;
		    LayoutProfile profile = m_contentLoader.LayoutProfile;

		    m_dialog.Initialize(profile.Pages.First(p => p.Name == "dialog_score_list"), profile);
		    m_dialog.ButtonOKPressed += delegate(object o, EventArgs e)
		    {
		    };
		    m_dialog.Cancel += delegate(object o, EventArgs e)
		    {
		    };
		    m_dialog.ButtonDownPressed += delegate(object o, EventArgs e)
		    {
				// The paging bound comes from the score table, not the friend list: 11 entries
				// give 10 / 10 = 1, so there are two pages.
				int maxPage = (m_scoreTable.Count-1) / 10;
				m_page = Math.Min(maxPage, m_page+1);
				DisplayLeaderboard();
		    };
		    m_dialog.ButtonUpPressed += delegate(object o, EventArgs e)
		    {
				m_page = Math.Max(0, m_page-1);
				DisplayLeaderboard();
		    };
			m_dialog.SetItem("Wait for connection", 0);
	    }
		
        public void GetFacebookScores()
        {
			if(m_facebookManager.FBConnectionState == FBConnectionState.CONNECTED) 
			{
				List<KeyValuePair<string, long>> scores = new List<KeyValuePair<string, long>>();
				scores.Add(new KeyValuePair<string, long>(m_facebookManager.UserName, m_facebookManager.HighScore));
			    foreach (KeyValuePair<string, FriendStruct> friend in m_facebookManager.Friends)
				{

					if(friend.Value.Joined) {
						scores.Add(new KeyValuePair<string, long>(friend.Value.Name, friend.Value.HighScore));
					}
					
			    }
				// OrderByDescending is a stable sort, so on equal scores the player, added first,
				// stays ahead of friends.
				scores = scores.OrderByDescending(friend => friend.Value).ToList();
				m_scoreTable.Clear();
				foreach(KeyValuePair<string, long> score in scores) {
					// A name already in the table is skipped, and because the list is already
					// sorted, the highest score for a repeated name is the one kept.
					if(!m_scoreTable.ContainsKey(score.Key)) {
						m_scoreTable.Add(score.Key, score.Value);	
					}
				}
				m_scoresRead = true;
			}
        }

        public void DisplayLeaderboard()
        {
			if(m_facebookManager.FBConnectionState == FBConnectionState.CONNECTED) 
			{
				int count = m_scoreTable.Count;
				
				int firstIndex = m_page*10;
				int lastIndex = firstIndex + 10;
				
				// Past the end the page steps back and retries; an empty table on page 0 shows "No
				// friends" and leaves m_scoresDisplayed false, so Update keeps trying.
				if(firstIndex >= count) {
					if(m_page == 0) {
						m_dialog.SetItem("No friends", 0);
						return;	
					}
					m_page--;
					DisplayLeaderboard();
					return;
				}
				
				lastIndex = Math.Min(count, lastIndex);
				
				int pos = 0;
				for(int i=firstIndex;i<lastIndex;i++) {
					// The number passed is the 1-based overall position, e.g. the first row of
					// page 1 gets 11.
					m_dialog.SetItem(pos, i+1, m_scoreTable.Skip(i).First().Key, m_scoreTable.Skip(i).First().Value);
					pos++;
				}
				m_scoresDisplayed = true;
			}
        }
			
        public override void Update ()
        {
            base.Update ();
            if (!m_scoresRead)
                    GetFacebookScores();
            if (!m_scoresDisplayed)
                DisplayLeaderboard();
        }
		
        public override void OnEnter()
        {
            m_scoresRead = false;
            m_scoresDisplayed = false;
			
			if(m_facebookManager.FBConnectionState == FBConnectionState.NOT_CONNECTED) {
				m_facebookManager.Connect();
			} else {
				m_facebookManager.GetHighscores();
			}
            m_dialog.ShowDialog();
            m_parentState.MessageDialogState = m_dialog;
            // Force garbage collector to run now, because when needed it may cause stuttering while playing.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
