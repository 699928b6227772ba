using Xunit;

namespace LorraDor.Tests
{
    /// <summary>
    /// TeslaMart: upgrades and consumables bought with coins at the runner parameters' prices (the SimpleDB
    /// stand-in's shipped TeslaRunnerParameter item: 150 for the first weapon or hitbox level, 150 more a level).
    /// </summary>
    public class TeslaMartTests
    {
        static bool InShop(HostRun run)
        {
            return RunnerSteps.InSub(run, "TeslaMart");
        }

        // from the runner's game over the shop opens; two taps on the hitbox upgrade buy it with coins:
        // its level rises, its price is taken, the ship's hitbox shrinks; the shop's button starts a new run
        [Fact]
        public void GameOverShopBuysHitboxUpgrade()
        {
            HostRun.DeleteSaveData();
            float radiusBefore = 0, radiusAfter = 0;
            int level = -1, coins = -1;
            bool playing = false;
            HostRun run = new HostRun(RunnerSteps.Flat(
                RunnerSteps.StartRun(),
                HostRun.Until(r => RunnerSteps.InSub(r, "GameOver"), 60000),
                "wait 300",
                HostRun.Do(r => r.Get<DataProxy>().SetNumOfCoins(500)),
                HostRun.Tap("button1"),
                HostRun.Until(InShop, 3000),
                "wait 300",
                HostRun.Do(r => radiusBefore = r.Get<RunnerPlayer>().CollisionRadius),
                HostRun.Tap("item_1"),
                "wait 400",
                HostRun.Tap("item_1"),
                "wait 400",
                HostRun.Do(r =>
                {
                    level = r.Get<DataProxy>().GetRunnerHitboxLevel();
                    coins = r.Get<DataProxy>().GetNumOfCoins();
                    radiusAfter = r.Get<RunnerPlayer>().CollisionRadius;
                }),
                HostRun.Tap("button1"),
                HostRun.Until(RunnerSteps.Playing, 3000),
                HostRun.Do(r => playing = RunnerSteps.Playing(r)),
                "quit"));

            Assert.Contains("event: TeslaMartDialogOpen", run.Output);
            Assert.Contains("event: HitboxLevelUp", run.Output);
            Assert.Equal(1, level);
            Assert.Equal(350, coins);
            Assert.True(radiusAfter < radiusBefore);
            Assert.True(playing, "no new run");
        }

        // prices come from the SimpleDB domain of the runner parameters and rise with the level; with too few
        // coins Buy opens Buy Coins and takes nothing
        [Fact]
        public void WeaponPriceFromParametersRisesAndTooFewCoinsOpenBuyCoins()
        {
            HostRun.DeleteSaveData();
            string priceShown = null;
            int level = -1, coins = -1;
            bool buyCoins = false;
            HostRun run = new HostRun(RunnerSteps.Flat(
                RunnerSteps.StartRun(),
                HostRun.Do(r => r.Get<DataProxy>().SetNumOfCoins(200)),
                HostRun.Do(r => r.Get<RunnerState>().GoTeslamart()),
                HostRun.Until(InShop, 3000),
                "wait 300",
                HostRun.Tap("buy_selected"),
                "wait 400",
                HostRun.Do(r =>
                {
                    priceShown = RunnerSteps.Text(r, "item_price");
                    level = r.Get<DataProxy>().GetRunnerShootLevel();
                    coins = r.Get<DataProxy>().GetNumOfCoins();
                }),
                HostRun.Tap("buy_selected"),
                "wait 400",
                HostRun.Do(r => buyCoins = HostRun.Top(r).Buttons.ContainsKey("buy_pack1")),
                "quit"));

            Assert.Equal(1, level);
            Assert.Equal(50, coins);
            Assert.Equal("Price: 300", priceShown);
            Assert.True(buyCoins, "Buy Coins did not open");
            Assert.Equal(1, run.Get<DataProxy>().GetRunnerShootLevel());
            Assert.Equal(50, run.Get<DataProxy>().GetNumOfCoins());
        }
    }
}
