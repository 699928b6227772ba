/*
 * Runs the options dialog as a game substate. Initialize loads its layout, wires button and cancel
 * events, and nests a tutorial substate. OnEnter syncs the fullscreen button label with the saved
 * setting, shows the dialog and makes it the parent's message dialog. Button presses close the
 * dialog, toggle the saved SaveArea flag, open the tutorial, or open external pages in a browser.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SyveRa;
using LorraDor;

namespace LorraDor
{
	public class OptionsState : GameSubState
	{
		[Inject]
		public ISysIndependent  m_sysIndependent { protected get; set; }

		[Inject]
		public DialogBase m_dialog { protected get; set; }

		[Inject]
		public IGameTime m_gameTime { private get; set; }

		[Inject]
		public ISystemInfo m_systemInfo { private get; set; }
		
		[Inject]
		public IGameStateManager m_gameStateManager { private get; set; }

		[Inject]
		public ArcadeTutorialState m_tutorialState { private get; set; }
        
		[Inject]
		public DataProxy m_dataProxy { private get; set; }

		public override void Initialize(IGameState parent)
		{
			base.Initialize(parent);
			
			m_name = "Options";
			
			LayoutProfile profile = m_contentLoader.LayoutProfile;
			
			m_dialog.Initialize(profile.GetPage("dialog_options"), profile);
			m_dialog.ButtonPressed += ButtonPressed;
			// Cancel only deactivates the dialog; unlike the get-credits dialog, this class raises
			// no close event.
			m_dialog.Cancel += (string buttonName) =>
			{
				m_dialog.Active = false;
			};
            
			m_tutorialState.Initialize(m_dialog);
			m_dialog.AddSubState(m_tutorialState);			
		}

		public void ButtonPressed(string button)
		{
			switch (button)
			{				
			case "button_cancel":
				m_dialog.Active = false;
				break;

			case "button_fullscreen":
				// The toggle only acts when the GUI screen ratio is exactly 0.75; on any other
				// ratio the press does nothing.
				if(m_systemInfo.GuiScreenRatio() == 0.75f)
				{
					StatisticsTracker.LogEvent("FullscreenModeChanged");
					// The label shows the inverse of SaveArea: true shows Off, false shows On,
					// matching the label set in OnEnter.
					if(m_dataProxy.GetSaveArea() == true)
					{
						m_dataProxy.SetSaveArea(false);
						m_dialog.Buttons["button_fullscreen"].Label =  "On";
					}
					else
					{
						m_dataProxy.SetSaveArea(true);
						m_dialog.Buttons["button_fullscreen"].Label =  "Off";
					}				
				}
				break;

			case "button_tutorial":
				m_dialog.SetSubState("Tutorial");
				break;

			case "button_dalbeno":
				m_sysIndependent.OpenBrowser("http://www.studio.example");
				break;

			case "button_zenvebex":
				m_sysIndependent.OpenBrowser("http://www.films.example");
				break;

			case "button_facebook":
				// Facebook page
				string pageURI = "http://www.facebook.com/pages/ExampleStudio/100000000000000";
				m_sysIndependent.OpenBrowser(pageURI);
				break;
			}
		}

		public void OpenGetCreditsDialog()
		{
            
		}

		public override void OnEnter()
		{
			// Sets the label from the stored flag so the button is correct even if the setting
			// changed since the last visit.
			m_dialog.Buttons["button_fullscreen"].Label = (m_dataProxy.GetSaveArea()) ? "Off" : "On";
			m_dialog.ShowDialog();
			m_parentState.MessageDialogState = m_dialog;
		}

		public override void OnLeave()
		{
			base.OnLeave();
		}
	}
}
