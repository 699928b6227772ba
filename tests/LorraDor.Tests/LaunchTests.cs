/*
 * Runs the program from its start, waits three seconds and quits, then checks that the main menu
 * is active and that the output shows the score query and the session starting and stopping.
 */
using Xunit;

namespace LorraDor.Tests
{
    public class LaunchTests
    {
        // the launch reaches the main menu with its data loaded
        [Fact]
        public void LaunchReachesMainMenu()
        {
            HostRun run = new HostRun("wait 3000", "quit");
            Assert.IsType<MenuState>(run.ActiveState);
            // The printed scores query shows that the data was loaded before the quit.
            Assert.Contains("SELECT * FROM TeslaPunkScores WHERE ScoreArcade IS NOT null", run.Output);
            Assert.Contains("session started", run.Output);
            Assert.Contains("session stopped", run.Output);
        }
    }
}
