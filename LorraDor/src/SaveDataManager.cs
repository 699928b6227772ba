/*
 * Keeps the player's save data in memory and stores it as AES-encrypted XML in the app's isolated
 * storage. Initialize opens the store and loads the file; a missing, unreadable or undecryptable
 * file falls back to SetDefaultValues, which also writes a fresh file. Key and IV are derived from
 * the same password and salt on both load and save, so each write can be read back. DoSaveGame
 * starts a new thread per call, and a lock makes those threads write the file one after another.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO.IsolatedStorage;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using SyveRa;
using Android.Graphics;
using LorraDor;

namespace LorraDor
{
    public class SaveDataManager
    {
        /// <summary>
        /// Must be injected before SetDefaultValues runs, because the starting credits come from
        /// its data.
        /// </summary>
        [Inject]
        public RunnerParameterProxy m_parameter { protected get; set; }

        /// <summary>
        /// The one file name used by both load and save inside the app's isolated store.
        /// </summary>
        private const string SAVEFILENAME = "hosentraeger.xml";

        protected SaveDataStruct m_saveData;
        public SaveDataStruct SaveData
        {
            get { return m_saveData; }
            set { m_saveData = value; }
        }

        private IsolatedStorageFile m_savegameStorage;

        /// <summary>
        /// Makes concurrent save threads write the file one at a time instead of interleaving.
        /// </summary>
        private object m_saveLock = new object();
        
        /// <summary>
        /// Together with the salt, this feeds the key derivation; changing either makes existing
        /// files undecryptable, which loading treats as failure and resets to defaults.
        /// </summary>
        private string m_password = "<SAVE_PASSWORD>";
        private string m_salt = "<SAVE_SALT>";

        public void Initialize()
        {
            m_savegameStorage = IsolatedStorageFile.GetUserStoreForApplication();
            LoadSaveGame();
        }        

        private void LoadSaveGame()
        {
            // PBKDF2 with 1000 iterations; the key is read before the IV from the same byte
            // stream, and save uses the same order, so swapping them on one side breaks
            // decryption.
            Rfc2898DeriveBytes k = new Rfc2898DeriveBytes(m_password, Encoding.UTF8.GetBytes(m_salt), 1000);
            AesManaged aes = new AesManaged();
            // With AesManaged defaults this takes 32 key bytes and 16 IV bytes.
            aes.Key = k.GetBytes(aes.KeySize / 8);
            aes.IV = k.GetBytes(aes.BlockSize / 8);
            
            bool loadSuccess = false;
            if(m_savegameStorage.FileExists(SAVEFILENAME))
            {
                IsolatedStorageFileStream fs = null;
                try
                {
                    fs = m_savegameStorage.OpenFile(SAVEFILENAME, System.IO.FileMode.Open);
                }
                catch(IsolatedStorageException e)
                {

                }
                // An open failure leaves fs null and falls through to defaults.
                if(fs != null)
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(SaveDataStruct));
                    CryptoStream cs = new CryptoStream(fs, aes.CreateDecryptor(), CryptoStreamMode.Read);
                    try
                    {
                        // Any deserialize or decrypt error is swallowed and leaves loadSuccess
                        // false, so a corrupt file is overwritten with defaults.
                        m_saveData = (SaveDataStruct)serializer.Deserialize(cs);
                        loadSuccess = true;
                    }
                    catch (Exception e) { }
                     
                    fs.Close();
                }                
            }

            if(!loadSuccess)
            {
                SetDefaultValues();
            }
            
        }

        /// <summary>
        /// Resets every field, including a new Guid and an empty FBId, then saves at once, so a
        /// reset survives a restart.
        /// </summary>
        public void SetDefaultValues()
        {
            m_saveData.Version = 0;
            m_saveData.FBId = "";
            m_saveData.Guid = Guid.NewGuid().ToString();
            m_saveData.HighscoreCasual = 0;
            m_saveData.HighscoreArcade = 0;
            m_saveData.NumOfCoins = 0;
            m_saveData.NumOfBills = 0;
            m_saveData.NumOfCredits = m_parameter.Data.StartCredits;
            m_saveData.RunnerShootLevel1 = 0;
            m_saveData.RunnerHitboxLevel1 = 0;
            m_saveData.RunnerShootLevel2 = 0;
            m_saveData.RunnerHitboxLevel2 = 0;
            m_saveData.RunnerShootLevel3 = 0;
            m_saveData.RunnerHitboxLevel3 = 0;
            m_saveData.Date = DateTime.Now;
            m_saveData.SaveArea = false;
            m_saveData.LastMode = 0;
            m_saveData.SendCreditTimes = new List<SendCreditTimeStruct>();
            m_saveData.NumOfFlightRush1 = 0;
            m_saveData.NumOfFlightRush2 = 0;
            m_saveData.NumOfLiveShield = 0;
            m_saveData.NumOfBulletCancel = 0;
            m_saveData.NumOfSlowDown = 0;
            m_saveData.NumOfSurprise = 0;
            m_saveData.NumOfDeferred = 0;
            m_saveData.ExtraShipMagnet = false;
            m_saveData.ExtraShipAutoShield = false;
            m_saveData.ExtraShipFlightRush = false;
            m_saveData.SelectedShip = 0;
            m_saveData.RunnerFirstStart = true;
            m_saveData.ArcadeFirstStart = true;
            m_saveData.RunnerTotalDistance = 0;
            m_saveData.RunnerTotalPlaytime = 0d;
            m_saveData.RunnerTotalCoins = 0;
            m_saveData.ArcadeTotalPlaytime = 0d;
            m_saveData.ArcadeTotalVoltage = 0;
            m_saveData.ArcadeTotalEnemies = 0;
            m_saveData.EarnCreditStartTime = DateTime.Now;
            m_saveData.FirstFacebookLogin = true;
            m_saveData.FirstRating = true;
            m_saveData.FirstFriendInvite = true;
            m_saveData.ScorePublishPermit = FacebookPublishPermit.NOT_GRANTED;
            DoSaveGame();
        }

        public void DoSaveGame()
        {
            // Returns immediately; the data is read only when the thread takes the lock, so it
            // holds whatever is in memory at that moment.
            Thread thread = new Thread(DoSaveGameAsynch);
            thread.Start();
        }

        public void DoSaveGameAsynch()
        {
            lock (m_saveLock)
            {              
                Rfc2898DeriveBytes k = new Rfc2898DeriveBytes(m_password, Encoding.UTF8.GetBytes(m_salt), 1000);
                AesManaged aes = new AesManaged();
                aes.Key = k.GetBytes(aes.KeySize / 8);
                aes.IV = k.GetBytes(aes.BlockSize / 8);
                // Create truncates any existing file before the new encrypted content is written.
                IsolatedStorageFileStream fs = m_savegameStorage.OpenFile(SAVEFILENAME, System.IO.FileMode.Create);

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = ("\t");

                XmlSerializer serializer = new XmlSerializer(typeof(SaveDataStruct));
                CryptoStream cs = new CryptoStream(fs, aes.CreateEncryptor(), CryptoStreamMode.Write);
                // The writer is disposed first to flush the XML; with the default CloseOutput it
                // leaves the crypto stream open.
                using (XmlWriter writer = XmlWriter.Create(cs, settings))
                {
                    serializer.Serialize(writer, m_saveData);
                }
                // Writes the final padded block; without it the last block is missing and the next
                // load fails to decrypt.
                cs.FlushFinalBlock();
                cs.Close();
                fs.Close();
            }
        }
    }

}
