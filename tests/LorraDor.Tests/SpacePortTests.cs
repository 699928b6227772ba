using System;
using SyveRa;
using Xunit;

namespace LorraDor.Tests
{
    /// <summary>
    /// The SpacePort, TeslaMart's ship button: ships bought with bills and selected.
    /// </summary>
    public class SpacePortTests
    {
        /// <summary>
        /// From the start into the runner, to its game over (set here rather than played to), then TeslaMart's
        /// SpacePort button.
        /// </summary>
        static object[] ToSpacePort(params object[] then)
        {
            object[] steps = { "wait 3000", HostRun.Tap("screen_casual"), "wait 3000",
                MenuSteps.Do(r => r.Get<RunnerState>().SetSubState("GameOver")), "wait 300",
                HostRun.Tap("button1"), "wait 500", HostRun.Tap("item_10"), "wait 500" };
            object[] all = new object[steps.Length + then.Length];
            steps.CopyTo(all, 0);
            then.CopyTo(all, steps.Length);
            return all;
        }

        // two taps buy the magnet ship for bills, Select selects it; the shield ship with too few bills opens Buy Coins
        [Fact]
        public void ShipBoughtWithBillsThenSelectedAndTooFewBillsOpensBuyCoins()
        {
            HostRun.DeleteSaveData();
            int price = 0;
            bool ownedBeforeSelect = false;
            int selectedBeforeSelect = -1;
            HostRun run = new HostRun(ToSpacePort(
                MenuSteps.Do(r =>
                {
                    price = r.Get<RunnerParameterProxy>().GetPriceOfExtraShip();
                    r.Get<DataProxy>().AddBills(price + 1);
                }),
                HostRun.Tap("magnet_ship"), "wait 400", HostRun.Tap("magnet_ship"), "wait 400",
                MenuSteps.Do(r =>
                {
                    ownedBeforeSelect = r.Get<DataProxy>().GetExtraShipMagnet();
                    selectedBeforeSelect = r.Get<DataProxy>().GetSelectedShip();
                }),
                HostRun.Tap("buy_selected"), "wait 400",
                HostRun.Tap("shield_ship"), "wait 400", HostRun.Tap("buy_selected"), "wait 400", "quit"));
            DataProxy data = run.Get<DataProxy>();
            Assert.Contains("event: SpacePortDialogOpen", run.Output);
            Assert.Contains("event: BuyMagneticShip", run.Output);
            Assert.True(ownedBeforeSelect);
            Assert.Equal(0, selectedBeforeSelect);
            Assert.Equal(1, data.GetSelectedShip());
            Assert.Equal(RunnerPlayer.ShipType.Magnet, run.Get<RunnerPlayer>().GetShipType());
            Assert.Equal(1, data.GetNumOfBills());
            Assert.False(data.GetExtraShipAutoShield());
            Assert.DoesNotContain("event: BuyShieldShip", run.Output);
            Assert.Contains("event: BuyCoinsDialogOpen", run.Output);
            Assert.True(((MenuPageState)MenuSteps.Top(run)).Buttons.ContainsKey("bill_pack1"));
        }

        // Buy on a reopened SpacePort acts on the standard ship it shows, not on the ship viewed before it closed
        [Fact]
        public void ReopenedSpacePortBuysNoHiddenShip()
        {
            HostRun.DeleteSaveData();
            int price = 0;
            HostRun run = new HostRun(ToSpacePort(
                MenuSteps.Do(r =>
                {
                    price = r.Get<RunnerParameterProxy>().GetPriceOfExtraShip();
                    r.Get<DataProxy>().AddBills(price);
                }),
                HostRun.Tap("magnet_ship"), "wait 400", HostRun.Tap("button1"), "wait 500",
                HostRun.Tap("item_10"), "wait 500", HostRun.Tap("buy_selected"), "wait 400", "quit"));
            Assert.False(run.Get<DataProxy>().GetExtraShipMagnet());
            Assert.Equal(price, run.Get<DataProxy>().GetNumOfBills());
            Assert.Equal(0, run.Get<DataProxy>().GetSelectedShip());
        }

        // an owned ship is selected again, not bought twice; the standard ship is always owned
        [Fact]
        public void OwnedShipIsOnlySelected()
        {
            HostRun.DeleteSaveData();
            int selectedShield = -1;
            HostRun run = new HostRun(ToSpacePort(
                MenuSteps.Do(r =>
                {
                    r.Get<DataProxy>().SetExtraShipAutoShield(true);
                    r.Get<DataProxy>().AddBills(3);
                }),
                HostRun.Tap("shield_ship"), "wait 400", HostRun.Tap("buy_selected"), "wait 400",
                MenuSteps.Do(r => selectedShield = r.Get<DataProxy>().GetSelectedShip()),
                HostRun.Tap("standard_ship"), "wait 400", HostRun.Tap("standard_ship"), "wait 400", "quit"));
            Assert.Equal(2, selectedShield);
            Assert.Equal(0, run.Get<DataProxy>().GetSelectedShip());
            Assert.Equal(3, run.Get<DataProxy>().GetNumOfBills());
            Assert.DoesNotContain("event: BuyShieldShip", run.Output);
        }
    }
}
