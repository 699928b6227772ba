/*
 * Screen sub-state for the arcade start dialog. Starting a game spends one credit and loads level
 * 1; with no credits the GetCredits sub-dialog opens instead. On entry, credits earned over time
 * are added before the dialog shows the count. The regeneration clock starts when a start brings
 * the count down to 4.
 */
using System;
using Microsoft.Xna.Framework;
using SyveRa;

namespace LorraDor
{
	public class PlayArcadeState : GameSubState
	{
		[Inject]
		public ISysIndependent	m_sysIndependent		{ protected get; set; }

		[Inject]
		public DialogBase		m_dialog				{ protected get; set; }

		[Inject]
		public LevelState		m_levelState			{ private get; set; }

		[Inject]
		public IGameTime		m_gameTime				{ private get; set; }

		[Inject]
		public Player			m_player				{ private get; set; }

		[Inject]
		public Scoring			m_scoring				{ private get; set; }

		[Inject]
		public FacebookManager	m_facebookManager		{ private get; set; }

		[Inject]
		public DataProxy		m_dataProxy				{ private get; set; }

		[Inject]
		public ISystemInfo		m_systemInfo			{ private get; set; }

		[Inject]
		public IGameStateManager	m_gameStateManager	{ private get; set; }

		[Inject]
		public GetCreditsState	m_getCreditsState		{ protected get; set; }

		[Inject]
		public RunnerParameterProxy	m_parameter			{ protected get; set; }

		public override void Initialize( IGameState parent )
		{
			base.Initialize ( parent );

			m_name = "PlayArcade";

			var layoutProfile = m_contentLoader.LayoutProfile;
			m_dialog.Initialize ( layoutProfile.GetPage ( "dialog_play_arcade" ), layoutProfile );
			m_dialog.ButtonPressed += ButtonPressed;
			// Cancel only hides the dialog, without running any button logic.
			m_dialog.Cancel += (string buttonName) => {
				m_dialog.Active = false;
			};
			m_dialog.EnableDialogBackground();

			m_getCreditsState.Initialize( m_dialog );
			m_dialog.AddSubState( m_getCreditsState );
			// Refreshes the shown count after the credits dialog closes, since credits may have
			// changed there.
			m_getCreditsState.OnClose += () => {
				UpdateCredits();
			};
		}

		/// <summary>
		/// Assumes the dialog page has a TextPanel widget named "credit_count".
		/// </summary>
		public void UpdateCredits()
		{
			(m_dialog.Widgets["credit_count"] as TextPanel).Text = "Credits: " + m_dataProxy.GetNumOfCredits().ToString();
		}

		public void ButtonPressed( string button )
		{
			switch ( button ) {
			case "button_cancel":
				m_dialog.Active = false;
				break;
			case "button_start":
				if ( m_dataProxy.GetNumOfCredits() >= 1 ) {
					m_dialog.Active = false;
					m_dataProxy.SpendCredit();
					// Runs after spending, so a count of 4 here means the player had 5. Only then
					// does the regeneration clock start.
					SetEarnCredits();
					m_systemInfo.CurrentLevel = 1;
					// Arcade always starts from level 1, which must be present in LevelNameMap.
					m_levelState.LevelFilename = m_levelState.LevelNameMap[1];
					m_levelState.TriggerLoadLevel();
					m_gameStateManager.AddState( m_levelState );
				}
				else {
					OpenGetCreditsDialog();
				}
				break;
			case "buy_credits":
				OpenGetCreditsDialog();
				break;
			}
		}

		public void OpenGetCreditsDialog()
		{
			m_dialog.SetSubState( "GetCredits" );
		}

		void SetEarnCredits()
		{
			if ( m_dataProxy.GetNumOfCredits() == 4 ) {
				m_dataProxy.SetEarnCreditStartTimeNow();
			}
		}

		/// <summary>
		/// Credits regenerate up to 5, and each new one takes twice as long as the one before.
		/// Credit n needs base·2^n minutes, and leftover minutes carry forward. Example: base 10, 3
		/// credits, 100 minutes elapsed. Credit 3 needs 80 minutes, so one credit is added with 20
		/// minutes left, too few for credit 4's 160. The clock then moves forward by the 80 minutes
		/// used.
		/// </summary>
		void AddEarnedCredits()
		{
			int numOfCredits = m_dataProxy.GetNumOfCredits();
			if ( numOfCredits < 5 ) {
				DateTime now = DateTime.Now;
				DateTime earnCredtiStart = m_dataProxy.GetEarnCreditStartTime();
				TimeSpan deltaTime = now - earnCredtiStart;
				int deltaMinutes = (int)deltaTime.TotalMinutes;
				int timeAdvance = 0;
				int baseRegenTime = m_parameter.Data.CreditRegenerationTimeMinutes;
				for ( int credit = numOfCredits; credit < 5; credit++ ) {
					int creditRegenTime = baseRegenTime * (int)Math.Pow ( 2, credit );
					if ( deltaMinutes >= creditRegenTime ) {
						timeAdvance += creditRegenTime;
						deltaMinutes -= creditRegenTime;
						m_dataProxy.AddCredits( 1 );
					}
				}
				if ( timeAdvance > 0 ) {
					// Converts the used minutes to milliseconds, leaving unused time on the clock.
					m_dataProxy.AddEarnCreditStartTime( timeAdvance * 1000f * 60f );
				}
			}
		}

		public override void OnEnter()
		{
			// Earned credits must be added before UpdateCredits so the shown count includes them.
			AddEarnedCredits();

			UpdateCredits();

			m_dialog.ShowDialog();

			// Registers this dialog as the parent state's message dialog.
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
