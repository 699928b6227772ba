using System;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using SyveRa;
using Xunit;

namespace LorraDor.Tests
{
    /// <summary>
    /// Steps the menu tests share: actions on the running game, the dialog on top, the Graph stand-in.
    /// </summary>
    internal static class MenuSteps
    {
        /// <summary>
        /// A step that does something in the running game (what a test sets up or looks at), then lets a frame pass.
        /// </summary>
        public static Func<HostRun, string> Do(Action<HostRun> action)
        {
            return run =>
            {
                action(run);
                return "wait 20";
            };
        }

        /// <summary>
        /// The dialog on top of the active state, else the state.
        /// </summary>
        public static IGameState Top(HostRun run)
        {
            IGameState state = run.ActiveState;
            while (state.MessageDialogState != null)
            {
                state = state.MessageDialogState;
            }
            return state;
        }

        public static SaveDataManager SaveData(HostRun run)
        {
            return (SaveDataManager)typeof(DataProxy).GetProperty("m_saveDataManager").GetValue(run.Get<DataProxy>());
        }

        /// <summary>
        /// Starts the Graph stand-in over the example graph and points the game at it.
        /// </summary>
        public static GraphServer.GraphApiServer StartGraph()
        {
            GraphServer.GraphApiServer server = new GraphServer.GraphApiServer(Path.Combine(AppContext.BaseDirectory, "graph.json"));
            Environment.SetEnvironmentVariable("FACEBOOK_GRAPH_URL", server.Start(0));
            return server;
        }

        /// <summary>
        /// Stops it and forgets the session, so the next start does not log in again.
        /// </summary>
        public static void StopGraph(GraphServer.GraphApiServer server)
        {
            server.Stop();
            Environment.SetEnvironmentVariable("FACEBOOK_GRAPH_URL", null);
            Com.Facebook.Session.ActiveSession = null;
        }

        public static int Count(string output, string text)
        {
            return Regex.Matches(output, Regex.Escape(text)).Count;
        }
    }

    /// <summary>
    /// The menu's consoles, options, analytics events, Back and focus.
    /// </summary>
    public class MenuTests
    {
        const string FriendsArcade = "itemName() in('100000000000002','100000000000001') AND ScoreArcade IS NOT NULL";
        const string FriendsCasual = "itemName() in('100000000000002','100000000000001') AND ScoreCasual IS NOT NULL";

        // each switch saves the mode and asks SimpleDB for the friends' scores of that mode
        [Fact]
        public void SwitchingConsolesSavesModeAndRequestsFriendsHighscores()
        {
            HostRun.DeleteSaveData();
            GraphServer.GraphApiServer graph = MenuSteps.StartGraph();
            GameMode afterArcade = GameMode.Casual;
            GameMode afterCasual = GameMode.Arcade;
            HostRun run;
            try
            {
                run = new HostRun("wait 3000", HostRun.Tap("button_facebook"), "wait 3000",
                    HostRun.Tap("screen_arcade"), "wait 1000",
                    MenuSteps.Do(r => afterArcade = (GameMode)MenuSteps.SaveData(r).SaveData.LastMode),
                    HostRun.Tap("screen_casual"), "wait 1000",
                    MenuSteps.Do(r => afterCasual = (GameMode)MenuSteps.SaveData(r).SaveData.LastMode),
                    "quit");
            }
            finally
            {
                MenuSteps.StopGraph(graph);
            }
            Assert.Equal(GameMode.Arcade, afterArcade);
            Assert.Equal(GameMode.Casual, afterCasual);
            // one request of each mode at login, one more for each switch
            Assert.Equal(2, MenuSteps.Count(run.Output, FriendsArcade));
            Assert.Equal(2, MenuSteps.Count(run.Output, FriendsCasual));
        }

        // a tap on the open console plays; a tap while it opens does nothing
        [Fact]
        public void OpenConsolePlaysAndOpeningConsoleIgnoresTaps()
        {
            HostRun.DeleteSaveData();
            IGameState whileOpening = null;
            HostRun run = new HostRun("wait 3000", HostRun.Tap("screen_arcade"), HostRun.Tap("screen_arcade"),
                MenuSteps.Do(r => whileOpening = MenuSteps.Top(r)), "wait 1000", HostRun.Tap("screen_arcade"), "wait 300", "quit");
            Assert.IsType<MenuState>(whileOpening);
            Assert.Equal(1, MenuSteps.Count(run.Output, "event: PlayArcadeButtonPressed"));
            Assert.True(((MenuPageState)MenuSteps.Top(run)).Buttons.ContainsKey("button_start"));
        }

        // the save-area toggle, the tutorial from Options, the three links
        [Fact]
        public void OptionsToggleSaveAreaShowTutorialAndOpenLinks()
        {
            HostRun.DeleteSaveData();
            string label = null;
            bool saveArea = false;
            string inTutorial = null;
            string afterTutorial = "";
            HostRun run = new HostRun("wait 3000", HostRun.Tap("button_settings"), "wait 300",
                HostRun.Tap("button_fullscreen"), "wait 500",
                MenuSteps.Do(r =>
                {
                    label = ((MenuPageState)MenuSteps.Top(r)).Buttons["button_fullscreen"].Label;
                    saveArea = r.Get<DataProxy>().GetSaveArea();
                }),
                HostRun.Tap("button_tutorial"), "wait 500",
                MenuSteps.Do(r => inTutorial = ((GameState)MenuSteps.Top(r)).ActiveSubState),
                "tap 384 512", "tap 384 512", "tap 384 512", "tap 384 512", "wait 100",
                MenuSteps.Do(r => afterTutorial = ((GameState)MenuSteps.Top(r)).ActiveSubState),
                HostRun.Tap("button_dalbeno"), "wait 400", HostRun.Tap("button_zenvebex"), "wait 400",
                HostRun.Tap("button_facebook"), "wait 400", "quit");
            Assert.Equal("Off", label);
            Assert.True(saveArea);
            Assert.Contains("event: FullscreenModeChanged", run.Output);
            Assert.Equal("Tutorial", inTutorial);
            Assert.Null(afterTutorial);
            Assert.Contains("act=android.intent.action.VIEW dat=http://www.studio.example", run.Output);
            Assert.Contains("act=android.intent.action.VIEW dat=http://www.films.example", run.Output);
            Assert.Contains("act=android.intent.action.VIEW dat=http://www.facebook.com/pages/", run.Output);
        }

        // the toggle flips both ways; the label always shows the choice that is not active
        [Fact]
        public void SaveAreaToggleFlipsBack()
        {
            HostRun.DeleteSaveData();
            HostRun run = new HostRun("wait 3000", HostRun.Tap("button_settings"), "wait 300",
                HostRun.Tap("button_fullscreen"), "wait 500", HostRun.Tap("button_fullscreen"), "wait 500", "quit");
            Assert.False(run.Get<DataProxy>().GetSaveArea());
            Assert.Equal("On", ((MenuPageState)MenuSteps.Top(run)).Buttons["button_fullscreen"].Label);
            Assert.Equal(2, MenuSteps.Count(run.Output, "event: FullscreenModeChanged"));
        }

        // each tracked menu action logs its analytics event, in order
        [Fact]
        public void TrackedActionsLogAnalyticsEvents()
        {
            HostRun.DeleteSaveData();
            HostRun run = new HostRun("wait 3000",
                HostRun.Tap("button_settings"), "wait 300", HostRun.Tap("button_cancel"), "wait 300",
                HostRun.Tap("button_leaderboards"), "wait 300", "back", "wait 300",
                HostRun.Tap("button_message"), "wait 300",
                HostRun.Tap("screen_arcade"), "wait 1000", HostRun.Tap("screen_arcade"), "wait 300",
                HostRun.Tap("buy_credits"), "wait 400", HostRun.Tap("buy_bills"), "wait 400", "quit");
            string[] events = { "MenuOptionsButtonPressed", "MenuLeaderboardButtonPressed", "MenuMessageButtonPressed",
                "PlayArcadeButtonPressed", "BuyCoinsDialogOpen" };
            int at = run.Output.IndexOf("I/FlurryAgent: session started");
            foreach (string name in events)
            {
                int next = run.Output.IndexOf("I/FlurryAgent: event: " + name, at + 1);
                Assert.True(next > at, name + " missing or out of order");
                at = next;
            }
        }

        // Back closes the top dialog only, and on the menu leaves the game; losing focus pauses the music
        [Fact]
        public void BackClosesTopDialogThenLeavesAndFocusPausesResumes()
        {
            HostRun.DeleteSaveData();
            int dialogsBefore = 0;
            int dialogsAfterBack = 0;
            string paused = null;
            string resumed = null;
            HostRun run = new HostRun("wait 3000",
                "pause", MenuSteps.Do(r => paused = HostRun.SongState()),
                "resume", MenuSteps.Do(r => resumed = HostRun.SongState()),
                HostRun.Tap("screen_arcade"), "wait 1000", HostRun.Tap("screen_arcade"), "wait 300",
                HostRun.Tap("buy_credits"), "wait 400",
                MenuSteps.Do(r => dialogsBefore = Depth(r)), "back", "wait 200",
                MenuSteps.Do(r => dialogsAfterBack = Depth(r)), "back", "wait 200", "back", "wait 200", "wait 1000");
            Assert.Equal("Paused", paused);
            Assert.Equal("Playing", resumed);
            Assert.Equal(2, dialogsBefore);
            Assert.Equal(1, dialogsAfterBack);
            Assert.True(((AndroidGameActivity)run.Activity).Game.ExitRequested);
        }

        static int Depth(HostRun run)
        {
            int depth = 0;
            for (IGameState state = run.ActiveState.MessageDialogState; state != null; state = state.MessageDialogState)
            {
                depth++;
            }
            return depth;
        }
    }
}
