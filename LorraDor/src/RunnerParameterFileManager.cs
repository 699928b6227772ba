/*
 * Loads and saves the parameter set held by m_parameter as AES-encrypted XML in the application's
 * isolated storage. Initialize opens the store and loads the file; if the file is missing, cannot
 * be opened or does not deserialize, the current data is reset with SetValues and saved at once.
 * Load and save derive the key and IV in the same way from the fixed password and salt, so a file
 * only reads back with those same values. Each save runs on its own new thread, and m_saveLock
 * makes saves write one at a time.
 */
using System.IO;
using System.IO.IsolatedStorage;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Cryptography;
using SyveRa;


namespace LorraDor
{
    public class RunnerParameterFileManager
    {
        [Inject]
        public RunnerParameterProxy m_parameter { private get; set; }

        private object m_saveLock = new object();

        private const string SAVEFILENAME   = "hurz.xml";
        private string m_password           = "YOUR_SAVEGAME_PASSWORD";
        private string m_salt               = "YOUR_SAVEGAME_SALT";

        private IsolatedStorageFile m_savegameStorage;

        public void Initialize()
        {
            m_savegameStorage = IsolatedStorageFile.GetUserStoreForApplication();
            LoadParameter();
        }
        
        private void LoadParameter()
        {
            Rfc2898DeriveBytes key  = new Rfc2898DeriveBytes(m_password, System.Text.Encoding.UTF8.GetBytes(m_salt), 1000);
            AesManaged cryptoAes    = new AesManaged();

            // Key and IV are read in this order from one PBKDF2 stream, 32 bytes and then the next
            // 16. DoSaveGameAsynch reads them in the same order, and swapping either side would
            // give bytes that cannot decrypt the file.
            cryptoAes.Key = key.GetBytes(32);
            cryptoAes.IV = key.GetBytes(16);

            bool fileSuccessfulLoaded = false;
            // load parameter
            if (m_savegameStorage.FileExists(SAVEFILENAME))
            {
                IsolatedStorageFileStream readFileStream = null;

                try
                {
                    readFileStream = m_savegameStorage.OpenFile(SAVEFILENAME, FileMode.Open);	
                }
                catch (IsolatedStorageException)
                {
                    // the file could not be opened; a new parameter set is created below
                }

                if (readFileStream != null)
                {
                    XmlSerializer reader = new XmlSerializer(typeof(RunnerParameterProxy.AppParamter));

                    CryptoStream encryptStream = new CryptoStream(readFileStream, cryptoAes.CreateDecryptor(), CryptoStreamMode.Read);

                    // Decryption errors such as bad padding, and malformed XML, both surface
                    // during Deserialize and are caught below, which leaves Data unchanged for
                    // SetValues.
                    try
                    {
                        m_parameter.Data = (RunnerParameterProxy.AppParamter)reader.Deserialize(encryptStream);
                        fileSuccessfulLoaded = true;
                    }
                    catch
                    {
                        // ok, this file is corrupt
                    }

                    readFileStream.Close();
                }
            }

            // if the load operation fails then create a new parameter set

            if (!fileSuccessfulLoaded)
            {
                m_parameter.Data.SetValues();
                SaveParameter();
            }
        }	

        public void SaveParameter()
        {
            // Returns before the file is written; callers cannot wait for the save to finish.
            Thread t = new Thread(DoSaveGameAsynch);
            t.Start();
        }
        
        public void DoSaveGameAsynch()
        {
            lock (m_saveLock)
            {
                Rfc2898DeriveBytes key  = new Rfc2898DeriveBytes(m_password, System.Text.Encoding.UTF8.GetBytes(m_salt), 1000);
                AesManaged cryptoAes    = new AesManaged();
                
                cryptoAes.Key = key.GetBytes(32);
                cryptoAes.IV = key.GetBytes(16);
                
                IsolatedStorageFileStream saveFileStream = m_savegameStorage.OpenFile(SAVEFILENAME, FileMode.Create);

                // Write player data to file.
                XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                xmlWriterSettings.Indent = true;
                xmlWriterSettings.IndentChars = "\t";

                XmlSerializer writer = new XmlSerializer(typeof(RunnerParameterProxy.AppParamter));
                CryptoStream encryptStream = new CryptoStream(saveFileStream, cryptoAes.CreateEncryptor(), CryptoStreamMode.Write);

                // XmlWriter leaves encryptStream open when disposed, because CloseOutput is false
                // by default. That lets FlushFinalBlock still write the last padded AES block,
                // without which loading could not decrypt the file.
                using (XmlWriter xmlWriter = XmlWriter.Create(encryptStream, xmlWriterSettings))
                {
                    writer.Serialize(xmlWriter, m_parameter.Data);
                }

                encryptStream.FlushFinalBlock();


                encryptStream.Close();
                saveFileStream.Close();
            }
        }
	}
}
