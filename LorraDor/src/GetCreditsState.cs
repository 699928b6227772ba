/*
 * Runs the get-credits dialog as a game substate. Initialize loads the dialog layout, wires its
 * button and cancel events, and nests a buy-coins substate whose closing refreshes the bill
 * display. OnEnter refreshes the bill count, shows the dialog and registers it as the parent's
 * message dialog. Button presses close the dialog, switch to the buy-coins substate, invite
 * friends, or trade one bill for five credits. Closing raises OnClose for subscribed listeners,
 * and Initialize must run before OnEnter because OnEnter reads widgets that Initialize loads.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SyveRa;
using LorraDor;

namespace LorraDor
{
	public class GetCreditsState : GameSubState
	{
		/// <summary>
		/// Backing delegate for OnClose, null while no handler is subscribed.
		/// </summary>
		private Action OnCloseActions;

		[Inject]
		public ISysIndependent  m_sysIndependent { protected get; set; }

		[Inject]
		public DialogBase m_dialog { protected get; set; }

		[Inject]
		public LevelState m_levelState { private get; set; }

		[Inject]
		public IGameTime m_gameTime { private get; set; }

		[Inject]
		public Player m_player { private get; set; }

		[Inject]
		public Scoring m_scoring { private get; set;}

		[Inject]
		public FacebookManager	m_facebookManager { private get; set; }
        
		[Inject]
		public DataProxy m_dataProxy { private get; set;}

		[Inject]
		public ISystemInfo m_systemInfo { private get; set; }

		[Inject]
		public IGameStateManager m_gameStateManager { private get; set; }

		[Inject]
		public BuyCoinsState m_buyCoinsState { private get; set; }

		[Inject]
		public ISoundManager m_soundManager { protected get; set;}

		[Inject]
		public ApprequestManager m_apprequestManager { private get; set; }

		/// <summary>
		/// Add and remove retry a compare-and-swap loop so concurrent subscribers don't lose each
		/// other's changes: if another thread replaced the delegate between the read and the
		/// exchange, the exchange returns a different value and the loop rebuilds from it.
		/// </summary>
		public event Action OnClose
		{
			add
			{
				Action initial;
				Action comparand;
				do
				{
					initial = this.OnCloseActions;
					var value2 = (Action)Delegate.Combine(initial, value);
					comparand = initial;
					initial = System.Threading.Interlocked.CompareExchange<Action>(ref this.OnCloseActions, value2, comparand);
				}
				while ((initial != comparand));
			}
			remove
			{
				Action initial;
				Action comparand;
				do
				{
					initial = this.OnCloseActions;
					var value2 = (Action)Delegate.Remove(initial, value);
					comparand = initial;
					initial = System.Threading.Interlocked.CompareExchange<Action>(ref this.OnCloseActions, value2, comparand);
				}
				while ((initial != comparand));
			}
		}
        
		public override void Initialize(IGameState parent)
		{
			base.Initialize(parent);
			
			m_name = "GetCredits";
			
			LayoutProfile profile = m_contentLoader.LayoutProfile;
			
			m_dialog.Initialize(profile.GetPage("dialog_get_credits"), profile);
			m_dialog.ButtonPressed += ButtonPressed;
			// Cancelling behaves like the cancel and continue buttons: the dialog is deactivated,
			// then OnClose listeners run.
			m_dialog.Cancel += (string buttonName) =>
			{
				m_dialog.Active = false;
				Close();
			};
			
			m_dialog.EnableDialogBackground();

			m_buyCoinsState.Initialize(m_dialog);
			m_dialog.AddSubState(m_buyCoinsState);
			// When the buy-coins substate closes after a purchase, the bill count on this page is
			// refreshed.
			m_buyCoinsState.OnClose += UpdateBills;		
		}

		void Close()
		{
			if ( OnCloseActions != null)
			{
				OnCloseActions();
			}
		}

		/// <summary>
		/// Expects the page to hold a TextPanel named bill_count, which is set from the current
		/// bill total.
		/// </summary>
		public void UpdateBills()
		{
			(m_dialog.Widgets["bill_count"] as TextPanel).Text = "Owned Bills: " + m_dataProxy.GetNumOfBills().ToString();
		}

		public void ButtonPressed(string button)
		{
			switch (button)
			{				
				case "button_cancel":
				case "button_continue":
					m_dialog.Active = false;
					Close();
					break;

				case "buy_bills":
					m_dialog.SetSubState("BuyCoins");
					break;

				case "buy_credits":
					// Example: with 3 bills, one is spent for 5 credits, leaving 2; with 0 bills
					// the player is sent to buy more instead.
					if(m_dataProxy.GetNumOfBills() >= 1)
					{
						m_dataProxy.AddBills(-1);
						m_dataProxy.AddCredits(5);
						UpdateBills();
						m_soundManager.PlayEffect("sounds/item_coin");
					}
					else
					{
						m_dialog.SetSubState("BuyCoins");
					}
					break;
                
				case "button_friends":
					m_apprequestManager.InviteFriendsSendCredit();
					break;
			}
		}

		public void OpenGetCreditsDialog()
		{
            
		}

		public override void OnEnter()
		{
			UpdateBills();
			
			m_dialog.ShowDialog();
			m_parentState.MessageDialogState = m_dialog;
			GC.Collect();
			GC.WaitForPendingFinalizers();			
		}

		public override void OnLeave()
		{
			base.OnLeave();
		}
	}
}
