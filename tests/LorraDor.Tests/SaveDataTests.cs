/*
 * Tests that game progress survives a restart through the save file in isolated storage. Each test
 * deletes the save data, drives a scripted HostRun that changes or writes the save, then starts a
 * second HostRun and checks what it loaded. ReadSaveFile reads the raw file bytes so the tests can
 * inspect what is on disk, not only what the game reports. The tests cover three cases: menu
 * actions, a reflection-driven round trip of every SaveDataStruct field, and recovery from a file
 * that cannot be read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using SyveRa;
using Xunit;

namespace LorraDor.Tests
{
    /// <summary>
    /// What the program changes is in the encrypted save file in isolated storage and is read back on the next start.
    /// </summary>
    public class SaveDataTests
    {
        const string SaveFile = "hosentraeger.xml";

        /// <summary>
        /// Copies the whole save file from the user store into memory; FileMode.Open throws if no
        /// save has been written yet.
        /// </summary>
        static byte[] ReadSaveFile()
        {
            IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            using (Stream file = store.OpenFile(SaveFile, FileMode.Open))
            {
                MemoryStream bytes = new MemoryStream();
                file.CopyTo(bytes);
                return bytes.ToArray();
            }
        }

        // mode, credits, bills and the save area chosen in one run are there on the next start
        [Fact]
        public void ProgressIsReadBackOnNextStart()
        {
            HostRun.DeleteSaveData();
            new HostRun("wait 3000", HostRun.Tap("screen_arcade"), "wait 1000",
                MenuSteps.Do(r => r.Get<DataProxy>().AddBills(2)),
                HostRun.Tap("screen_arcade"), "wait 300", HostRun.Tap("buy_credits"), "wait 400",
                HostRun.Tap("buy_credits"), "wait 400", "back", "wait 200", "back", "wait 200",
                HostRun.Tap("button_settings"), "wait 300", HostRun.Tap("button_fullscreen"), "wait 500", "quit");
            // Pauses half a second after the run quits before the file is read.
            System.Threading.Thread.Sleep(500);
            string saved = System.Text.Encoding.UTF8.GetString(ReadSaveFile());
            // If the struct's type name were readable as UTF-8, the save would be stored as plain
            // serialized text rather than encrypted.
            Assert.DoesNotContain("SaveDataStruct", saved);

            // Filled in by the step that runs inside the second HostRun and read after that run
            // ends.
            string label = null;
            HostRun next = new HostRun("wait 3000", HostRun.Tap("button_settings"), "wait 300",
                MenuSteps.Do(r => label = ((MenuPageState)MenuSteps.Top(r)).Buttons["button_fullscreen"].Label), "quit");
            DataProxy data = next.Get<DataProxy>();
            Assert.Equal(GameMode.Arcade, data.GetGametMode());
            Assert.Equal(30, data.GetNumOfCredits());
            Assert.Equal(1, data.GetNumOfBills());
            Assert.True(data.GetSaveArea());
            // The fullscreen button now reads "Off", so the toggle from the first run was restored
            // along with the save-area flag checked above.
            Assert.Equal("Off", label);
            // the save area leaves a 3:4 game screen inside the 768x1024 screen
            Assert.Equal(576, next.Get<ISystemInfo>().GameScreenWidth);
        }

        // every field of the save data survives the encrypted file
        [Fact]
        public void EveryFieldRoundTrips()
        {
            HostRun.DeleteSaveData();
            object written = null;
            new HostRun("wait 3000", MenuSteps.Do(r =>
            {
                SaveDataManager manager = MenuSteps.SaveData(r);
                object data = manager.SaveData;
                // n is incremented before each use, so the first field gets 4 and the next 5,
                // giving each field a distinct value.
                int n = 3;
                foreach (FieldInfo field in typeof(SaveDataStruct).GetFields())
                {
                    n++;
                    Type type = field.FieldType;
                    // Each value must differ from its default: ship and mode flip 0↔1, and bools
                    // are negated. A long such as 4000000000 does not fit in an int, a .25
                    // fraction catches rounding, and n is used as seconds, so it must stay below
                    // 60. Any other type is given the friend list.
                    object value =
                        field.Name == "SelectedShip" || field.Name == "LastMode" ? (object)(1 - (int)field.GetValue(data)) :
                        type == typeof(int) ? (object)n :
                        type == typeof(long) ? (object)(n * 1000000000L) :
                        type == typeof(double) ? (object)(n + 0.25) :
                        type == typeof(bool) ? (object)!(bool)field.GetValue(data) :
                        type == typeof(string) ? (object)("s" + n) :
                        type == typeof(DateTime) ? (object)new DateTime(2013, 5, 1, 12, 0, n) :
                        type == typeof(FacebookPublishPermit) ? (object)FacebookPublishPermit.GRANTED :
                        new List<SendCreditTimeStruct> { new SendCreditTimeStruct { FriendName = "Sam Carter", time = new DateTime(2013, 5, 2) } };
                    field.SetValue(data, value);
                }
                manager.SaveData = (SaveDataStruct)data;
                manager.DoSaveGame();
                written = data;
            }), "wait 500", "quit");
            System.Threading.Thread.Sleep(500);

            HostRun next = new HostRun("wait 3000", "quit");
            SaveDataStruct read = MenuSteps.SaveData(next).SaveData;
            foreach (FieldInfo field in typeof(SaveDataStruct).GetFields())
            {
                if (field.FieldType == typeof(List<SendCreditTimeStruct>))
                {
                    // Lists compare by reference, so the single read element is compared with the
                    // written one instead.
                    Assert.Equal(((List<SendCreditTimeStruct>)field.GetValue(written))[0], Assert.Single((List<SendCreditTimeStruct>)field.GetValue(read)));
                }
                else
                {
                    // object.Equals compares the boxed values; a failure names the field.
                    Assert.True(Equals(field.GetValue(written), field.GetValue(read)), field.Name);
                }
            }
        }

        // a save file that cannot be read gives a fresh start and is written anew
        [Fact]
        public void UnreadableFileGivesDefaults()
        {
            HostRun.DeleteSaveData();
            IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            using (Stream file = store.OpenFile(SaveFile, FileMode.Create))
            {
                // Writes 64 zero bytes, which the loader cannot read as a save.
                file.Write(new byte[64], 0, 64);
            }
            HostRun run = new HostRun("wait 3000", "quit");
            System.Threading.Thread.Sleep(500);
            // Starting credits equal the runner parameters' default, so the run began from fresh
            // data.
            Assert.Equal(run.Get<RunnerParameterProxy>().Data.StartCredits, run.Get<DataProxy>().GetNumOfCredits());
            // The file no longer holds the zero bytes, so the new start wrote a fresh save.
            Assert.NotEqual(new byte[64], ReadSaveFile());
        }
    }
}
