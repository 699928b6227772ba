using System;
using System.IO;
using System.Linq;
using Amazon.SimpleDB;
using Amazon.SimpleDB.Model;
using SyveRa;
using Xunit;

namespace LorraDor.Tests
{
    /// <summary>
    /// Real-money purchases, leaderboards, Facebook login and app requests, on the stand-ins. Each test
    /// starts its own Graph stand-in over graph.json (the user Alex, his friends Sam (plays) and Robin, one pending
    /// request from Sam).
    /// </summary>
    public class ServicesTests : IDisposable
    {
        const string Me = "100000000000001", Sam = "100000000000002", Robin = "100000000000003";

        GraphServer.GraphApiServer m_graph;

        public ServicesTests()
        {
            HostRun.DeleteSaveData();
            m_graph = new GraphServer.GraphApiServer(Path.Combine(AppContext.BaseDirectory, "graph.json"));
            Environment.SetEnvironmentVariable("FACEBOOK_GRAPH_URL", m_graph.Start(0));
        }

        public void Dispose()
        {
            m_graph.Stop();
            Environment.SetEnvironmentVariable("FACEBOOK_GRAPH_URL", null);
            Com.Facebook.Session.ActiveSession = null;
            IabHelper.PurchasesPay = false;
        }

        /// <summary>The game's highscore domain (HighscoreManager.Initialize).</summary>
        const string Domain = "TeslaPunkScores";

        /// <summary>Writes a score into the SimpleDB stand-in (its domains live for the process).</summary>
        static void PutScore(string id, string name, string attribute, int score)
        {
            PutAttributesRequest request = new PutAttributesRequest() { DomainName = Domain, ItemName = id };
            request.Attribute.Add(new ReplaceableAttribute().WithName("fbName").WithValue(name).WithReplace(true));
            request.Attribute.Add(new ReplaceableAttribute().WithName(attribute).WithValue(score.ToString("D12")).WithReplace(true));
            AmazonSimpleDBClient client = new AmazonSimpleDBClient();
            System.Threading.ManualResetEventSlim done = new System.Threading.ManualResetEventSlim();
            client.OnSimpleDBResponse += (s, a) => done.Set();
            client.PutAttributes(request);
            done.Wait(5000);
        }

        static string Text(MenuPageState page, string widget)
        {
            return ((TextPanel)page.Widgets[widget]).Text;
        }

        static readonly object[] OpenBuyCoins =
        {
            "wait 3000", HostRun.Tap("screen_arcade"), "wait 1500", HostRun.Tap("screen_arcade"), "wait 300",
            HostRun.Tap("buy_credits"), "wait 300", HostRun.Tap("buy_bills"), "wait 300"
        };

        static object[] Steps(params object[] steps)
        {
            return steps.SelectMany(s => s as object[] ?? new object[] { s }).ToArray();
        }

        // Buy Coins shows the store's prices; an unpaid purchase grants nothing; a paid one grants the
        // bills, is consumed and saved
        [Fact]
        public void BuyCoinsUnpaidThenPaid()
        {
            HostRun run = new HostRun(Steps(OpenBuyCoins,
                MenuSteps.Do(r => Assert.Equal("$0.99", Text(HostRun.Top(r), "price_bill_1"))),
                HostRun.Tap("buy_pack1"), "wait 300",
                MenuSteps.Do(r => IabHelper.PurchasesPay = true),
                HostRun.Tap("bill_pack1"), "wait 500", "quit"));

            Assert.Contains("purchase " + PurchaseProductIds.InAppPurchaseProductIds[0] + ": IabResult: User canceled.", run.Output);
            Assert.Contains("consume " + PurchaseProductIds.InAppPurchaseProductIds[4] + ": Success", run.Output);
            Assert.Equal(0, run.Get<DataProxy>().GetNumOfCoins());
            Assert.Equal(10, run.Get<DataProxy>().GetNumOfBills());

            HostRun again = new HostRun("wait 3000", "quit");
            Assert.Equal(10, again.Get<DataProxy>().GetNumOfBills());
        }

        // free rewards: rating opens the store page; the first Facebook login and the first invite each
        // give 2000 coins, once, also after a restored session on the next start
        [Fact]
        public void FreeRewardsOnlyOnce()
        {
            HostRun run = new HostRun(Steps(OpenBuyCoins,
                HostRun.Tap("button_rate"), "wait 300", HostRun.Tap("button_facebook"), "wait 2500",
                HostRun.Tap("button_invite"), "wait 500", HostRun.Tap("button_invite"), "wait 500", "quit"));

            Assert.Contains("START act=android.intent.action.VIEW dat=market://details?id=lorrador.lorrador", run.Output);
            Assert.Equal(2, run.Output.Split("WebDialog apprequests").Length - 1);
            Assert.Equal(4000, run.Get<DataProxy>().GetNumOfCoins());

            HostRun again = new HostRun("wait 3000", "quit");
            Assert.Equal(FBConnectionState.CONNECTED, again.Get<FacebookManager>().FBConnectionState);
            Assert.Equal(4000, again.Get<DataProxy>().GetNumOfCoins());
        }

        // after a Facebook login the player's scores go to SimpleDB; the leaderboard shows the global top
        // 10 (the stand-in's shipped rows: Jordan Blake first, Reese Walker tenth) and the friends' scores from there, and a row's send-credit button sends to that friend
        [Fact]
        public void LeaderboardsGlobalAndFriends()
        {
            HostRun run = new HostRun("wait 3000", HostRun.Tap("button_facebook"), "wait 2500",
                MenuSteps.Do(r => r.Get<DataProxy>().SetHighscoreArcade(3000)), MenuSteps.Do(r => r.Get<DataProxy>().SetHighscoreCasual(5000)), "wait 300",
                HostRun.Tap("button_leaderboards"), "wait 500",
                MenuSteps.Do(r => Assert.Equal(new[] { "Jordan Blake", "Reese Walker" }, new[] { Rows(HostRun.Top(r))[0], Rows(HostRun.Top(r))[9] })),
                HostRun.Tap("button_friends"), "wait 500",
                MenuSteps.Do(r => Assert.Equal(new[] { "Alex Miller", "Sam Carter" }, Rows(HostRun.Top(r)))),
                HostRun.Tap("send_credit_1"), "wait 300", "quit");

            Assert.Contains("SimpleDB PutAttributes: " + Domain + " '" + Me + "' fbName='Alex Miller' (replace) ScoreArcade='000000003000' (replace)", run.Output);
            Assert.Contains("SimpleDB PutAttributes: " + Domain + " '" + Me + "' fbName='Alex Miller' (replace) ScoreCasual='000000005000' (replace)", run.Output);
            Assert.Contains("data=credit_send_request to=" + Sam + "\n", run.Output.Replace("\r", ""));
        }

        static string[] Rows(MenuPageState leaderboard)
        {
            return Enumerable.Range(0, 10).Select(i => Text(leaderboard, "item_" + i)).Where(t => t != "").ToArray();
        }

        // the global arcade and casual selects sent at launch each fill their own list
        [Fact]
        public void GlobalSelectsFillTheirOwnLists()
        {
            PutScore("arcade-only", "Arcade Only", "ScoreArcade", 99999999);
            HostRun run = new HostRun("wait 3000", "quit");

            HighscoreManager highscores = run.Get<HighscoreManager>();
            Assert.Contains(highscores.GetGlobalHighscore(GameMode.Arcade), h => h.fbName == "Arcade Only");
            Assert.DoesNotContain(highscores.GetGlobalHighscore(GameMode.Casual), h => h.fbName == "Arcade Only");
        }

        // the pending request from Sam shows, is accepted for a credit, deleted on the Graph stand-in and
        // answered with a credit back through the request dialog
        [Fact]
        public void AppRequestAcceptedAndDeleted()
        {
            HostRun run = new HostRun("wait 3000", HostRun.Tap("button_facebook"), "wait 16000",
                MenuSteps.Do(r => Assert.Equal("1", r.Get<MenuState>().Buttons["request_counter"].Label)),
                HostRun.Tap("button_message"), "wait 300", HostRun.Tap("button_cancel"), "wait 500",
                MenuSteps.Do(r => Assert.Single(r.Get<FacebookManager>().Apprequests)),
                HostRun.Tap("button_message"), "wait 300",
                MenuSteps.Do(r => Assert.Equal("Sam Carter", Text(HostRun.Top(r), "name_1"))),
                HostRun.Tap("button1"), "wait 3000", "quit");

            Assert.Contains("Graph: DELETE /500000000000001_100000000000001?", run.Output);
            Assert.Contains("data=credit_return_request to=" + Sam, run.Output);
            DataProxy data = run.Get<DataProxy>();
            Assert.Equal(26, data.GetNumOfCredits());
            Assert.False(data.CheckSendCreditReady("Sam Carter"));
            Assert.Empty(run.Get<FacebookManager>().Apprequests);
        }

        // inviting friends suggests each friend only while the 12 h since the last send have passed, joined or not
        [Fact]
        public void InviteSendsToEachFriendOncePerPeriod()
        {
            HostRun run = new HostRun("wait 3000", HostRun.Tap("button_facebook"), "wait 2500",
                HostRun.Tap("button_message"), "wait 500", HostRun.Tap("button_message"), "wait 500", "quit");

            string[] invites = run.Output.Replace("\r", "").Split('\n').Where(l => l.Contains("WebDialog apprequests")).ToArray();
            Assert.Equal(2, invites.Length);
            Assert.EndsWith("to=" + Sam + ", " + Robin, invites[0]);
            Assert.EndsWith("to=", invites[1]);
        }

        // a credit sent from a menu friend row turns that row's button into the "sent" mark
        [Fact]
        public void MenuRowSendCreditOncePerPeriod()
        {
            string row = null;
            HostRun run = new HostRun("wait 3000", HostRun.Tap("button_facebook"), "wait 2500",
                (Func<HostRun, string>)(r =>
                {
                    row = new[] { "1", "2", "3" }.First(i => Text(r.Get<MenuState>(), "name_" + i) == "Sam Carter");
                    return HostRun.Tap("send_credit_" + row)(r);
                }),
                "wait 500", "quit");

            Assert.Contains("data=credit_send_request to=" + Sam, run.Output);
            MenuState menu = run.Get<MenuState>();
            Assert.False(menu.Buttons["send_credit_" + row].Enable);
            Assert.True(menu.Widgets["send_credit_done_" + row].Enable);
        }

        // the menu's Facebook button logs in; the Graph calls come in FacebookManager's order and the
        // friend rows fill (Sam's score from the SimpleDB stand-in's shipped rows); the next start logs in again
        [Fact]
        public void FacebookLoginFillsFriendRows()
        {
            HostRun run = new HostRun("wait 3000", HostRun.Tap("button_facebook"), "wait 2500",
                MenuSteps.Do(r => r.Get<DataProxy>().SetHighscoreCasual(60000)), "wait 300", "quit");

            FacebookManager facebook = run.Get<FacebookManager>();
            Assert.Equal(FBConnectionState.CONNECTED, facebook.FBConnectionState);
            Assert.Equal("Alex Miller", facebook.UserName);
            Assert.Equal(2, facebook.Friends.Count);
            Assert.True(facebook.Friends[Sam].Joined);
            Assert.Equal(4200, facebook.Friends[Sam].HighScore);
            int me = run.Output.IndexOf("Graph: GET /me?"), friends = run.Output.IndexOf("Graph: GET /me/friends?"), scores = run.Output.IndexOf("/scores?");
            Assert.True(me >= 0 && me < friends && friends < scores, run.Output);
            MenuState menu = run.Get<MenuState>();
            Assert.Contains("Sam Carter", new[] { Text(menu, "name_1"), Text(menu, "name_2") });

            // the next start (a new process: only the data folder is left) opens the session from the cached token,
            // Activity1 hands it over and the game logs in by itself, with no second reward; the posted score is kept
            Com.Facebook.Session.ActiveSession = null;
            HostRun again = new HostRun("wait 3000", "quit");
            Assert.Equal(FBConnectionState.CONNECTED, again.Get<FacebookManager>().FBConnectionState);
            Assert.Contains("Graph: GET /me/friends?", again.Output);
            Assert.Equal(run.Get<DataProxy>().GetNumOfCoins(), again.Get<DataProxy>().GetNumOfCoins());
            Assert.Equal(60000, again.Get<HighscoreManager>().GetGlobalHighscore(GameMode.Casual).First(h => h.fbName == "Alex Miller").ScoreCasual);
        }
    }
}
