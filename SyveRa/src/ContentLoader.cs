/*
 * Loads game assets for an Android build: textures, fonts, sounds, songs, XML data files,
 * binary-serialized objects and AES-encrypted XML. Most resource paths pass through the localizer
 * first, and data files are opened from the app's asset store under "Content/". Raw textures are
 * cached by their requested path together with a context tag. That tag lets UnloadTextures free a
 * group at once, and the cache lets ReloadTextures refill textures after the graphics context is
 * lost. SetContentManager must run before any load, because the content manager it stores does the
 * actual loading and reloading.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using System.Collections.Generic;
using Android.Content;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Ninject;


namespace SyveRa
{
  public class ContentLoader : IContentLoader
  {

    private LayoutProfile m_layoutProfile;

    private LayoutProfile m_gameCanvasLayoutProfile;

    private string m_contentSourcePath;

    protected ContentManager m_contentManager;

    [Ninject.Inject]
    public ILocalizer m_localizer{protected get; set;}

    [Ninject.Inject]
    public IGraphicsDeviceWrapper m_graphics { private get; set; }

    [Ninject.Inject]
    public ITextureAtlasManager m_textureAtlasManager {protected get; set; }

    [Ninject.Inject]
    public NinjectKernelWrapper m_kernelWrapper { private get; set; }

    [Ninject.Inject]
    public ISceneManager m_sceneManager { private get;  set;}

    private struct TextureStruct
    {
      public Texture2D texture;
      public string context;
    }

    /// <summary>
    /// Cache of raw textures keyed by the path as passed in, before localization; the context
    /// records which group loaded each one.
    /// </summary>
    private Dictionary<string, TextureStruct> m_loadedTextures = new Dictionary<string, TextureStruct>();

    public LayoutProfile LayoutProfile
    {
      get { return m_layoutProfile; }
      set { m_layoutProfile = value; }

    }

    public LayoutProfile GameCanvasLayoutProfile
    {
      get { return m_gameCanvasLayoutProfile; }
      set { m_gameCanvasLayoutProfile = value; }

    }

    public string ContentSourcePath
    { 
      get {return m_contentSourcePath;}
      set {m_contentSourcePath = value;}
    }


    public void SetContentManager (ContentManager contentManager)
    {
      // The manager must be a TgexContentManager, and it is given a back-reference to this loader.
      m_contentManager = contentManager;

      (m_contentManager as TgexContentManager).m_contentLoader = this;
    }


    public BelbedorTexture2D LoadBelbedorTexture2D(string texturePath, string context)
    {
      BelbedorTexture2D texture = null;

      AtlasTextureStruct atlasTextureStruct = new AtlasTextureStruct();

      // A texture packed into an atlas wins. A separate texture is loaded only when the atlas has
      // no entry, and null comes back if that load yields nothing.
      if (m_textureAtlasManager.GetAtlasTexture(@texturePath, ref atlasTextureStruct))
      {
        texture = new BelbedorTexture2D(atlasTextureStruct);
      }
      else
      {
        Texture2D rawTexture = LoadTexture2D(texturePath, context);

        if (rawTexture != null)
        {
          texture = new BelbedorTexture2D(rawTexture);
        }
      }

      return texture;
    }


    /**
     * Reload all textures of the content loader - usefull if a device has lost its context and
     * all textures have to be reloaded
     * */
    public void ReloadTextures()
    {
      // The cache is left as it is; each existing Texture2D is handed to the content manager with
      // its key, and afterwards the scene manager's batches are rebuilt.
      foreach (KeyValuePair<string, TextureStruct> KeyValue in m_loadedTextures)
      {
        TextureStruct textureStruct = KeyValue.Value;

        (m_contentManager as TgexContentManager).ReloadTexture(KeyValue.Key, textureStruct.texture);
      }

      m_sceneManager.ReinitBatches();
    }

    public Texture2D LoadTexture2D(string texturePath, string context)
    {
      Texture2D texture = null;

      // A cached path returns the first loaded texture even when another context is passed now,
      // and the recorded context stays the first one.
      if (m_loadedTextures.ContainsKey(texturePath))
      {
        texture = m_loadedTextures[texturePath].texture;
      }
      else
      {
        TextureStruct textureStruct = new TextureStruct();
        textureStruct.context = context;

        try
        {
          // The localized resource name is loaded, but the cache key stays the unlocalized path.
          texture = m_contentManager.Load<Texture2D>(@m_localizer.GetResource(texturePath));
        }
        catch (Exception e)
        {
          throw e;
        }

        if (texture != null)
        {
          textureStruct.texture = texture;
          m_loadedTextures.Add(texturePath, textureStruct);
        } 

      }


      return texture;
    }

    public void UnloadTextures(string context)
    {
      // Keys are collected first and removed afterwards, because removing from the dictionary
      // while Where is still enumerating it would throw.
      List<string> toDelete = new List<string>();

      m_loadedTextures.Where(item => item.Value.context == context).ForEach(texture =>
      {
        texture.Value.texture.Dispose();
        toDelete.Add(texture.Key);
      }
      );

      toDelete.ForEach(item =>
      {
        m_loadedTextures.Remove(item);
      }
      );
    }

    public BelbedorFont LoadBelbedorFont(string fontPath)
    {
      // Each call gets a fresh font from the kernel and loads it; fonts are not cached.
      BelbedorFont font = m_kernelWrapper.GetKernel().Get<BelbedorFont>();

      fontPath = m_localizer.GetResource(fontPath);
      font.Load(fontPath);

      return font;
    }

    public SoundEffect LoadSound(string resource)
    {
      return m_contentManager.Load<SoundEffect>(resource);
    }

    public Song LoadSong(string resource)
    {
      return m_contentManager.Load<Song>(resource);
    }

    public XDocument LoadDataFileContentSource(string dataFilePath)
    {
      // Plain concatenation, so ContentSourcePath must end with a separator; the result is still
      // opened from the asset store.
      dataFilePath = m_contentSourcePath + dataFilePath;

      return LoadDataFileRaw(dataFilePath);
    }

    public XDocument LoadDataFile(string dataFilePath)
    {
      dataFilePath = m_localizer.GetResource(dataFilePath);
      
      dataFilePath = "Content/" + dataFilePath;

      return LoadDataFileRaw(dataFilePath);
    }

    /// <summary>
    /// Password and salt feed the key derivation and must equal the values used when the file was
    /// encrypted.
    /// </summary>
    private string m_password = "PASSWORD_PLACEHOLDER";
    private string m_salt = "SALT_PLACEHOLDER";

    public XDocument LoadEncryptedDataFile (string dataFilePath)
    {
      XDocument doc = null;
      dataFilePath = m_localizer.GetResource(dataFilePath);

      dataFilePath = "Content/" + dataFilePath;
      
      // Key and IV come from one PBKDF2 stream with 1000 iterations. The first 32 bytes form an
      // AES-256 key and the next 16 bytes the IV, so the order of the two GetBytes calls matters
      // and must match SaveEncrypedDataFile.
      Rfc2898DeriveBytes keyGenerator = new Rfc2898DeriveBytes(m_password, Encoding.UTF8.GetBytes(m_salt), 1000);

      AesManaged encAlg = new AesManaged();
      encAlg.Key = keyGenerator.GetBytes(32);
      encAlg.IV = keyGenerator.GetBytes(16);
      

          string path = dataFilePath;
          Stream stream = Microsoft.Xna.Framework.Game.Activity.Assets.Open(path);
          // The data is decrypted as XDocument reads it; a wrong key or a damaged file shows up as
          // an exception from Load.
          CryptoStream csDecrypt = new CryptoStream(stream, encAlg.CreateDecryptor(), CryptoStreamMode.Read);

      try
      {
          doc = XDocument.Load(csDecrypt);
      }
      catch (Exception e)
      {
          throw e;
      }

      return doc;
    }

    /// <summary>
    /// The path is relative to the Android asset root; no localization or prefix is added here.
    /// </summary>
    public XDocument LoadDataFileRaw(string dataFilePath)
    {
      StreamReader streamReader = new StreamReader(Game.Activity.Assets.Open(dataFilePath));
      XDocument doc = XDocument.Load(streamReader);
      return doc;
    }

    public static void SaveEncrypedDataFile(XDocument xmlFile, String _FileName)
    {
        String _password = "PASSWORD_PLACEHOLDER";
        String _salt = "SALT_PLACEHOLDER";
        try
        {
            Rfc2898DeriveBytes keyGenerator = new Rfc2898DeriveBytes(_password, Encoding.UTF8.GetBytes(_salt), 1000);

            AesManaged encAlg = new AesManaged();
            encAlg.Key = keyGenerator.GetBytes(32);
            encAlg.IV = keyGenerator.GetBytes(16);
            MemoryStream MemStr = new MemoryStream();


            FileStream fsOut = new FileStream(_FileName, FileMode.Create, FileAccess.Write);


            CryptoStream csEncrypt = new CryptoStream(fsOut, encAlg.CreateEncryptor(), CryptoStreamMode.Write);

            csEncrypt.Close();
            MemStr.Close();
            MemStr.Dispose();
            MemStr = null;
        }
        catch (Exception e)
        {
            // Any exception is printed and swallowed, so the caller gets no signal.
            System.Console.WriteLine("Exception caught in process: {0}", e.ToString());
        }
    }

    /// <summary>
    /// Serializes with BinaryFormatter into memory, then writes the bytes to a file system path.
    /// Returns false after printing any exception.
    /// </summary>
    public static bool ObjectToFile(Object _Object, String _FileName)
    {
      try
      {
        MemoryStream MemStr = new MemoryStream();
        BinaryFormatter BinF = new BinaryFormatter();


        BinF.Serialize(MemStr, _Object);
        byte[] buf = MemStr.ToArray();

        FileStream fsOut = new FileStream(_FileName, FileMode.Create, FileAccess.Write);
        fsOut.Write(buf.ToArray(), 0, buf.Length);

        fsOut.Close();
        MemStr.Close();
        MemStr.Dispose();
        MemStr = null;
        buf = null;
        return true;
      }
      catch (Exception e)
      {
        System.Console.WriteLine("Exception caught in process: {0}", e.ToString());
      }
      return false;
    }

    public static Stream OpenStream(string _FileName)
    {
      StreamReader reader = new StreamReader(Game.Activity.Assets.Open(_FileName));
      return reader.BaseStream;
    }

    public static Object FileToObject(String _FileName)
    {


      try
      {
        MemoryStream MemStr = new MemoryStream();
        // Reads from the asset store, unlike ObjectToFile, which writes a file path; copying into
        // memory gives the formatter a seekable stream.
        using (var file = Game.Activity.Assets.Open(_FileName))
        {
            file.CopyTo(MemStr);
        }
        BinaryFormatter BinF = new BinaryFormatter();

        // CopyTo leaves the position at the end, so it is rewound before deserializing.
        MemStr.Position = 0;
        return BinF.Deserialize(MemStr);
      }
      catch (Exception e)
      {
        // Failures are printed and reported as a null return.
        System.Console.WriteLine("Exception caught in process: {0}", e.ToString());
      }

      return null;
    }

  }
}
