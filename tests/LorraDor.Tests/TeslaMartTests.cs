using System.Threading;
using Amazon;
using Amazon.SimpleDB;
using Amazon.SimpleDB.Model;
using Xunit;

namespace LorraDor.Tests
{
    /// <summary>
    /// TeslaMart, job 11: upgrades and consumables bought with coins at the runner parameters' prices.
    /// </summary>
    public class TeslaMartTests
    {
        static bool InShop(HostRun run)
        {
            return RunnerSteps.InSub(run, "TeslaMart");
        }

        /// <summary>
        /// Stores runner parameters in the SimpleDB domain the game reads them from.
        /// </summary>
        static void PutParameters(params string[] nameValues)
        {
            AmazonSimpleDB sdb = AWSClientFactory.CreateAmazonSimpleDBClient("", "");
            ManualResetEvent done = new ManualResetEvent(false);
            sdb.OnSimpleDBResponse += (sender, args) => done.Set();
            PutAttributesRequest request = new PutAttributesRequest() { DomainName = "TeslaRunnerParameter", ItemName = "test" };
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                request.Attribute.Add(new ReplaceableAttribute().WithName(nameValues[i]).WithValue(nameValues[i + 1]).WithReplace(true));
            }
            sdb.PutAttributes(request);
            done.WaitOne(5000);
        }

        // job 11: from the runner's game over the shop opens; two taps on the hitbox upgrade buy it with coins:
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
            Assert.Equal(400, coins);
            Assert.True(radiusAfter < radiusBefore);
            Assert.True(playing, "no new run");
        }

        // prices come from the SimpleDB domain of the runner parameters and rise with the level; with too few
        // coins Buy opens Buy Coins and takes nothing
        [Fact]
        public void WeaponPriceFromParametersRisesAndTooFewCoinsOpenBuyCoins()
        {
            HostRun.DeleteSaveData();
            PutParameters("PriceWeaponLv1", "300", "PriceWeaponLvIncrease", "50");
            try
            {
                string priceShown = null;
                int level = -1, coins = -1;
                bool buyCoins = false;
                HostRun run = new HostRun(RunnerSteps.Flat(
                    RunnerSteps.StartRun(),
                    HostRun.Do(r => r.Get<DataProxy>().SetNumOfCoins(360)),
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
                Assert.Equal(60, coins);
                Assert.Equal("Price: 350", priceShown);
                Assert.True(buyCoins, "Buy Coins did not open");
                Assert.Equal(1, run.Get<DataProxy>().GetRunnerShootLevel());
                Assert.Equal(60, run.Get<DataProxy>().GetNumOfCoins());
            }
            finally
            {
                PutParameters("PriceWeaponLv1", "100", "PriceWeaponLvIncrease", "100");
            }
        }
    }
}
