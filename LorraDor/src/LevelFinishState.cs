/*
 * Runs the end-of-level score screen as a substate of the level. On entry it computes three
 * bonuses and the final score, records play statistics through the data proxy, pauses game time
 * and shows the endscreen dialog. Each Update then reveals the dialog's rows one step per 600
 * units after the dialog appeared, with a sound on each new step. After the rows, it counts the
 * displayed total up from the starting score to the final score and writes that total into
 * Scoring. The confirm button either skips the animation or, once counting is done, moves on to
 * the next level.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using SyveRa;
using LorraDor;

namespace LorraDor
{
    public class LevelFinishState : GameSubState
    {
        LevelState m_level;

        int m_bulletScore;
        int m_voltageScore;
        int m_noMissScore;
        int m_startScore;
        int m_finalScore;

        /// <summary>
        /// Total game time when the dialog was shown; every reveal step and the count-up are
        /// measured from it.
        /// </summary>
        float m_showTime;

        /// <summary>
        /// Last phase a sound was played for; set to -1 on entry so the first Update already plays
        /// one.
        /// </summary>
        int m_prevPhase;

        /// <summary>
        /// Decides what the confirm button does: skip the animation while false, load the next
        /// level once true.
        /// </summary>
        bool m_finishedCounting;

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
        public ISoundManager m_soundManager { protected get; set; }

        [Inject]
		public DataProxy m_dataProxy { private get; set; }

        public override void Initialize(IGameState parent)
        {
            base.Initialize(parent);

            m_level = (LevelState) parent;

            m_name = "LevelFinish";

            LayoutProfile profile = this.m_contentLoader.LayoutProfile;

            m_dialog.Initialize(profile.Pages.First(p => p.Name == "dialog_endscreen"), profile);

            // Before counting ends, zeroing m_showTime measures the reveal from time zero instead,
            // so once total game time passes 5400 units the next Update jumps straight to the
            // finished count; a second press then loads the next level.
            m_dialog.ButtonPressed += delegate(string buttonName) {
                if (!m_finishedCounting) {
                    m_showTime = 0;
                } else {
                    m_level.TriggerLoadNextLevel();
                    m_dialog.Active = false;
                }
            };
            
            // Cancel skips the count-up entirely by writing the final score before leaving.
            m_dialog.Cancel += delegate(string buttonName) {
                m_scoring.TotalScore = m_finalScore;
                m_scoring.Update();

                m_level.TriggerLoadNextLevel();
                m_dialog.Active = false;
            }; 
        }

        public override void Update()
        {
            // All rows are hidden on every call and then re-enabled by phase, so what is visible
            // always follows the current elapsed time.
            base.Update();

            ((TextPanel) m_dialog.Widgets["label_bullets"]).Enable = false;
            ((TextPanel) m_dialog.Widgets["value_bullets"]).Enable = false;
            ((TextPanel) m_dialog.Widgets["value_bullets_score"]).Enable = false;

            ((TextPanel) m_dialog.Widgets["label_voltage"]).Enable = false;
            ((TextPanel) m_dialog.Widgets["value_voltage"]).Enable = false;
            ((TextPanel) m_dialog.Widgets["value_voltage_score"]).Enable = false;

            ((TextPanel) m_dialog.Widgets["label_nomiss"]).Enable = false;
            ((TextPanel) m_dialog.Widgets["value_nomiss"]).Enable = false;

            ((TextPanel) m_dialog.Widgets["label_score"]).Enable = false;
            ((TextPanel) m_dialog.Widgets["value_score"]).Enable = false;

            int unitTime = 600;

            // Example: 1500 units after the dialog appeared gives phase 2, which shows the bullet
            // row and its score; phases 1 to 6 each add one more part.
            int phase = (int)((m_gameTime.GetTotalGameTime() - m_showTime) / unitTime);
            if(m_prevPhase != phase) {
                m_prevPhase = phase;
                // Phases 0 to 5 each play the short bang once, and phase 6 starts the counting
                // sound; later phases play nothing.
                if( phase <= 5 ){m_soundManager.PlayEffect("sounds/score_bang_short");}
                else if(phase==6){m_soundManager.PlayEffect("sounds/score_counting");}
            }

            if( phase > 0 ) {
                ((TextPanel) m_dialog.Widgets["label_bullets"]).Enable = true;
                ((TextPanel) m_dialog.Widgets["value_bullets"]).Enable = true;
            }
            if (phase > 1) {
                ((TextPanel) m_dialog.Widgets["value_bullets_score"]).Enable = true;
            }
            if (phase > 2) {
                ((TextPanel) m_dialog.Widgets["label_voltage"]).Enable = true;
                ((TextPanel) m_dialog.Widgets["value_voltage"]).Enable = true;
            }
            if (phase > 3) {
                ((TextPanel) m_dialog.Widgets["value_voltage_score"]).Enable = true;
            }
            if (phase > 4) {
                ((TextPanel) m_dialog.Widgets["label_nomiss"]).Enable = true;
                ((TextPanel) m_dialog.Widgets["value_nomiss"]).Enable = true;
            }
            if (phase > 5) {
                ((TextPanel) m_dialog.Widgets["label_score"]).Enable = true;
                ((TextPanel) m_dialog.Widgets["value_score"]).Enable = true;

                // Counting starts 3600 units after the dialog appeared and lasts 1800; for example
                // 900 units in gives u = 0.5, so a start of 100000 and a final of 2106000 shows
                // 1103000.
                float countingTime = m_gameTime.GetTotalGameTime() - m_showTime - 6*unitTime;                
                float u = countingTime / 1800.0f;
                if ( u < 1.0f ) {
                    int score = m_startScore + (int) ((m_finalScore - m_startScore) * u);

                    ((TextPanel) m_dialog.Widgets["value_score"]).Text = score.ToString();
                    m_scoring.TotalScore = score;
                } else {
                    m_finishedCounting = true;

                    ((TextPanel) m_dialog.Widgets["value_score"]).Text = m_finalScore.ToString();
                    m_scoring.TotalScore = m_finalScore;
                }
            }
            m_scoring.Update();
        }

        public override void OnEnter()
        {
            m_prevPhase = -1;
            m_finishedCounting = false;

            m_startScore    = m_scoring.TotalScore;
            // Bonuses are 2000000 for finishing without a miss, plus 3000 per canceled bullet and
            // per voltage item; for example 12 bullets and 40 items give 36000 and 120000.
            m_noMissScore   = m_player.NoMiss ? 2000000 : 0;
            m_bulletScore   = m_scoring.TotalBulletsCanceled * 3000;
            m_voltageScore  = m_scoring.TotalVoltageItems * 3000;

            ((TextPanel) m_dialog.Widgets["value_bullets"]).Text        = m_scoring.TotalBulletsCanceled.ToString();
            ((TextPanel) m_dialog.Widgets["value_bullets_score"]).Text  = m_bulletScore.ToString();
            ((TextPanel) m_dialog.Widgets["value_voltage"]).Text        = m_scoring.TotalVoltageItems.ToString();
            ((TextPanel) m_dialog.Widgets["value_voltage_score"]).Text  = m_voltageScore.ToString();
            ((TextPanel) m_dialog.Widgets["value_nomiss"]).Text         = m_noMissScore.ToString();

            ((TextPanel) m_dialog.Widgets["value_score"]).Text          = m_scoring.TotalScore.ToString();

            // The total first shows the unchanged score; m_finalScore is the target the count-up
            // reaches and the value Cancel jumps to.
            m_finalScore = m_startScore + m_noMissScore + m_bulletScore + m_voltageScore;

			m_dataProxy.AddArcadeTotalEnemies(m_scoring.TotalEnemiesKilled);
			m_dataProxy.AddArcadeTotalPlaytime(m_gameTime.GetLevelTime());
			m_dataProxy.AddArcadeTotalVoltage(m_scoring.TotalVoltageItems);
            m_dataProxy.SaveGameStats();

            // Taken just before the dialog is shown so that phase 0 begins when it appears.
            m_showTime = m_gameTime.GetTotalGameTime();
            m_dialog.ShowDialog();

            m_level.MessageDialogState = m_dialog;

            m_gameTime.Pause();

            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
        }

        public override void OnLeave()
        {
            base.OnLeave();
        }
    }
}
