// Stand-in for Android itself: it creates the app's MainLauncher activity, runs its lifecycle, drives the game's
// frames at about 60 a second of wall-clock time and hands it the device input, one event a line:
// tap X Y, down X Y, move X Y, up X Y, back, wait MS, pause, resume, quit. Down, move and up take the finger as an
// optional third number (1 when left out), for a second finger on the screen. Pause is the user leaving the app
// (Home): OnPause then OnStop, and no frames run until resume (OnStart then OnResume). End of input, quit or the
// game's exit ends the run.
using System;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace AndroidHost
{
    public static class Host
    {
        const double FrameMs = 1000.0 / 60.0;

        static Stopwatch s_clock = new Stopwatch();
        static double s_next;
        static bool s_paused;

        public static int Main(string[] args)
        {
            Run(Console.In);
            return 0;
        }

        /// <summary>
        /// Runs the app from its launch to the end of the input; returns the activity for a look at what it left.
        /// </summary>
        public static Activity Run(TextReader input)
        {
            Type launcher = typeof(LorraDor.Activity1).Assembly.GetTypes().First(t =>
                t.GetCustomAttributes<ActivityAttribute>().Any(a => a.MainLauncher));
            Activity activity = (Activity)System.Activator.CreateInstance(launcher);

            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();

            Game game = ((AndroidGameActivity)activity).Game;
            s_clock.Restart();
            s_next = 0;
            s_paused = false;
            string line;
            while (!game.ExitRequested && (line = input.ReadLine()) != null)
            {
                string[] word = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (word.Length == 0)
                {
                    continue;
                }
                if (word[0] == "quit")
                {
                    break;
                }
                Handle(activity, game, word);
            }

            if (!s_paused)
            {
                activity.PerformPause();
                activity.PerformStop();
            }
            activity.PerformDestroy();
            return activity;
        }

        static void Handle(Activity activity, Game game, string[] word)
        {
            Vector2 at = word.Length > 2 ? new Vector2(float.Parse(word[1]), float.Parse(word[2])) : Vector2.Zero;
            int finger = word.Length > 3 ? int.Parse(word[3]) : 1;
            if (s_paused && word[0] != "resume" && word[0] != "wait")
            {
                return; // a stopped activity gets no input
            }
            switch (word[0])
            {
                case "tap":
                    TouchPanel.Press(finger, at);
                    Frames(game, 3);
                    TouchPanel.Release(finger, at);
                    Frames(game, 2);
                    break;
                case "down":
                    TouchPanel.Press(finger, at);
                    Frames(game, 1);
                    break;
                case "move":
                    TouchPanel.Move(finger, at);
                    Frames(game, 1);
                    break;
                case "up":
                    TouchPanel.Release(finger, at);
                    Frames(game, 2); // as after a tap: the release, then a frame without it
                    break;
                case "back":
                    GamePad.BackButton = ButtonState.Pressed;
                    Frames(game, 2);
                    GamePad.BackButton = ButtonState.Released;
                    Frames(game, 1);
                    break;
                case "pause":
                    if (!s_paused)
                    {
                        activity.PerformPause();
                        activity.PerformStop();
                        s_paused = true;
                    }
                    break;
                case "resume":
                    if (s_paused)
                    {
                        s_paused = false;
                        activity.PerformStart();
                        activity.PerformResume();
                    }
                    break;
                case "wait":
                    Frames(game, (int)Math.Ceiling(int.Parse(word[1]) / FrameMs));
                    break;
                default:
                    Console.Error.WriteLine("AndroidHost: unknown input " + string.Join(" ", word));
                    break;
            }
        }

        /// <summary>
        /// Runs frames, one every 1/60 s of the wall clock; while paused the time passes without frames.
        /// </summary>
        static void Frames(Game game, int count)
        {
            if (s_paused)
            {
                Thread.Sleep((int)(count * FrameMs));
                return;
            }
            for (int i = 0; i < count && !game.ExitRequested; i++)
            {
                game.Tick();
                s_next = Math.Max(s_next + FrameMs, s_clock.Elapsed.TotalMilliseconds);
                int sleep = (int)(s_next - s_clock.Elapsed.TotalMilliseconds);
                if (sleep > 0)
                {
                    Thread.Sleep(sleep);
                }
            }
        }
    }
}
