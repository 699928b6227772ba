/*
 * Drives arcade mode end to end: each test builds an ordered list of steps (strings such as wait,
 * tap, down, move, up, back, pause and resume, HostRun.Tap targets and Do callbacks), hands it to
 * Run, and asserts on what the callbacks copied out of the running game or on the returned
 * HostRun. StartArcade, TutorialPages and StartPlaying build on one another, so a test can begin
 * at the arcade dialog, after the tutorial, or in live play. Callbacks write into locals that the
 * asserts read only after Run returns, and many of those locals start at a value the matching
 * assert rejects. Run deletes save data and appends quit before each run.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using SyveRa;
using Xunit;
using static LorraDor.Tests.HostRun;

namespace LorraDor.Tests
{
    /// <summary>
    /// Arcade mode through the host. The levels (scripts/voltage*.xml) are 8 s long: a grunt flies
    /// down the ship's laser column at 0.2 s, a shooter at the left fires aimed bullets at 0.6, 3.0 and 5.4 s,
    /// the boss comes at 2 s with its bar and rings of bullets.
    /// </summary>
    public class ArcadeTests
    {
        // ---- steps ----

        /// <summary>
        /// Until, then a moment for the dialog that just opened to take taps.
        /// </summary>
        static IEnumerable<object> UntilShown(Func<HostRun, bool> condition, int maxMs)
        {
            foreach (object step in Until(condition, maxMs))
            {
                yield return step;
            }
            // Callers use this form when a tap comes next; plain Until is used where only state is
            // read or raw touches follow.
            yield return "wait 300";
        }

        static LevelState Level(HostRun run)
        {
            return run.Get<LevelState>();
        }

        static bool InSub(HostRun run, string subState)
        {
            // The ActiveState check short-circuits, so Level is not read while the menu or another
            // state is on top; a null sub-state compared with subState is simply false.
            return run.ActiveState is LevelState && Level(run).ActiveSubState == subState;
        }

        static string SubOf(IGameState state)
        {
            // A null state gives null, so a later Assert.Null passes both when the dialog is gone
            // and when it has no sub-state.
            return state == null ? null : ((GameState)state).ActiveSubState;
        }

        /// <summary>
        /// From the start to the opened arcade dialog and its start button.
        /// </summary>
        static List<object> StartArcade()
        {
            // Runs in order: a 3 s wait, two taps on screen_arcade 1.5 s apart, 0.5 s, then
            // button_start. StartSpendsCreditAndLoadsLevelOne and
            // StartWithoutCreditOpensGetCreditsInstead repeat this prefix inline so they can put a
            // Do before the start tap.
            List<object> steps = new List<object> { "wait 3000", HostRun.Tap("screen_arcade"), "wait 1500", HostRun.Tap("screen_arcade"), "wait 500", HostRun.Tap("button_start") };
            // Either sub-state ends the wait: the tutorial shows on a first arcade start,
            // WaitStart on later ones.
            steps.AddRange(UntilShown(run => InSub(run, "Tutorial") || InSub(run, "WaitStart"), 8000));
            return steps;
        }

        /// <summary>
        /// Through the tutorial (first start) and "Prepare for Battle" into play.
        /// </summary>
        static List<object> StartPlaying()
        {
            List<object> steps = StartArcade();
            steps.AddRange(TutorialPages());
            // button1 on the WaitStart dialog begins play; a null sub-state then means no dialog
            // is left over the level.
            steps.Add(HostRun.Tap("button1"));
            steps.AddRange(Until(run => Level(run).ActiveSubState == null, 1000));
            return steps;
        }

        static List<object> TutorialPages()
        {
            // Each tap at (384, 500) turns one tutorial page; the same four taps also close the
            // tutorial opened from Options in TutorialOnFirstStartAndFromOptions.
            List<object> steps = new List<object> { "tap 384 500", "tap 384 500", "tap 384 500", "tap 384 500" };
            steps.AddRange(UntilShown(run => InSub(run, "WaitStart"), 2000));
            return steps;
        }

        /// <summary>
        /// The second-finger action: a second finger touches while the first flies the ship.
        /// </summary>
        static IEnumerable<object> SecondFinger()
        {
            // An unnumbered finger goes down on the ship's row at y 870, finger 2 goes down and up
            // at y 600 while it is held, and the first finger lifts last.
            // BurstNeedsAChargeAndEndsAfterItsDuration shows this starts a burst only while the
            // meter is charged.
            return new object[] { "down 384 870", "down 384 600 2", "up 384 600 2", "up 384 870" };
        }

        static HostRun Run(List<object> steps)
        {
            // The first-start tutorial and the highscore checks rely on this deletion;
            // GameOverOffersContinueAndQuitKeepsHighscore builds its second HostRun directly so
            // the saved highscore survives.
            HostRun.DeleteSaveData();
            steps.Add("quit");
            // The asserts read the locals right after this returns, so every step, quit included,
            // has run by then.
            return new HostRun(steps.ToArray());
        }

        // ---- one test per job ----

        // start an arcade game
        [Fact]
        public void StartSpendsCreditAndLoadsLevelOne()
        {
            // Starting values fail the asserts if a callback never ran: credits of -1 expects -2
            // against -1, true fails Assert.False, and a clock of -1 fails the check for over 100.
            int credits = -1, creditsAfter = -1;
            string firstSub = null, message = null, file = null;
            bool firstStartAfter = true;
            float clock = -1;
            // Credits are read just before button_start, so the comparison isolates the one credit
            // the start spends.
            List<object> steps = new List<object> { "wait 3000", HostRun.Tap("screen_arcade"), "wait 1500", HostRun.Tap("screen_arcade"), "wait 500",
                Do(run => credits = run.Get<DataProxy>().GetNumOfCredits()), HostRun.Tap("button_start") };
            steps.AddRange(UntilShown(run => InSub(run, "Tutorial"), 8000));
            steps.Add(Do(run =>
            {
                firstSub = Level(run).ActiveSubState;
                creditsAfter = run.Get<DataProxy>().GetNumOfCredits();
                file = Level(run).LevelFilename;
                // Read while the tutorial is still showing: the first-start flag must already be
                // cleared.
                firstStartAfter = run.Get<DataProxy>().GetArcadeFirstStart();
            }));
            steps.AddRange(TutorialPages());
            // The casts assume the WaitStart dialog is a MenuPageState whose message_text widget
            // is a TextPanel; any other dialog throws InvalidCastException in the callback.
            steps.Add(Do(run => message = ((TextPanel)((MenuPageState)Level(run).MessageDialogState).Widgets["message_text"]).Text));
            steps.Add(HostRun.Tap("button1"));
            steps.Add("wait 500");
            // The level clock is in milliseconds (compare the 2000 ms burst below), so 500 ms of
            // play should give well over 100.
            steps.Add(Do(run => clock = run.Get<IGameTime>().GetLevelTime()));
            HostRun done = Run(steps);

            Assert.Equal(credits - 1, creditsAfter);
            // Later levels load from voltage_lv_2 and voltage_lv_3, as
            // FinishedLevelsLoadTheNextAndEndInGameComplete records.
            Assert.Equal("scripts/voltage.xml", file);
            Assert.Contains("event: StartArcadeLevel1", done.Output);
            Assert.Equal("Tutorial", firstSub);
            Assert.False(firstStartAfter);
            Assert.Contains("Prepare for Battle", message);
            Assert.True(clock > 100, "level clock " + clock);
        }

        // play a level: fly, laser, voltage burst, get hit, respawn, boss
        [Fact]
        public void PlayMovesShootsBurstsDiesAndRespawns()
        {
            float draggedX = 0, backX = 0;
            int multiplier = 0, canceled = 0, lives = 0;
            // Both start at Shoot, which their asserts reject, so they pass only if the callbacks
            // read Voltage and Dead.
            AttackState burst = AttackState.Shoot, afterHit = AttackState.Shoot;
            bool bossBar = false, respawned = false;
            List<object> steps = StartPlaying();
            // A 134 px drag left from x 384 must leave the ship's X below 0.4, and dragging back
            // to 384 must put it between 0.45 and 0.55, so X is read as a fraction of the screen
            // width.
            steps.AddRange(new object[] { "down 384 870", "move 384 870", "move 250 870",
                Do(run => draggedX = run.Get<Player>().GetPosition().X), "move 384 870", "up 384 870",
                Do(run => backX = run.Get<Player>().GetPosition().X) });
            // the shooter's first aimed bullets are on screen: the burst turns them into multipliers
            steps.AddRange(Until(run => run.Get<BulletManager>().BulletCount > 0, 2000));
            // Running the burst only once bullets exist is what makes canceled nonzero.
            steps.AddRange(SecondFinger());
            steps.Add(Do(run =>
            {
                burst = run.Get<AttackStateManager>().AttackState;
                multiplier = run.Get<Scoring>().MultiplierCount;
                canceled = run.Get<Scoring>().TotalBulletsCanceled;
            }));
            steps.AddRange(Until(run => Level(run).EndBossPhase, 3000));
            steps.Add(Do(run => bossBar = run.Get<HudRenderer>().BossBattle));
            // Fresh lives are 2, as PaidContinueTakesBillsAndGivesFreshLives asserts, so Lives
            // below 2 means the first hit; no dodging is scripted.
            steps.AddRange(Until(run => run.Get<Player>().Lives < 2, 5000));
            steps.Add(Do(run =>
            {
                lives = run.Get<Player>().Lives;
                afterHit = run.Get<AttackStateManager>().AttackState;
            }));
            steps.AddRange(Until(run => run.Get<Player>().Respawn, 2500));
            // Respawn alone is not enough: the attack state must also be back at Shoot after Dead.
            steps.Add(Do(run => respawned = run.Get<Player>().Respawn && run.Get<AttackStateManager>().AttackState == AttackState.Shoot));
            HostRun done = Run(steps);

            Assert.True(draggedX < 0.4f, "dragged to " + draggedX);
            Assert.InRange(backX, 0.45f, 0.55f);
            Assert.Equal(AttackState.Voltage, burst);
            Assert.True(canceled > 0);
            // Each canceled bullet adds one to a multiplier that starts at 1: 3 canceled bullets
            // give 4.
            Assert.Equal(1 + canceled, multiplier);
            Scoring scoring = done.Get<Scoring>();
            Assert.True(scoring.TotalEnemiesKilled >= 1);
            Assert.True(scoring.TotalScore > 0);
            Assert.True(scoring.TotalVoltageItems > 0);
            Assert.Equal(1, lives);
            Assert.Equal(AttackState.Dead, afterHit);
            Assert.True(bossBar);
            Assert.True(respawned);
        }

        // finish the levels, the next ones load, then the game-complete screen
        [Fact]
        public void FinishedLevelsLoadTheNextAndEndInGameComplete()
        {
            List<string> files = new List<string>();
            // The two enemy totals start unequal, -1 and -2, so the equality assert fails if
            // either read is missing.
            long highscore = -1, enemiesAtFinish = -1, enemiesAtComplete = -2;
            int score = -1;
            List<object> steps = StartPlaying();
            // no hits, so the run lasts through the three levels
            steps.Add(Do(run => run.Get<ISystemInfo>().CollisionOff = true));
            // Each pass waits for LevelFinish (levels last 8 s, the wait allows 10), records the
            // level file and the running enemy total, then taps through.
            for (int level = 1; level <= 3; level++)
            {
                steps.AddRange(UntilShown(run => InSub(run, "LevelFinish"), 10000));
                // enemiesAtFinish is overwritten on each pass, so the assert compares the total at
                // the third finish with the one on GameComplete.
                steps.Add(Do(run => { files.Add(Level(run).LevelFilename); enemiesAtFinish = run.Get<DataProxy>().GetArcadeTotalEnemies(); }));
                // the first press ends the counting, the second goes on
                steps.AddRange(new object[] { HostRun.Tap("button1"), "wait 300", HostRun.Tap("button1") });
                // After the third level no WaitStart comes, so the loop ends and GameComplete is
                // awaited.
                if (level < 3)
                {
                    steps.AddRange(UntilShown(run => InSub(run, "WaitStart"), 8000));
                    steps.Add(HostRun.Tap("button1"));
                }
            }
            steps.AddRange(UntilShown(run => InSub(run, "GameComplete"), 2000));
            steps.Add(Do(run =>
            {
                score = run.Get<Scoring>().TotalScore;
                highscore = run.Get<DataProxy>().GetHighscoreArcade();
                enemiesAtComplete = run.Get<DataProxy>().GetArcadeTotalEnemies();
            }));
            steps.Add(HostRun.Tap("button_cancel"));
            steps.Add("wait 500");
            HostRun done = Run(steps);

            Assert.Equal(new[] { "scripts/voltage.xml", "scripts/voltage_lv_2.xml", "scripts/voltage_lv_3.xml" }, files);
            // Only the third level's start event is checked here; the recorded file names cover
            // the earlier loads.
            Assert.Contains("event: StartArcadeLevel3", done.Output);
            // three no-miss bonuses
            Assert.True(score >= 6000000, "score " + score);
            // The score equals the stored highscore because save data was deleted first, leaving
            // this run's score as the only one.
            Assert.Equal(score, highscore);
            Assert.Equal(enemiesAtFinish, enemiesAtComplete);
            Assert.IsType<MenuState>(done.ActiveState);
        }

        // game over, continue offered for bills, quit keeps the highscore
        [Fact]
        public void GameOverOffersContinueAndQuitKeepsHighscore()
        {
            string label = null;
            bool shop = false;
            int score = -1;
            List<object> steps = StartPlaying();
            // No input follows StartPlaying, so the ship keeps getting hit until GameOver.
            steps.AddRange(UntilShown(run => InSub(run, "GameOver"), 10000));
            steps.Add(Do(run =>
            {
                score = run.Get<Scoring>().TotalScore;
                // The label is read before any tap and must name the price, 1 Bill.
                label = ((MenuPageState)Level(run).MessageDialogState).Buttons["button_continue"].Label;
            }));
            // no bills: continue opens the shop
            steps.Add(HostRun.Tap("button_continue"));
            steps.Add("wait 300");
            // Finding bill_pack1 among the buttons of the page Top returns is taken as the shop
            // being open.
            steps.Add(Do(run => shop = Top(run).Buttons.ContainsKey("bill_pack1")));
            // back leaves the shop, so button_cancel reaches the GameOver dialog again.
            steps.Add("back");
            steps.Add(HostRun.Tap("button_cancel"));
            steps.AddRange(Until(run => run.ActiveState is MenuState, 2000));
            Run(steps);
            // This run skips Run, so save data from the first run survives and its arcade
            // highscore is read back after a 3 s start.
            HostRun next = new HostRun("wait 3000", "quit");

            Assert.Contains("1 Bill", label);
            Assert.True(shop);
            Assert.True(score > 0);
            Assert.Equal(score, next.Get<DataProxy>().GetHighscoreArcade());
        }

        // pause by the button (right after a drag), Back and focus loss stops the level clock; continue restarts
        // it and the song; Back on the dialog leaves to the menu, and the app stays
        [Fact]
        public void PauseStopsAndContinueRestartsTheLevelClock()
        {
            List<float> paused = new List<float>();
            List<string> subs = new List<string>();
            List<string> songs = new List<string>();
            float resumedFrom = 0, resumedTo = 0;
            // One callback is reused six times, so the paused pairs are 0 and 1 (pause button), 2
            // and 3 (back key), 4 and 5 (app pause and resume).
            Func<HostRun, string> clockIn = Do(run => { subs.Add(Level(run).ActiveSubState); paused.Add(run.Get<IGameTime>().GetLevelTime()); });
            List<object> steps = StartPlaying();
            // tap 714 41 comes straight after the drag's up; each pause is read twice, 300 or 400
            // ms apart, and the song state is read just before and after button1 continues.
            steps.AddRange(new object[] {
                "down 384 870", "move 300 870", "up 300 870", "tap 714 41", "wait 300", clockIn, "wait 400", clockIn, HostRun.Tap("button1"), "wait 400",
                Do(run => resumedFrom = run.Get<IGameTime>().GetLevelTime()), "wait 300",
                Do(run => resumedTo = run.Get<IGameTime>().GetLevelTime()),
                "back", "wait 300", clockIn, "wait 300", clockIn, HostRun.Tap("button1"), "wait 300",
                "pause", "wait 100", "resume",
                "wait 300", clockIn, "wait 300", clockIn, Do(run => songs.Add(SongState())), HostRun.Tap("button1"), "wait 300",
                Do(run => songs.Add(SongState())), "back", "wait 300", "back", "wait 500" });
            HostRun done = Run(steps);

            Assert.Equal(new[] { "Pause", "Pause", "Pause", "Pause", "Pause", "Pause" }, subs);
            Assert.Equal(paused[0], paused[1]);
            Assert.Equal(paused[2], paused[3]);
            Assert.Equal(paused[4], paused[5]);
            // The reads span a 300 ms wait, so more than 200 ms shows the clock running again,
            // with room for frame timing.
            Assert.True(resumedTo > resumedFrom + 200, resumedFrom + " to " + resumedTo);
            // The song is Paused while the focus-loss dialog is up and Playing once button1
            // continues.
            Assert.Equal(new[] { "Paused", "Playing" }, songs);
            Assert.IsType<MenuState>(done.ActiveState);
            Assert.False(((AndroidGameActivity)done.Activity).Game.ExitRequested);
        }

        // the tutorial on the first start leads into the level; Options shows it again
        [Fact]
        public void TutorialOnFirstStartAndFromOptions()
        {
            // optionsAfter starts at a non-null value so Assert.Null fails if its read never ran.
            string second = null, options = null, optionsAfter = "?";
            List<object> steps = StartArcade();
            steps.AddRange(TutorialPages());
            // leave the level from "Prepare for Battle" and start again: no tutorial now
            steps.Add(HostRun.Tap("button_cancel"));
            // The menu with no sub-state means no dialog is left over it before the next tap.
            steps.AddRange(UntilShown(run => run.ActiveState is MenuState && SubOf(run.ActiveState) == null, 3000));
            // Only one screen_arcade tap here, where StartArcade makes two from the start.
            steps.Add(HostRun.Tap("screen_arcade"));
            steps.Add("wait 500");
            steps.Add(HostRun.Tap("button_start"));
            steps.AddRange(UntilShown(run => InSub(run, "Tutorial") || InSub(run, "WaitStart"), 8000));
            // Should be WaitStart: the first start already cleared the first-start flag.
            steps.Add(Do(run => second = Level(run).ActiveSubState));
            steps.Add(HostRun.Tap("button_cancel"));
            steps.AddRange(UntilShown(run => run.ActiveState is MenuState && SubOf(run.ActiveState) == null, 3000));
            steps.Add(HostRun.Tap("button_settings"));
            steps.Add("wait 300");
            steps.Add(HostRun.Tap("button_tutorial"));
            steps.Add("wait 400");
            // From Options the tutorial opens as the Tutorial sub-state of the active state's
            // message dialog.
            steps.Add(Do(run => options = SubOf(run.ActiveState.MessageDialogState)));
            steps.AddRange(new object[] { "tap 384 500", "tap 384 500", "tap 384 500", "tap 384 500" });
            steps.Add(Do(run => optionsAfter = SubOf(run.ActiveState.MessageDialogState)));
            Run(steps);

            Assert.Equal("WaitStart", second);
            Assert.Equal("Tutorial", options);
            Assert.Null(optionsAfter);
        }

        // ---- rules ----

        [Fact]
        public void StartWithoutCreditOpensGetCreditsInstead()
        {
            string sub = null;
            List<object> steps = new List<object> { "wait 3000", HostRun.Tap("screen_arcade"), "wait 1500", HostRun.Tap("screen_arcade"), "wait 500",
                Do(run => { DataProxy data = run.Get<DataProxy>(); while (data.GetNumOfCredits() > 0) data.SpendCredit(); }),
                HostRun.Tap("button_start"), "wait 300", Do(run => sub = SubOf(run.ActiveState.MessageDialogState)) };
            HostRun done = Run(steps);

            Assert.Equal("GetCredits", sub);
            Assert.IsType<MenuState>(done.ActiveState);
            // The missing start event confirms no level began.
            Assert.DoesNotContain("StartArcadeLevel1", done.Output);
        }

        [Fact]
        public void PaidContinueTakesBillsAndGivesFreshLives()
        {
            int bills = -1, lives = -1, continues = -1;
            bool clockRuns = false;
            List<object> steps = StartPlaying();
            steps.AddRange(UntilShown(run => InSub(run, "GameOver"), 10000));
            // Bills are added only once GameOver shows, so the continue finds them and spends one:
            // 2 - 1 leaves 1.
            steps.Add(Do(run => run.Get<DataProxy>().AddBills(2)));
            steps.Add(HostRun.Tap("button_continue"));
            steps.Add("wait 400");
            steps.Add(Do(run =>
            {
                bills = run.Get<DataProxy>().GetNumOfBills();
                lives = run.Get<Player>().Lives;
                continues = Level(run).Continues;
                // Needs both: no dialog over the level and a game clock that is not paused.
                clockRuns = Level(run).ActiveSubState == null && !run.Get<IGameTime>().IsPaused();
            }));
            Run(steps);

            Assert.Equal(1, bills);
            // A continue restores the starting 2 lives, and Continues counts 1.
            Assert.Equal(2, lives);
            Assert.Equal(1, continues);
            Assert.True(clockRuns);
        }

        [Fact]
        public void BurstNeedsAChargeAndEndsAfterItsDuration()
        {
            AttackState first = AttackState.Shoot, second = AttackState.Voltage;
            float start = 0, end = 0;
            int meter = -1;
            List<object> steps = StartPlaying();
            steps.AddRange(SecondFinger());
            // start is read right after the burst begins, so end - start measures how long Voltage
            // lasted.
            steps.Add(Do(run => { first = run.Get<AttackStateManager>().AttackState; start = run.Get<IGameTime>().GetLevelTime(); }));
            // 3000 ms bounds the 2000 ms burst with room to spare.
            steps.AddRange(Until(run => run.Get<AttackStateManager>().AttackState != AttackState.Voltage, 3000));
            steps.Add(Do(run => { end = run.Get<IGameTime>().GetLevelTime(); meter = run.Get<Scoring>().SumCollectedVoltage; }));
            steps.AddRange(SecondFinger());
            steps.Add(Do(run => second = run.Get<AttackStateManager>().AttackState));
            Run(steps);

            Assert.Equal(AttackState.Voltage, first);
            // voltageDuration is 2000 ms of level time
            Assert.InRange(end - start, 1900, 2400);
            // A meter below 100 is taken as spent, and that is why the second SecondFinger leaves
            // the state at Shoot.
            Assert.True(meter < 100, "meter " + meter);
            Assert.Equal(AttackState.Shoot, second);
        }

        [Fact]
        public void KilledBossEndsTheLevelBeforeItsTime()
        {
            bool killed = false;
            float finishedAt = 0;
            List<object> steps = StartPlaying();
            // the ship is back from its first hit and the boss is on screen
            steps.AddRange(Until(run => run.Get<IGameTime>().GetLevelTime() > 2900 && run.Get<AttackStateManager>().AttackState == AttackState.Shoot, 5000));
            steps.AddRange(SecondFinger());
            // 9000 ms covers the whole 8 s level, so the wait ends whether or not the boss dies;
            // finishedAt tells the two apart.
            steps.AddRange(Until(run => InSub(run, "LevelFinish"), 9000));
            steps.Add(Do(run => { killed = Level(run).EndBossKilled; finishedAt = run.Get<IGameTime>().GetLevelTime(); }));
            Run(steps);

            Assert.True(killed);
            // the level's sequences run to 8 s; a dead boss ends it 3 s after the kill
            Assert.True(finishedAt < 7900, "finished at " + finishedAt);
        }
    }
}
