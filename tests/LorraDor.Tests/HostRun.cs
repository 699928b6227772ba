using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using Android.App;
using Microsoft.Xna.Framework;
using SyveRa;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorraDor.Tests
{
    /// <summary>
    /// Runs the program from its start through the host with the input a user gives, and keeps what it printed.
    /// Save data goes to a temporary folder.
    /// </summary>
    public class HostRun
    {
        static HostRun()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "lorrador-tests-" + Guid.NewGuid().ToString("N")));
        }

        public Activity Activity;
        public string Output;

        /// <summary>
        /// Each step is an input line, or a function that gives one when the host reads it (so it can look at
        /// the running game first, e.g. <see cref="Tap"/>).
        /// </summary>
        public HostRun(params object[] input)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(output));
            try
            {
                Activity = AndroidHost.Host.Run(new Steps(this, input));
            }
            finally
            {
                Console.SetOut(console);
            }
            Output = output.ToString();
        }

        class Steps : TextReader
        {
            HostRun m_run;
            object[] m_steps;
            int m_next;

            public Steps(HostRun run, object[] steps)
            {
                m_run = run;
                m_steps = steps;
            }

            public override string ReadLine()
            {
                if (m_next == m_steps.Length)
                {
                    return null;
                }
                object step = m_steps[m_next++];
                Func<HostRun, string> ask = step as Func<HostRun, string>;
                return ask != null ? ask(m_run) : (string)step;
            }
        }

        /// <summary>
        /// A tap on the centre of the named button of the top dialog, else of the active state.
        /// </summary>
        public static Func<HostRun, string> Tap(string button)
        {
            return run =>
            {
                System.Collections.Generic.List<IGameState> chain = new System.Collections.Generic.List<IGameState>();
                for (IGameState state = run.ActiveState; state != null && !chain.Contains(state); state = state.MessageDialogState)
                {
                    chain.Insert(0, state);
                }
                TouchRectButton found = null;
                foreach (IGameState state in chain)
                {
                    MenuPageState page = state as MenuPageState;
                    if (found == null && page != null && page.Buttons.ContainsKey(button) && page.Buttons[button].Enable)
                    {
                        found = page.Buttons[button];
                    }
                }
                Assert.True(found != null, "no button " + button);
                Microsoft.Xna.Framework.Rectangle r = found.Rectangle;
                return "tap " + (r.X + r.Width / 2) + " " + (r.Y + r.Height / 2);
            };
        }

        /// <summary>
        /// A step that does something in the running game (what a test sets up or looks at), then goes on.
        /// </summary>
        public static Func<HostRun, string> Do(Action<HostRun> action)
        {
            return run =>
            {
                action(run);
                return "wait 0";
            };
        }

        /// <summary>
        /// Waits in 50 ms steps until the condition holds, at most maxMs.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<object> Until(Func<HostRun, bool> condition, int maxMs)
        {
            for (int i = 0; i < maxMs / 50; i++)
            {
                yield return (Func<HostRun, string>)(run => condition(run) ? "wait 0" : "wait 50");
            }
        }

        /// <summary>
        /// The dialog on top of the active state.
        /// </summary>
        public static MenuPageState Top(HostRun run)
        {
            IGameState state = run.ActiveState;
            while (state.MessageDialogState != null && state.MessageDialogState != state)
            {
                state = state.MessageDialogState;
            }
            return state as MenuPageState;
        }

        public static void DeleteSaveData()
        {
            IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            foreach (string file in store.GetFileNames("*"))
            {
                store.DeleteFile(file);
            }
            // the stand-ins' files in the same data folder: the SimpleDB rows and the cached Facebook token
            string stubs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LorraDor");
            if (Directory.Exists(stubs))
            {
                Directory.Delete(stubs, true);
            }
            Com.Facebook.Session.ActiveSession = null;
        }

        public Tinject Injector
        {
            get
            {
                Game game = ((AndroidGameActivity)(Activity ?? Game.Activity)).Game;
                return (Tinject)typeof(XnaGameWrapper).GetField("m_tinject", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
            }
        }

        public T Get<T>()
        {
            return Injector.Get<T>();
        }

        public IGameState ActiveState
        {
            get { return Get<IGameStateManager>().GetActiveState(); }
        }

        /// <summary>
        /// The music player's state: Stopped, Playing or Paused.
        /// </summary>
        public static string SongState()
        {
            return typeof(Microsoft.Xna.Framework.Media.MediaPlayer).GetField("s_state", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null).ToString();
        }
    }
}
