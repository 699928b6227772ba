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

        public HostRun(params string[] input)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(output));
            try
            {
                Activity = AndroidHost.Host.Run(new StringReader(string.Join("\n", input)));
            }
            finally
            {
                Console.SetOut(console);
            }
            Output = output.ToString();
        }

        public static void DeleteSaveData()
        {
            IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            foreach (string file in store.GetFileNames("*"))
            {
                store.DeleteFile(file);
            }
        }

        public Tinject Injector
        {
            get
            {
                Game game = ((AndroidGameActivity)Activity).Game;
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
    }
}
