using System;
using System.Diagnostics;

namespace SyveRa
{
	/// <summary>
	/// Dialog with two choices, button1 and button2, and a cancel: a pressed button shows as
	/// selected for a short delay before its result is reported. On the pad A picks button1, B
	/// button2 and Y cancels. A dialog closed while showing (e.g. by Back) counts as a cancel.
	/// </summary>
	public class TwoButtonDialog : MenuPageState
	{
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

		protected DialogResult m_dialogResult;

		/// <summary>
		/// Milliseconds between pressing a button and reporting the result, during which input is
		/// ignored.
		/// </summary>
		float m_crossCheckTime = 250;
		Stopwatch m_stopwatch;

		string m_pressedButton;

		public event ButtonHandler Button1Pressed;
		public event ButtonHandler Button2Pressed;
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
				if (m_stopwatch.IsRunning) {
					if (m_stopwatch.ElapsedMilliseconds > m_crossCheckTime) {
						m_stopwatch.Stop ();
						FinalizeResult ();
					}
				} else {
					if (m_belbedorPad.YEvent) {
						ButtonClicked ("button_cancel");
					} else if (m_belbedorPad.AEvent) {
						ButtonClicked ("button1");
					} else if (m_belbedorPad.BEvent) {
						ButtonClicked ("button2");
					}

					base.Update ();
				}
			} else if (m_dialogResult == DialogResult.DISPLAY) {
				CancelDialog ();
			}

			return m_dialogResult;
		}

		/// <summary>
		/// Ending the page while it still shows counts as a cancel, so exactly one result is
		/// reported per show.
		/// </summary>
		public override void OnEnd ()
		{
			m_stopwatch.Stop ();

			if (m_dialogResult == DialogResult.DISPLAY) {
				CancelDialog ();
			}
		}

		public override void ButtonClicked (string buttonName)
		{
			base.ButtonClicked (buttonName);

			if (buttonName == "button1" || buttonName == "button2") {
				m_pressedButton = buttonName;

				m_stopwatch.Reset ();
				m_stopwatch.Start ();
				m_buttons [buttonName].Selected = true;
			} else if (buttonName == "button_cancel") {
				CancelDialog ();
			}
		}

		void CancelDialog ()
		{
			m_active = false;
			m_dialogResult = DialogResult.CANCEL;

			if (Cancel != null) {
				Cancel (this, null);
			}
		}

		void FinalizeResult ()
		{
			m_active = false;
			m_buttons [m_pressedButton].Selected = false;

			if (m_pressedButton == "button1") {
				m_dialogResult = DialogResult.BUTTON1;

				if (Button1Pressed != null) {
					Button1Pressed (this, null);
				}
			} else {
				m_dialogResult = DialogResult.BUTTON2;

				if (Button2Pressed != null) {
					Button2Pressed (this, null);
				}
			}
		}

		/// <summary>
		/// Must be called after Initialize, which creates the stopwatch.
		/// </summary>
		public void ShowDialog ()
		{
			m_dialogResult = DialogResult.DISPLAY;
			m_active = true;
			m_stopwatch.Stop ();
			m_buttons ["button1"].Selected = false;
			m_buttons ["button2"].Selected = false;
		}
	}
}
