/*
 * Each test starts from deleted save data, drives the game with a HostRun script of taps and
 * waits, and uses MenuSteps.Do steps to set or read DataProxy while the game runs. The locals the
 * lambdas fill are declared before the run because the whole script runs inside the HostRun
 * constructor. The tests then assert credit and bill counts, printed output, and the regeneration
 * start time.
 */
using System;
using SyveRa;
using Xunit;

namespace LorraDor.Tests
{
    /// <summary>
    /// Arcade credits, from dialog_play_arcade: Get Credits (bills for credits, invites, shop) and regeneration.
    /// </summary>
    public class CreditsTests
    {
        // Get Credits trades a bill for five credits, invites friends, and with no bill left opens the shop
        [Fact]
        public void GetCreditsTradesBillInvitesAndOpensShop()
        {
            HostRun.DeleteSaveData();
            GraphServer.GraphApiServer graph = MenuSteps.StartGraph();
            int credits = 0;
            // Starting at -1 means that if the reading step never runs, the zero-bill assert fails
            // instead of passing on a default.
            int bills = -1;
            HostRun run;
            try
            {
                // The bill is added after the first arcade tap, so the dialog opened by the second
                // tap sees it. Credits are read before the friends and shop steps, so that count
                // reflects only the trade.
                run = new HostRun("wait 3000", HostRun.Tap("button_facebook"), "wait 3000",
                    HostRun.Tap("screen_arcade"), "wait 1000", MenuSteps.Do(r => r.Get<DataProxy>().AddBills(1)),
                    HostRun.Tap("screen_arcade"), "wait 300", HostRun.Tap("buy_credits"), "wait 400",
                    HostRun.Tap("buy_credits"), "wait 400",
                    MenuSteps.Do(r =>
                    {
                        credits = r.Get<DataProxy>().GetNumOfCredits();
                        bills = r.Get<DataProxy>().GetNumOfBills();
                    }),
                    HostRun.Tap("button_friends"), "wait 1000",
                    HostRun.Tap("buy_credits"), "wait 400", "quit");
            }
            finally
            {
                MenuSteps.StopGraph(graph);
            }
            // The 25 credits held before the trade plus five for the one bill give 30.
            Assert.Equal(25 + 5, credits);
            Assert.Equal(0, bills);
            Assert.Contains("WebDialog apprequests", run.Output);
            Assert.Contains("event: BuyCoinsDialogOpen", run.Output);
            Assert.True(((MenuPageState)MenuSteps.Top(run)).Buttons.ContainsKey("buy_pack1"));
            // The count is still 30 after inviting and opening the shop, so neither step adds
            // credits.
            Assert.Equal(30, run.Get<DataProxy>().GetNumOfCredits());
        }

        // without a credit, Start opens Get Credits and starts nothing
        [Fact]
        public void StartWithoutCreditOpensGetCredits()
        {
            HostRun.DeleteSaveData();
            // Adding the negative of the current count brings the stock to exactly zero, whatever
            // a fresh save holds.
            HostRun run = new HostRun("wait 3000", HostRun.Tap("screen_arcade"), "wait 1000",
                MenuSteps.Do(r => r.Get<DataProxy>().AddCredits(-r.Get<DataProxy>().GetNumOfCredits())),
                HostRun.Tap("screen_arcade"), "wait 300", HostRun.Tap("button_start"), "wait 400", "quit");
            // The game stays in MenuState, meaning Start launched no run.
            Assert.IsType<MenuState>(run.ActiveState);
            Assert.True(((MenuPageState)MenuSteps.Top(run)).Buttons.ContainsKey("buy_bills"));
            Assert.Equal(0, run.Get<DataProxy>().GetNumOfCredits());
        }

        // spending the fifth credit starts the regeneration clock
        [Fact]
        public void SpendingDownToFourStartsTheClock()
        {
            HostRun.DeleteSaveData();
            // This is reset inside the step, just before Start, which narrows the window the clock
            // must fall in.
            DateTime before = DateTime.Now;
            HostRun run = new HostRun("wait 3000", HostRun.Tap("screen_arcade"), "wait 1000",
                MenuSteps.Do(r =>
                {
                    DataProxy data = r.Get<DataProxy>();
                    data.AddCredits(5 - data.GetNumOfCredits());
                    // The clock is moved an hour back so that an untouched start time would fall
                    // outside the asserted range.
                    data.AddEarnCreditStartTime(-60 * 60 * 1000f);
                    before = DateTime.Now;
                }),
                HostRun.Tap("screen_arcade"), "wait 300", HostRun.Tap("button_start"), "wait 500", "quit");
            DataProxy proxy = run.Get<DataProxy>();
            Assert.Equal(4, proxy.GetNumOfCredits());
            Assert.InRange(proxy.GetEarnCreditStartTime(), before, DateTime.Now);
        }

        // credit k takes base * 2^k minutes; leftover minutes carry over; the stock stops at five
        [Fact]
        public void CreditsRegenerateWithDoublingIntervalsUpToFive()
        {
            HostRun.DeleteSaveData();
            int regen = 0;
            int afterTwo = 0;
            DateTime startAfterTwo = DateTime.MinValue;
            DateTime expectedStart = DateTime.MinValue;
            int afterCap = 0;
            HostRun run = new HostRun("wait 3000", HostRun.Tap("screen_arcade"), "wait 1000",
                MenuSteps.Do(r =>
                {
                    DataProxy data = r.Get<DataProxy>();
                    // The base interval is read from the parameters, so the arithmetic follows
                    // whatever value is configured.
                    regen = r.Get<RunnerParameterProxy>().Data.CreditRegenerationTimeMinutes;
                    data.AddCredits(2 - data.GetNumOfCredits());
                    data.SetEarnCreditStartTimeNow();
                    // credits 2 and 3 take 4 and 8 times the base; a little more passes, not enough for credit 4
                    data.AddEarnCreditStartTime(-(regen * 12 + regen * 8) * 60 * 1000f);
                    // The leftover carries over: the clock should advance by exactly the 12
                    // intervals used instead of restarting at now.
                    expectedStart = data.GetEarnCreditStartTime().AddMinutes(regen * 12);
                }),
                HostRun.Tap("screen_arcade"), "wait 300",
                MenuSteps.Do(r =>
                {
                    afterTwo = r.Get<DataProxy>().GetNumOfCredits();
                    startAfterTwo = r.Get<DataProxy>().GetEarnCreditStartTime();
                }),
                HostRun.Tap("button_cancel"), "wait 300",
                MenuSteps.Do(r => r.Get<DataProxy>().AddEarnCreditStartTime(-10000 * 60 * 1000f)),
                HostRun.Tap("screen_arcade"), "wait 300",
                MenuSteps.Do(r => afterCap = r.Get<DataProxy>().GetNumOfCredits()), "quit");
            Assert.Equal(4, afterTwo);
            Assert.Equal(expectedStart, startAfterTwo);
            Assert.Equal(5, afterCap);
        }

        // a full stock earns nothing and leaves the clock alone
        [Fact]
        public void FullStockEarnsNothing()
        {
            HostRun.DeleteSaveData();
            DateTime start = DateTime.MinValue;
            HostRun run = new HostRun("wait 3000", HostRun.Tap("screen_arcade"), "wait 1000",
                MenuSteps.Do(r =>
                {
                    DataProxy data = r.Get<DataProxy>();
                    data.AddCredits(5 - data.GetNumOfCredits());
                    // With a full stock, even this much elapsed time must add no credit and must
                    // not move the start time.
                    data.AddEarnCreditStartTime(-10000 * 60 * 1000f);
                    start = data.GetEarnCreditStartTime();
                }),
                HostRun.Tap("screen_arcade"), "wait 300", "quit");
            Assert.Equal(5, run.Get<DataProxy>().GetNumOfCredits());
            Assert.Equal(start, run.Get<DataProxy>().GetEarnCreditStartTime());
        }
    }
}
