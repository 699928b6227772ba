/*
 * Sub-state of a level that shows a one-button dialog before play begins. Initialize binds the
 * dialog to the "dialog_1_button" page of the layout profile and sets its label and message. The
 * button disables the sub-state and starts the level, while cancel disables the sub-state and
 * deactivates the level. OnEnter shows the dialog, hands it to the level as its message dialog and
 * forces a full collection.
 */
using System;
using System.Linq;
using SyveRa;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace LorraDor
{
    public class LevelWaitStartState : GameSubState
    {
        LevelState m_level;

        [Inject]
        public ISysIndependent m_sysIndependent
        {
            protected get;
            set;
        }
        [Inject]
        public OneButtonDialog m_dialog
        {
            protected get;
            set;
        }

        public override void Initialize(IGameState parent)
        {
            base.Initialize(parent);
            // The parent must be a LevelState, or this cast throws.
            m_level = (LevelState)parent;
            m_name = "WaitStart";
            LayoutProfile profile = m_contentLoader.LayoutProfile;

            // First throws if the profile has no page with that name.
            m_dialog.Initialize(profile.Pages.Where(p => p.Name == "dialog_1_button").First(), profile);

            // Initialize Content

            m_dialog.Buttons["button1"].Label = "Start";
            ((TextPanel)m_dialog.Widgets["message_text"]).Text = Extensions.Localize("Prepare for Battle");
            // The handlers are attached in Initialize, so calling Initialize twice attaches a
            // second pair and runs each action twice.
            m_dialog.Button1Pressed += (o, e) =>
            {
                m_level.DisableSubState();
                m_level.LevelStart();
            };
            m_dialog.Cancel += (o, e) =>
            {
                m_level.DisableSubState();
                m_level.Active = false;
            };
        }

        public override void OnEnter()
        {
            m_dialog.ShowDialog();
            m_level.MessageDialogState = m_dialog;
            // super expensive but.... screen transition happens
            GC.Collect();
            // Waiting lets finalizers queued by the collection finish before OnEnter returns.
            GC.WaitForPendingFinalizers();
        }

    }
}
