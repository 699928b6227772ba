/*
 * Store dialog whose buttons report through events, with a short delay between a click and its
 * result. A click highlights the button and starts a stopwatch. While the stopwatch runs,
 * UpdateDialog holds back the page update, and after 250 milliseconds FinalizeResult raises the
 * event for that button name. ShowDialog opens the dialog. If the result is still DISPLAY when the
 * dialog is deactivated or ended, Cancel is raised with a null name.
 */
using System;
using System.Diagnostics;
using System.Linq;
using SyveRa;

namespace LorraDor
{
	public class SpacePortDialog : MenuPageState
	{
		public enum DialogResult
		{
			BUTTON1,
			BUTTON_BUY,
			BUTTON_SHIP,
			CANCEL,
			DISPLAY
		}

		public delegate void ButtonHandler(string buttonName);

		protected bool m_blocking = true;

		[Inject]
		public ISoundManager m_soundManager { private get; set; }
		[Inject]
		public DataProxy m_dataProxy { private get; set; }
		[Inject]
		public RunnerState m_runnerState { private get; set; }
		[Inject]
		public PlayerBullets m_playerBullets { private get; set; }
		[Inject]
		public RunnerPlayer m_player { private get; set; }

		private string m_clickSound;
		private string m_pressedButton;
		private string m_selcetedItem;
		protected DialogResult m_dialogResult;
		private Stopwatch m_stopwatch;

		/// <summary>
		/// Milliseconds the clicked button stays highlighted before its result is applied, compared
		/// against Stopwatch.ElapsedMilliseconds.
		/// </summary>
		private float m_crossCheckTime = 250.0f;

		public event ButtonHandler Button1Pressed;
		public event ButtonHandler ButtonBuyPressed;
		public event ButtonHandler ButtonIconPressed;
		public event ButtonHandler Cancel;

		public string ClickSound
		{
			get { return m_clickSound; }
			set { m_clickSound = value; }
		}

		public bool Blocking
		{
			get { return m_blocking; }
			set { m_blocking = value; }
		}

		public string PressedButton
		{
			get { return m_pressedButton; }
			set { m_pressedButton = value; }
		}

		public string SelectedItem
		{
			get { return m_selcetedItem; }
			set { m_selcetedItem = value; }
		}

		public override void Initialize ()
		{
			base.Initialize ();
			m_stopwatch = new Stopwatch ();

		}

		public override void Update ()
		{
			UpdateDialog ();
			UpdateCoins ();
		}

		public override void DrawWidgets ()
		{
			base.DrawWidgets ();
				
		}

		public DialogResult UpdateDialog()
		{
			if (m_active) 
			{
				// While the delay runs, base.Update is skipped, so the page's own update does not
				// run until FinalizeResult has fired.
				if (m_stopwatch.IsRunning) 
				{
					if (m_stopwatch.ElapsedMilliseconds > m_crossCheckTime) 
					{
						m_stopwatch.Stop ();
						FinalizeResult ();
					}
				} 
				else 
				{
					base.Update ();
				}
			} 
			else if (m_dialogResult == DialogResult.DISPLAY)
			{
				// Setting CANCEL before raising the event makes it fire once, since later updates
				// no longer see DISPLAY.
				m_dialogResult = DialogResult.CANCEL;

				if (Cancel != null) 
				{
					Cancel (null);
				}
			}
			return m_dialogResult;
		}

		public void UpdateCoins()
		{
			int bills = m_dataProxy.GetNumOfBills ();
			((TextPanel)m_widgets ["bill_deposit"]).Text = "Bills: " + bills;
		}
			
		public override void OnEnd ()
		{
			m_stopwatch.Stop ();
			// the dialog has been closed while still being in the DISPLAY state => always GUI Cancel Event
			if (m_dialogResult == DialogResult.DISPLAY) 
			{
				m_dialogResult = DialogResult.CANCEL;
				if (Cancel != null) 
				{
					Cancel (null);
				}
			}
		}

		public override void ButtonClicked (string buttonName)
		{
			base.ButtonClicked (buttonName);

			// Leaving ClickSound null keeps clicks silent.
			if (m_clickSound != null) 
			{
				m_soundManager.PlayEffect (m_clickSound);
			}

			// check for cancel button first, this should be handled instantly
			if (buttonName == "button_cancel") 
			{
				m_dialogResult = DialogResult.CANCEL;
				if (Cancel != null) 
				{
					Cancel ("button_cancel");
				}
				m_active = false;
				return;
			}

			// Any button other than cancel is deferred: its name is stored, the stopwatch restarts
			// from zero, and the button stays highlighted until FinalizeResult.
			m_pressedButton = buttonName;
			m_stopwatch.Reset ();
			m_stopwatch.Start ();
			m_buttons [buttonName].Selected = true;
		}
	
		private void FinalizeResult()
		{
			// Expects m_pressedButton to be a key of m_buttons, as stored by ButtonClicked.
			m_buttons [m_pressedButton].Selected = false;

			// Only button1 closes the dialog. The buy and ship-icon results leave it active, and a
			// name that matches none of the checks just loses its highlight.
			if (m_pressedButton == "button1") 
			{
				m_dialogResult = DialogResult.BUTTON1;
				if (Button1Pressed != null) 
				{
					Button1Pressed (m_pressedButton);
				}
				m_active = false;
				return;
			} 
			else if (m_pressedButton == "buy_selected")
			{
				m_dialogResult = DialogResult.BUTTON_BUY;
				if (ButtonBuyPressed != null) 
				{
					ButtonBuyPressed (m_pressedButton);
				}
				return;
			} 
			else if (m_pressedButton.Contains ("ship")) 
			{
				// Any name containing "ship" becomes the current selection that the buy handler
				// reads through SelectedItem.
				m_selcetedItem = m_pressedButton;
				if (ButtonIconPressed != null) 
				{
					ButtonIconPressed (m_pressedButton);
				}
				return;
			}			
		}

		public void ShowDialog()
		{
			m_dialogResult = DialogResult.DISPLAY;
			m_active = true;
			m_stopwatch.Stop ();

			// Keys are copied to a list first. Every button is then deselected, so no highlight
			// from an earlier showing remains.
			var buttonNames = m_buttons.Keys.ToList ();
			foreach (string buttonName in buttonNames) 
			{
				m_buttons [buttonName].Selected = false;
			}
		}
	}
}
