using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using SyveRa;
using Xunit;
using static LorraDor.Tests.HostRun;

namespace LorraDor.Tests
{
    /// <summary>
    /// Steps shared by the runner and TeslaMart tests.
    /// </summary>
    static class RunnerSteps
    {
        /// <summary>
        /// The steps, with step lists taken apart.
        /// </summary>
        public static object[] Flat(params object[] steps)
        {
            List<object> all = new List<object>();
            foreach (object step in steps)
            {
                if (step is IEnumerable && !(step is string))
                {
                    all.AddRange(Flat(new List<object>((IEnumerable<object>)step).ToArray()));
                }
                else
                {
                    all.Add(step);
                }
            }
            return all.ToArray();
        }

        public static bool InSub(HostRun run, string subState)
        {
            return run.ActiveState is RunnerState && run.Get<RunnerState>().ActiveSubState == subState;
        }

        /// <summary>
        /// The run is loaded and plays, no dialog over it.
        /// </summary>
        public static bool Playing(HostRun run)
        {
            return run.ActiveState is RunnerState && run.Get<RunnerLoader>().Finished()
                && string.IsNullOrEmpty(run.Get<RunnerState>().ActiveSubState) && run.Get<RunnerState>().Distance > 0;
        }

        /// <summary>
        /// From the start: the menu, a tap on the casual console (a second one if the first only opened it),
        /// until the run plays.
        /// </summary>
        public static IEnumerable<object> StartRun()
        {
            yield return "wait 3000";
            yield return HostRun.Tap("screen_casual");
            yield return "wait 1500";
            yield return (Func<HostRun, string>)(run => run.ActiveState is RunnerState ? "wait 0" : HostRun.Tap("screen_casual")(run));
            foreach (object step in Until(Playing, 10000))
            {
                yield return step;
            }
        }

        public static string Text(HostRun run, string widget)
        {
            return ((TextPanel)Top(run).Widgets[widget]).Text;
        }

        public static object Private(object target, string member)
        {
            Type type = target.GetType();
            PropertyInfo property = type.GetProperty(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (property != null)
            {
                return property.GetGetMethod(true).Invoke(target, null);
            }
            return type.GetField(member, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }
    }

    /// <summary>
    /// Runner (casual) mode: the run, its boss attacks, game over, restart.
    /// </summary>
    public class RunnerTests
    {
        static bool Firing(HostRun run, Type module)
        {
            BulletManager bullets = run.Get<BulletManager>();
            foreach (object m in (IList)RunnerSteps.Private(bullets, "m_modules"))
            {
                if (m.GetType() == module && bullets.BulletCount > 0)
                {
                    return true;
                }
            }
            return false;
        }

        // the casual console starts a run; the ship shoots the rows and collects coins, a boss attack
        // comes (the ship is made untouchable for this part, the clock runs three times as fast); then it dies;
        // the game-over dialog shows distance, best and coins, which are saved; restart starts a new run
        [Fact]
        public void CasualRunEndsInGameOverThatSavesAndRestarts()
        {
            HostRun.DeleteSaveData();
            int distance = 0, coins = 0, restartedDistance = -1;
            bool bossCame = false;
            string[] texts = null;
            long savedBest = 0;
            int savedCoins = -1;
            HostRun run = new HostRun(RunnerSteps.Flat(
                RunnerSteps.StartRun(),
                Do(r =>
                {
                    r.Get<RunnerPlayer>().CollisionOff = true;
                    r.Get<IGameTime>().SetTimeScale(3);
                }),
                Until(r => (bossCame |= r.Get<BulletFactory>().Attack) && r.Get<RunnerState>().NumOfCoins > 0, 30000),
                Do(r =>
                {
                    r.Get<RunnerPlayer>().CollisionOff = false;
                    r.Get<IGameTime>().SetTimeScale(1);
                }),
                Until(r => RunnerSteps.InSub(r, "GameOver"), 60000),
                "wait 300",
                Do(r =>
                {
                    distance = r.Get<RunnerState>().Distance;
                    coins = r.Get<RunnerState>().NumOfCoins;
                    texts = new[] { RunnerSteps.Text(r, "score"), RunnerSteps.Text(r, "hiscore"), RunnerSteps.Text(r, "coin_count") };
                    savedBest = r.Get<DataProxy>().GetHighscoreCasual();
                    savedCoins = r.Get<DataProxy>().GetNumOfCoins();
                }),
                HostRun.Tap("button2"),
                Until(RunnerSteps.Playing, 5000),
                Do(r => restartedDistance = r.Get<RunnerState>().Distance),
                "quit"));

            Assert.Contains("event: StartSurvivalRun", run.Output);
            Assert.True(bossCame, "no boss attack");
            Assert.True(coins > 0, "no coin collected");
            Assert.Equal(new[] { "Distance: " + distance, "Best: " + distance, "Coins: " + coins }, texts);
            Assert.Equal(distance, savedBest);
            Assert.Equal(coins, savedCoins);
            Assert.InRange(restartedDistance, 1, distance - 1);
            Assert.False(run.Get<RunnerPlayer>().Dead);
        }

        // in the runner: the pause button during a speed-up (the clock runs faster) holds the level clock
        [Fact]
        public void PauseDuringSpeedUpHoldsTheClock()
        {
            List<float> clock = new List<float>();
            Func<HostRun, string> read = Do(r => clock.Add(r.Get<IGameTime>().GetLevelTime()));
            HostRun run = new HostRun(RunnerSteps.Flat(
                RunnerSteps.StartRun(),
                Do(r => r.Get<RunnerModeManager>().SpeedUpOn()),
                "wait 300", "tap 714 41", "wait 300", read, "wait 500", read, "quit"));
            Assert.True(RunnerSteps.InSub(run, "Pause"));
            Assert.Equal(clock[0], clock[1]);
        }

        // a run that ends below the best distance keeps the stored best; the dialog shows it
        [Fact]
        public void GameOverBelowTheBestKeepsTheBest()
        {
            HostRun.DeleteSaveData();
            string best = null;
            long savedBest = 0;
            HostRun run = new HostRun(RunnerSteps.Flat(
                RunnerSteps.StartRun(),
                Do(r => r.Get<DataProxy>().SetHighscoreCasual(900000)),
                Until(r => RunnerSteps.InSub(r, "GameOver"), 60000),
                "wait 300",
                Do(r =>
                {
                    best = RunnerSteps.Text(r, "hiscore");
                    savedBest = r.Get<DataProxy>().GetHighscoreCasual();
                }),
                "quit"));

            Assert.Equal("Best: 900000", best);
            Assert.Equal(900000, savedBest);
        }

        // with a deferred destruction in stock, the ship's death shows the second-chance button; a tap on it
        // spends the item and the ship flies on
        [Fact]
        public void DeathShowsTheSecondChanceButton()
        {
            HostRun.DeleteSaveData();
            HostRun run = new HostRun(RunnerSteps.Flat(
                RunnerSteps.StartRun(),
                Do(r => r.Get<DataProxy>().AddDeferred(1)),
                Until(r => r.Get<StockItemManager>().ShowEndItems, 60000),
                "wait 300",
                (Func<HostRun, string>)(r =>
                {
                    Microsoft.Xna.Framework.Vector2 button = r.Get<ISystemInfo>().GameCanvasToScreen(
                        (Microsoft.Xna.Framework.Vector2)RunnerSteps.Private(r.Get<StockItemManager>(), "m_itemButtonPositionCenter"));
                    return "tap " + (int)button.X + " " + (int)button.Y;
                }),
                "wait 300",
                "quit"));

            Assert.Equal(0, run.Get<DataProxy>().GetNumOfDeferred());
            Assert.True(run.Get<StockItemManager>().DeferredDeath);
            Assert.False(RunnerSteps.InSub(run, "GameOver"));
        }

        // the first stage's factory boss 1_1 fires its RapidBulletModule streams
        [Fact]
        public void FactoryBossFiresRapidBullets()
        {
            Assert.True(AttackerFires(typeof(BulletAttackFactoryLv1_1), typeof(RapidBulletModule), r => { }), "no rapid bullets");
        }

        // the last stage's mecha attack 3_1 fires its formula bullets (its bullet sequence must be active)
        [Fact]
        public void LastStageMechaAttackFiresBullets()
        {
            Assert.True(AttackerFires(typeof(BulletAttackMechaLv3_1), typeof(BulletFormulaModule), r =>
            {
                RunnerParameterProxy.AppParamter data = r.Get<RunnerParameterProxy>().Data;
                data.Level1Duration = 1;
                data.Level2Duration = 1;
            }), "no mecha bullets");
        }

        /// <summary>
        /// Starts a run with no hits, sets it up, lets the bullet factory attack until it picks the given attacker,
        /// and tells whether bullets of the given module fly within 3 s.
        /// </summary>
        static bool AttackerFires(Type attacker, Type module, Action<HostRun> setup)
        {
            HostRun.DeleteSaveData();
            bool firing = false;
            new HostRun(RunnerSteps.Flat(
                RunnerSteps.StartRun(),
                Do(r =>
                {
                    r.Get<RunnerPlayer>().CollisionOff = true;
                    setup(r);
                    BulletFactory factory = r.Get<BulletFactory>();
                    do
                    {
                        factory.DoAttack();
                    }
                    while (!attacker.IsInstanceOfType(RunnerSteps.Private(factory, "m_activeAttacker")));
                }),
                Until(r => Firing(r, module), 3000),
                Do(r => firing = Firing(r, module)),
                "quit"));
            return firing;
        }
    }
}
