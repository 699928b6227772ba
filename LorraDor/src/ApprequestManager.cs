/*
 * Connects Facebook app requests to the player's credit and coin records. Initialize subscribes
 * two handlers. The received handler adds credits and answers senders who asked for one back. The
 * sent handler logs the send, grants a one-time coin bonus, stores the send time for each
 * recipient's name, refreshes the menu widgets and raises CreditsSent. SendUserRequestItem and
 * InviteFriendsSendCredit start the outgoing requests whose completion the sent handler reacts to.
 */
using System;
using System.Collections.Generic;
using SyveRa;

namespace LorraDor
{
	public class ApprequestManager
	{
		[Inject]
		public MenuState		m_menuState				{ private get; set; }

		[Inject]
		public DataProxy		m_dataProxy				{ private get; set; }

		[Inject]
		public FacebookManager	m_facebookManager		{ private get; set; }

		[Inject]
		public IGameStateManager	m_gameStateManager	{ protected get; set; }

		public const string SendRequestCreditString = "credit_send_request";

		public const string ReturnCreditString = "credit_return_request";

		public event Action CreditsSent;

		public void Initialize()
		{
			// Every received request adds one credit, whatever its Data, so return-credit replies
			// count too. Only send-credit requests can trigger a reply. Example: three requests,
			// two of them send-credit with one ready sender, give three credits and one reply.
			m_facebookManager.ReceivedApprequests += ( object fbManager, FBReceivedApprequestsEventArgs e ) => {
				List<ApprequestStruct> receivedRequests = e.Apprequests;
				m_dataProxy.AddCredits( receivedRequests.Count );
				List<string> replyList = new List<string>();
				foreach ( var request in receivedRequests ) {
					if ( request.Data == SendRequestCreditString ) {
						// Readiness is checked by the sender's name, which matches
						// SetSendCreditTime below storing send times by friend name.
						if ( m_dataProxy.CheckSendCreditReady( request.FromName ) ) {
							replyList.Add( request.FromId );
						}
					}
				}
				if ( replyList.Count > 0 ) {
					m_facebookManager.SendApprequest ( replyList, null, ReturnCreditString, "Thanks for the credit. Here is one in return.", "Send Credit" );
				}
			};

			// Only the first-invite bonus needs at least one recipient; the send-time update,
			// widget refresh and CreditsSent run even for an empty list.
			m_facebookManager.SentApprequests += ( object fbManager, string request, List<string> recipients ) => {
				if ( recipients.Count > 0 ) {
					StatisticsTracker.LogEvent( "SendCreditsToFriends" );
					if ( m_dataProxy.GetFirstFriendInvite() ) {
						m_dataProxy.DoneFirstFriendInvite();
						m_dataProxy.AddCoins( 2000 );
						m_gameStateManager.DisplayMessage( "You earned 2000 coins for sending a credit to friends the first time!" );
					}
				}
				List<string> sentNames = new List<string>();
				foreach ( var friendId in recipients ) {
					// Recipients missing from Friends are skipped, so no send time is stored for
					// them.
					if ( m_facebookManager.Friends.ContainsKey( friendId ) ) {
						sentNames.Add ( m_facebookManager.Friends[friendId].Name );
					}
				}
				m_dataProxy.SetSendCreditTime( sentNames, DateTime.Now );
				m_menuState.UpdateFacebookWidgets();
				if ( CreditsSent != null ) {
					CreditsSent ();
				}
			};
		}

		/// <summary>
		/// A null userName sends with an empty recipient list; a name with no friend id sends
		/// nothing at all. The item string travels as the request data.
		/// </summary>
		public void SendUserRequestItem( string userName, string item )
		{
			List<string> list = new List<string>();
			if ( userName != null ) {
				string id = m_facebookManager.GetFriendIdByName ( userName );
				if ( id == null ) {
					return;
				}
				list.Add( id );
			}
			m_facebookManager.SendApprequest( list, null, item, "Here you have a credit for Teslapunk. Do you send me one in return?", "Send Credit" );
		}

		/// <summary>
		/// Does nothing until the Facebook manager is Ready. Joined friends are listed before
		/// friends who have not joined, both filtered by credit readiness, and the list goes in the
		/// second list argument.
		/// </summary>
		public void InviteFriendsSendCredit()
		{
			if ( m_facebookManager.Ready ) {
				List<string> list = new List<string>();
				foreach ( var friend in m_facebookManager.Friends ) {
					if ( m_dataProxy.CheckSendCreditReady( friend.Value.Name ) ) {
						if ( friend.Value.Joined ) {
							list.Add ( friend.Value.Id );
						}
					}
				}
				foreach ( var friend in m_facebookManager.Friends ) {
					if ( m_dataProxy.CheckSendCreditReady( friend.Value.Name ) && !friend.Value.Joined ) {
						list.Add ( friend.Value.Id );
					}
				}
				m_facebookManager.SendApprequest( null, list, SendRequestCreditString, "Here you have a credit for Teslapunk. Do you send me one in return?", "Send Credit" );
			}
		}
	}
}
