/*
 * Shows a game-complete dialog over its parent LevelState. Initialize takes the parent as the
 * level, builds the dialog from the "dialog_game_complete" layout page and wires its Cancel.
 * OnEnter stores the total score as the arcade highscore and saves game stats. It then shows the
 * dialog, registers it as the level's message dialog, pauses game time and forces a garbage
 * collection.
 */
using System;
using SyveRa;
using Microsoft.Xna.Framework;

namespace LorraDor
{
    public class GameCompleteScreenState : GameSubState
    {
        private LevelState m_level;

        [Inject]
        public ISysIndependent m_sysIndependent { protected get; set; }
        [Inject]
        public DialogBase m_dialog { protected get; set; }
        [Inject]
        public IGameTime m_gameTime { private get; set; }
        [Inject]
        public Player m_player { private get; set; }
        [Inject]
        public Scoring m_scoring { private get; set; }
        [Inject]
        public FacebookManager m_facebookManager { private get; set; }

        [Inject]
        public ISystemInfo m_systemInfo { protected get; set; }
        [Inject]
        public DataProxy m_dataProxy { private get; set; }

        public override void Initialize(IGameState parent)
        {
            base.Initialize(parent);

            // The cast throws if the parent is not a LevelState, so this sub-state can only be
            // attached to a level.
            m_level = (LevelState)parent;

            m_name = "GameComplete";

            LayoutProfile profile = m_contentLoader.LayoutProfile;
            m_dialog.Initialize(profile.GetPage("dialog_game_complete"), profile);

            // Cancelling takes three steps: the level drops its message dialog, disables this
            // sub-state and is marked inactive.
            m_dialog.Cancel += delegate(String name)
                                   {
                                       m_level.PopMessageDialog();
                                       m_level.DisableSubState();
                                       m_level.Active = false;
                                   };

        }

        public override void OnEnter() 
        {
            // The score is saved before the dialog appears, so leaving the screen cannot skip
            // saving; the level's statistics were already added by the level's finish screen.
            m_dataProxy.SetHighscoreArcade(m_scoring.TotalScore);
            m_dataProxy.SaveGameStats();
            m_dataProxy.SaveGameStats();

                m_dialog.ShowDialog();
                this.m_level.MessageDialogState = m_dialog;

                // Game time stays paused while the dialog is shown. The collection that follows
                // waits for pending finalizers before returning.
                m_gameTime.Pause();
                GC.Collect();
                GC.WaitForPendingFinalizers(); 
        }

        public override void OnLeave()
        {
            base.OnLeave();
        }
    }
}
