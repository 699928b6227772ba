/*
 * Shows friends in pages of ten with a check box per row, keeping a per-friend invite flag in
 * m_doInviteFriends that survives paging. Initialize lays out the "dialog_check_list" page, wires
 * the paging buttons, and handles CheckChanged by updating the flags and redrawing through
 * ReadFriends. Update polls ReadFriends until the manager is Ready and a page has been drawn, and
 * the first such read marks every friend as invited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace SyveRa
{
    public class InviteFriendsDialog : GameSubState
    {
	    [Inject]
		public ISysIndependent m_sysIndependent {
			protected get;
			set;
		}
	    
	    [Inject]
		public ItemCheckListDialog m_dialog {
			protected get;
			set;
		}
	    
	    [Inject]
	    public FacebookManager m_facebookManager { protected get; set; }

		private bool m_facebookConnected = false;
	    private int m_page = 0;
	    private Dictionary<string,bool> m_doInviteFriends = new Dictionary<string,bool>();
	    private bool m_firstRead = false;
	        
        public override void Initialize(IGameState parent) 
	    {
		    base.Initialize(parent);
			
		    m_name = "InviteFriends";
		    m_parentState = parent;

		    LayoutProfile profile = m_contentLoader.LayoutProfile;

		    m_dialog.Initialize(profile.Pages.First(p => p.Name == "dialog_check_list"), profile);
			
			m_dialog.CheckTexture = m_contentLoader.LoadBelbedorTexture2D("menu/check", "gui");
			// Row 10, after the ten friend rows, is the select-all box, so this checks all eleven
			// boxes before any data arrives.
			for(int i=0;i<=10;i++) {
				m_dialog.SetChecked(i, true);
			}
			
		    m_dialog.ButtonOKPressed += delegate(object o, EventArgs e)
		    {
		    };
		    m_dialog.Cancel += delegate(object o, EventArgs e)
		    {
		    };
		    m_dialog.ButtonDownPressed += delegate(object o, EventArgs e)
		    {
				int maxPage = (m_facebookManager.Friends.Count-1) / 10;
				m_page = Math.Min(maxPage, m_page+1);
				ReadFriends();
		    };
		    m_dialog.ButtonUpPressed += delegate(object o, EventArgs e)
		    {
				m_page = Math.Max(0, m_page-1);
				ReadFriends();
		    };
			m_dialog.CheckChanged += delegate(object o, CheckEventArgs e)
		    {
				// Toggling row 10 sets every stored flag to its new state; the keys are copied
				// into a list first so the dictionary isn't changed while its own key collection
				// is being enumerated.
				if(e.ItemId == 10) {
					foreach(string key in new List<string>(m_doInviteFriends.Keys)) {
						m_doInviteFriends[key] = e.IsChecked;
					}
				}
				else {
					// Maps a visible row to a friend index, e.g. row 3 on page 2 is friend 23;
					// clicks on blank rows past the end are ignored.
					int index = m_page*10 + e.ItemId;
					if(index < m_facebookManager.Friends.Count) {
						m_doInviteFriends[m_facebookManager.Friends.Skip(index).First().Key] = e.IsChecked;
					}
				}
				ReadFriends();
		    };
			m_dialog.SetItem("Wait for connection", 0);
	    }
		
	    public void ReadFriends()
	    {
   			if(m_facebookManager.Ready) 
		    {
				int count = m_facebookManager.Friends.Count;
				// Seeding runs only once, since Add throws on a key that is already present;
				// m_firstRead stays true afterwards.
				if(!m_firstRead) {
					m_dialog.SetChecked(10, true);
					for(int i=0;i<count;i++) {
						m_doInviteFriends.Add(m_facebookManager.Friends.Skip(i).First().Key, true);
					}
					m_firstRead = true;
				}
				
				int firstIndex = m_page*10;
				int lastIndex = firstIndex + 10;
				
				if(firstIndex >= count) {
					if(m_page == 0) {
						m_dialog.SetItem("No friends", 0);
						return;	
					}
					m_page--;
					this.ReadFriends();
					return;
				}
				
				lastIndex = Math.Min(count, lastIndex);
				
				int pos = 0;
				for(int i=firstIndex;i<lastIndex;i++) {
					m_dialog.SetItem(m_facebookManager.Friends.Skip(i).First().Value.Name, pos);
					m_dialog.SetChecked(pos, m_doInviteFriends[m_facebookManager.Friends.Skip(i).First().Value.Id]);
					pos++;
				}
				
				for(;pos<10;pos++) {
					m_dialog.SetItem("", pos);
					// Blank rows are also unchecked so stale checks from a fuller page aren't
					// shown.
					m_dialog.SetChecked(pos, false);
				}
				
				m_facebookConnected = true;
		    }
	    }
	    
	    public override void Update ()
        {
		    base.Update ();
            if (!m_facebookConnected)
                ReadFriends();
        }
		
	    public override void OnEnter()
	    {
		    m_dialog.ShowDialog();
		    m_parentState.MessageDialogState = m_dialog;
			
	        // Force garbage collector to run now, because when needed it may cause stuttering while playing.
	        GC.Collect();
	        GC.WaitForPendingFinalizers();
	    }
    }
}
