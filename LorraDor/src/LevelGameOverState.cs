/*
 * Shows and handles the level's game-over dialog, which offers a paid continue, restart, cancel
 * and buying bills. Initialize must run first: it binds the dialog to the "arcade_game_over"
 * layout page, hooks the button and cancel handlers, and attaches the bill-buying sub-state.
 * OnEnter prices the next continue, adds the run's arcade stats and saves them, fills the labels,
 * shows the dialog and pauses game time. A paid continue deducts bills, increments the level's
 * Continues count (which raises the next price), then resumes game time and the level.
 */
using System;
using Microsoft.Xna.Framework.Input.Touch;
using SyveRa;

namespace LorraDor
{
    public class LevelGameOverState : GameSubState
    {
        /// <summary>
        /// Set in Initialize by casting the parent, so a parent that is not a LevelState throws
        /// InvalidCastException there.
        /// </summary>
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
        [Inject]
        public RunnerParameterProxy m_parameter { protected get; set; }
        [Inject]
        public BuyCoinsState m_buyCoinsState { private get; set; }

        public override void Initialize(IGameState parent)
        {
            base.Initialize(parent);

            this.m_level = (LevelState)parent;
            m_name = "GameOver";

            LayoutProfile layout = m_contentLoader.LayoutProfile;

            m_dialog.Initialize(layout.GetPage("arcade_game_over"), layout);
            m_dialog.ButtonPressed += ButtonPressed;
            // The dialog's cancel runs the same three teardown steps as the cancel and restart
            // buttons.
            m_dialog.Cancel += caption =>
            {
                m_level.PopMessageDialog();
                m_level.DisableSubState();
                m_level.Active = false;
            };

            // Registered on the dialog so ButtonPressed can open it with SetSubState("BuyCoins")
            // when bills run short or "buy_bills" is pressed.
            m_buyCoinsState.Initialize(m_dialog);
            m_dialog.AddSubState(m_buyCoinsState);
            // When the buying sub-state closes, the bill label is rebuilt from the stored count so
            // it shows any change made there.
            m_buyCoinsState.OnClose += () =>
            {
                ((TextPanel)m_dialog.Widgets["bill_count"]).Text = "Bills: " + m_dataProxy.GetNumOfBills();
            };

            m_dialog.EnableDialogBackground();

        }

        public void ButtonPressed(string button)
        {
            switch (button)
            {
                // Cancel and restart run identical steps here: pop the dialog, disable the
                // sub-state and deactivate the level.
                case "button_cancel":
                    m_level.PopMessageDialog();
                    m_level.DisableSubState();
                    m_level.Active = false;
                    break;
                case "button_continue":
                    int priceContinue = ContinueCost();
                    // A continue is granted only when the stored bills cover the price. Otherwise
                    // the dialog stays open and switches to the buying sub-state.
                    if (m_dataProxy.GetNumOfBills() >= priceContinue)
                    {
                        // The event is chosen by comparing the price with the three configured
                        // prices in order. If two tiers share a price, the first match wins: with
                        // PriceContinue1 equal to PriceContinue2, a second continue logs
                        // "ContinueOneUsed".
                        if (priceContinue == m_parameter.Data.PriceContinue1)
                            StatisticsTracker.LogEvent("ContinueOneUsed");
                        else if (priceContinue == m_parameter.Data.PriceContinue2)
                            StatisticsTracker.LogEvent("ContinueTwoUsed");
                        else if (priceContinue == m_parameter.Data.PriceContinue3)
                            StatisticsTracker.LogEvent("ContinueThreeUsed");
                        // A negative amount is passed to deduct the price.
                        m_dataProxy.AddBills(-priceContinue);
                        // Raising the count moves the next ContinueCost result to the next price
                        // tier.
                        m_level.Continues++;
                        m_level.DisableSubState();
                        m_level.PopMessageDialog();
                        m_dialog.Active = false;
                        // Resumes the game time that OnEnter paused.
                        m_gameTime.Continue();
                        m_level.Continue();
                    }
                    else
                    {
                        m_dialog.SetSubState("BuyCoins");
                    }
                    break;
                case "button_restart":
                    m_level.PopMessageDialog();
                    m_level.DisableSubState();
                    m_level.Active = false;
                    break;
                case "buy_bills":
                    m_dialog.SetSubState("BuyCoins");
                    break;
            }
        }

        /// <summary>
        /// Picks a price tier from the level's continue count: 0 gives PriceContinue1, 1 gives
        /// PriceContinue2, and 2 or more give PriceContinue3. A negative count also falls through
        /// to PriceContinue1.
        /// </summary>
        private int ContinueCost()
        {
            int priceContinue = m_parameter.Data.PriceContinue1;
            if (m_level.Continues == 1)
                priceContinue = m_parameter.Data.PriceContinue2;
            else if (m_level.Continues >= 2)
                priceContinue = m_parameter.Data.PriceContinue3;
            return priceContinue;
        }

        public override void OnEnter()
        {
            int priceContinue = ContinueCost();
            // Singular for exactly one bill: a price of 1 reads "Continue\nfor 1 Bill", and a
            // price of 3 reads "Continue\nfor 3 Bills".
            m_dialog.Buttons["button_continue"].Label = "Continue\nfor " + priceContinue + (priceContinue == 1 ? " Bill" : " Bills");

            // Stats are added and saved on every entry. The highscore is set before the labels are
            // built, so the "Highscore" label already includes this run's score.
            m_dataProxy.SetHighscoreArcade(m_scoring.TotalScore);
            m_dataProxy.AddArcadeTotalEnemies(m_scoring.TotalEnemiesKilled);
            m_dataProxy.AddArcadeTotalPlaytime(m_gameTime.GetLevelTime());
            m_dataProxy.AddArcadeTotalVoltage(m_scoring.TotalVoltageItems);
            m_dataProxy.SaveGameStats();

            ((TextPanel)m_dialog.Widgets["score"]).Text = "Score: " + m_scoring.TotalScore;
            ((TextPanel)m_dialog.Widgets["hiscore"]).Text = "Highscore: " + m_dataProxy.GetHighscoreArcade();
            ((TextPanel)m_dialog.Widgets["bill_count"]).Text = "Bills: " + m_dataProxy.GetNumOfBills();

            // The dialog is registered as the level's message dialog, which the teardown and
            // continue paths later pop. Time stays paused until a continue calls
            // m_gameTime.Continue.
            m_dialog.ShowDialog();
            m_level.MessageDialogState = m_dialog;
            m_gameTime.Pause();

            // A full collection and finalizer wait run while the game is paused behind the dialog.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

    }
}
