/*
 * Runs a one-button dialog page. ShowDialog arms it, and each Update polls the pad, where A
 * presses the button and Y cancels. A press starts a stopwatch, and Button1Pressed is raised only
 * once m_crossCheckTime milliseconds have passed, so the button stays shown as selected for that
 * delay. Cancel raises the Cancel event at once and sets the result to CANCEL.
 */
using System;
using System.Diagnostics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SyveRa
{
	public class OneButtonDialog : MenuPageState
	{
		[Inject]
		public ISoundManager m_soundManager{ private get; set; }
		[Inject]
		public IBelbedorPad m_belbedorPad{ protected get; set; }
		
		public delegate void ButtonHandler (Object o, EventArgs e);
		public enum DialogResult
		{
			BUTTON1,
			BUTTON2,
			CANCEL,
			DISPLAY
		}
	
		string m_clickSound;
		protected DialogResult m_dialogResult;
		
		/// <summary>
		/// Delay in milliseconds, compared against ElapsedMilliseconds.
		/// </summary>
		float m_crossCheckTime = 250;
		Stopwatch m_stopwatch;
		
		string m_pressedButton;

		public string ClickSound
		{
			get{ return m_clickSound; }
			set{ m_clickSound = value; }
		}
		
		protected bool m_blocking = true;
		public bool Blocking
		{
			get{ return m_blocking; }
			set{ m_blocking = value; }
		}

		public event ButtonHandler Button1Pressed;
		public event ButtonHandler Cancel;

		public override void Initialize ()
		{
			base.Initialize ();
			m_stopwatch = new Stopwatch ();
		}

		public override void Update ()
		{
			UpdateDialog ();
		}

		public DialogResult UpdateDialog ()
		{
			if (m_active) {
				// While the delay runs, pad input and the base update are skipped, so a second
				// press cannot restart the timer.
				if (m_stopwatch.IsRunning) {
					if (m_stopwatch.ElapsedMilliseconds > m_crossCheckTime) {
						m_stopwatch.Stop ();
						FinalizeResult ();
						m_active = false;
					}
				} else {
					if (m_belbedorPad.YEvent) {
						ButtonClicked ("button_cancel");
					}
					if (m_belbedorPad.AEvent) {
						ButtonClicked ("button1");
					}
				
					base.Update ();
				}
			} else if (m_dialogResult == DialogResult.DISPLAY) {
				m_active = false;
				m_dialogResult = DialogResult.BUTTON1;
					
				if (Button1Pressed != null) {
					Button1Pressed (this, null);
				}
			}
		
			return m_dialogResult;
		}
	
		public override void OnEnd ()
		{
			m_stopwatch.Stop ();
		
			// Ending the page while the dialog still shows also counts as pressing button1.
			if (m_dialogResult == DialogResult.DISPLAY) {
				m_active = false;
				m_dialogResult = DialogResult.BUTTON1;
			
				if (Button1Pressed != null) {
					Button1Pressed (this, null);
				}
			}
		}
	
		public override void ButtonClicked (string buttonName)
		{
			base.ButtonClicked (buttonName);
		
			if (buttonName == "button1") {
				if (m_clickSound != null) {
					m_soundManager.PlayEffect (m_clickSound);
				}
		
				m_pressedButton = buttonName;
			
				// Reset comes before Start so the delay counts from this press and not from an
				// earlier one.
				m_stopwatch.Reset ();
				m_stopwatch.Start ();
				m_buttons ["button1"].Selected = true;
			} else if (buttonName == "button_cancel") {
				if (Cancel != null) {
					Cancel (this, null);
				}
		
				// Cancel sets the result to CANCEL, so the next update does not raise
				// Button1Pressed.
				m_active = false;
				m_dialogResult = DialogResult.CANCEL;
			}
		}
	
		void FinalizeResult ()
		{
			if (m_pressedButton == "button1") {
				m_active = false;
				m_dialogResult = DialogResult.BUTTON1;
			
				if (Button1Pressed != null) {
					Button1Pressed (this, null);
				}
			}
		}
	
		public void ShowDialog ()
		{
			m_dialogResult = DialogResult.DISPLAY;
			m_active = true;
			m_stopwatch.Stop ();
			// Clears the selection left over from a previous press.
			m_buttons ["button1"].Selected = false;
		}
	}
}
