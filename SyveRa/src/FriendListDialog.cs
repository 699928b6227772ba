/*
 * Shows the connected player's friend names in an injected item dialog as pages of ten rows.
 * Initialize lays the dialog out from the "dialog_friends" page and wires the up and down buttons
 * to move m_page and redraw through ReadFriends. Until a page has been drawn, Update calls
 * ReadFriends every frame, so the list fills in by itself once the manager reports CONNECTED.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace SyveRa
{
    public class FriendListDialog : GameSubState
    {
	    [Inject]
		public ISysIndependent m_sysIndependent {
			protected get;
			set;
		}
	    
	    [Inject]
		public ItemListDialog m_dialog {
			protected get;
			set;
		}
	    
	    [Inject]
	    public FacebookManager m_facebookManager { protected get; set; }

		private bool m_facebookConnected = false;
	    private int m_page = 0;
	        
        public override void Initialize(IGameState parent) 
	    {
		    base.Initialize(parent);
			
		    m_name = "FriendList";
		    m_parentState = parent;

		    LayoutProfile profile = m_contentLoader.LayoutProfile;

		    m_dialog.Initialize(profile.Pages.First(p => p.Name == "dialog_friends"), profile);
		    m_dialog.ButtonOKPressed += delegate(object o, EventArgs e)
		    {
		    };
		    m_dialog.Cancel += delegate(object o, EventArgs e)
		    {
		    };
		    m_dialog.ButtonDownPressed += delegate(object o, EventArgs e)
		    {
				// Last valid page for the friend count: 25 friends give 24 / 10 = 2, and with no
				// friends -1 / 10 truncates to 0.
				int maxPage = (m_facebookManager.Friends.Count-1) / 10;
				m_page = Math.Min(maxPage, m_page+1);
				ReadFriends();
		    };
		    m_dialog.ButtonUpPressed += delegate(object o, EventArgs e)
		    {
				m_page = Math.Max(0, m_page-1);
				ReadFriends();
		    };
			m_dialog.SetItem("Wait for connection", 0);
	    }
		
	    public void ReadFriends()
	    {
   			if(m_facebookManager.FBConnectionState == FBConnectionState.CONNECTED) 
		    {
				m_dialog.SetItem("Now loading...", 0);
				int count = m_facebookManager.Friends.Count;
				
				int firstIndex = m_page*10;
				int lastIndex = firstIndex + 10;
				
				// A page past the end steps back one page and retries, e.g. page 2 with 8 friends
				// falls back to page 0; an empty list on page 0 shows "No friends" and leaves
				// m_facebookConnected false, so Update keeps retrying.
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
					pos++;
				}
				// Blanks the leftover rows so names from a fuller page don't stay on screen.
				for(;pos<10;pos++) {
					m_dialog.SetItem("", pos);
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
