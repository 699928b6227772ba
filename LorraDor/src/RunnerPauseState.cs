/*
 * Provides a pause sub-state for the runner mode. On entry it stops game time, enables power save
 * and shows a two-button dialog. The dialog handlers, wired once in Initialize, decide how the
 * pause ends: Continue resumes play, and Quit or Cancel deactivates the runner.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using SyveRa;

namespace LorraDor
{	
	public class RunnerPauseState : GameSubState
	{
		private RunnerState m_level;
		
		[Inject]
		public ISysIndependent m_sysIndependent
		{
			protected get;
			set;
		}
		
		[Inject]
		public TwoButtonDialog m_dialog
		{
			protected get;
			set;
		}
		
		[Inject]
		public IGameTime m_gameTime
		{
			private get;
			set;
		}

		[Inject]
		public ISongManager m_songManager
		{
			private get;
			set;
		}

		
		public override void Initialize(IGameState parent)
		{
			base.Initialize(parent);
			// The parent must be a RunnerState, otherwise this cast throws.
			m_level = (RunnerState)parent;
			m_name = "Pause";
			
			// First throws InvalidOperationException if the layout profile lacks a
			// "dialog_2_button" page; the page must also hold "button1", "button2" and a TextPanel
			// "message_text".
			m_dialog.Initialize(m_contentLoader.LayoutProfile.Pages.First(p => p.Name == "dialog_2_button"), m_contentLoader.LayoutProfile);
			m_dialog.Buttons["button1"].Label = "Continue";
			m_dialog.Buttons["button2"].Label = "Quit";
			((TextPanel)m_dialog.Widgets["message_text"]).Text = "Game Paused";
			
			// Only Continue resumes game time and the song (paused when the app lost the screen); Quit
			// and Cancel leave time paused and deactivate the runner instead.
			m_dialog.Button1Pressed += delegate(object o, EventArgs e) 
			{
				m_gameTime.Continue();
				m_songManager.Resume();
				m_level.DisableSubState();
			};
			
			m_dialog.Button2Pressed += delegate(object o, EventArgs e) 
			{
				m_level.DisableSubState();
                // Cancel repeats these Quit steps exactly, so dismissing the dialog also
                // deactivates the runner.
                m_level.Active = false;
			};
			
			m_dialog.Cancel += delegate(object o, EventArgs e) 
			{
				m_level.DisableSubState();
                m_level.Active = false;
			};
		}
		
		public override void OnEnter()
		{
            m_gameTime.Pause();
			m_sysIndependent.EnablePowerSave();
			m_dialog.ShowDialog();
			m_level.MessageDialogState = m_dialog;
			
	        // This is a blocking full collection plus finalizer wait, run while game time is
	        // paused.
	        GC.Collect();
			GC.WaitForPendingFinalizers();
		}

	}
}
