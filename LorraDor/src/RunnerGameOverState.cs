/*
 * Game-over sub-state of RunnerState. On entry it banks the run's coins, distance and play time,
 * updates the casual high score, and shows a two-button dialog with the results. Initialize wires
 * the dialog buttons to RunnerState actions and must run before OnEnter.
 */
using System;
using SyveRa;

namespace LorraDor
{
       public class RunnerGameOverState : GameSubState
    {
        RunnerState m_level;

        [Inject]
        public ISysIndependent m_sysIndependent { protected get; set; }

        [Inject]
        public TwoButtonDialog m_dialog { protected get; set; }

        [Inject]
        public IGameTime m_gameTime { private get; set; }  

        [Inject]
        public RunnerPlayer m_player { private get; set; }

        [Inject]
        public FacebookManager m_facebookManager { private get; set; }

        [Inject]
        public ISystemInfo m_systemInfo { protected get; set; }

        [Inject]
        public DataProxy m_dataProxy { private get; set; }

        [Inject]
        public RunnerParameterProxy m_parameter { private get; set; }


        public override void Initialize(IGameState parent)
        {
            base.Initialize(parent);

             // The parent must be a RunnerState, or this cast throws.
             m_level = (RunnerState)parent;

             m_name = "GameOver";


            LayoutProfile config = m_contentLoader.LayoutProfile;
			
			m_dialog.Initialize(config.GetPage("runner_game_over"), config);
			
			// The first button closes the dialog and calls GoTeslamart, and the second restarts
			// the run. Cancel closes the dialog, disables the sub-state and deactivates the runner
			// state.
			m_dialog.Button1Pressed += delegate(object o, EventArgs e) 
			{

                m_level.PopMessageDialog();
				m_dialog.Active = false;
                m_level.GoTeslamart();
			};
			
			m_dialog.Button2Pressed += delegate(object o, EventArgs e) 
			{

                m_level.Restart();                
			};
			
			m_dialog.Cancel += delegate(object o, EventArgs e) 
			{
                m_level.PopMessageDialog();
                m_level.DisableSubState();
                m_level.Active = false;
                                           
			};
        
        }

        public override void OnEnter()
        {

            // Coins earned this run are the run total minus the stored count. The difference must
            // be taken before SetNumOfCoins below overwrites the stored value.
            int coins = m_level.NumOfCoins - m_dataProxy.GetNumOfCoins();
            m_dataProxy.AddRunnerTotalCoins(coins);
            m_dataProxy.AddRunnerTotalDistance(m_level.Distance);
            m_dataProxy.AddRunnerTotalPlaytime(m_gameTime.GetLevelTime());

            m_dataProxy.SetNumOfCoins(m_level.NumOfCoins);
            

            // The Best label reads the high score back after this call, so it already includes
            // this run.
            m_dataProxy.SetHighscoreCasual(m_level.Distance);

            ((TextPanel)m_dialog.Widgets["score"]).Text = "Distance: " +  m_level.Distance.ToString();
            ((TextPanel)m_dialog.Widgets["hiscore"]).Text = "Best: " + m_dataProxy.GetHighscoreCasual().ToString();
            ((TextPanel)m_dialog.Widgets["coin_count"]).Text = "Coins: " + m_level.NumOfCoins.ToString();

            m_dialog.ShowDialog();

            m_level.MessageDialogState = m_dialog;
            // Forces a full collection and waits for finalizers while the dialog is showing.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
        }

        public override void OnLeave()
        {
            base.OnLeave();
        }
    }
}
