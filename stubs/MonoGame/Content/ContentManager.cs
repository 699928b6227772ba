// Stand-in for MonoGame's Microsoft.Xna.Framework.Content.ContentManager: loads an asset from its
// file under RootDirectory in the app's assets folder (Android's AssetManager.RootDirectory here):
// Texture2D from .png, SoundEffect from .wav, Song from .wav, .mp3 or .ogg. A texture keeps only
// its size, read from the PNG header.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        public ContentManager(IServiceProvider serviceProvider)
        {
        }

        public string RootDirectory { get; set; }

        public virtual T Load<T>(string assetName)
        {
            string path = Path.Combine(Android.Content.Res.AssetManager.RootDirectory, RootDirectory ?? "", assetName);
            object asset;

            if (typeof(T) == typeof(Graphics.Texture2D))
            {
                asset = LoadTexture(FindFile(assetName, path, ".png"));
            }
            else if (typeof(T) == typeof(Audio.SoundEffect))
            {
                FindFile(assetName, path, ".wav");
                asset = new Audio.SoundEffect();
            }
            else if (typeof(T) == typeof(Media.Song))
            {
                FindFile(assetName, path, ".wav", ".mp3", ".ogg");
                asset = new Media.Song();
            }
            else
            {
                throw new ContentLoadException("Can't load content of type " + typeof(T).Name + ": " + assetName);
            }

            return (T)asset;
        }

        private static string FindFile(string assetName, string path, params string[] extensions)
        {
            foreach (string extension in extensions)
            {
                if (File.Exists(path + extension))
                {
                    return path + extension;
                }
            }
            throw new ContentLoadException("Could not load " + assetName + " asset as a non-content file: " + path);
        }

        /// <summary>
        /// Width and height are the big-endian ints at bytes 16 and 20 of a PNG (its IHDR chunk).
        /// </summary>
        private static Graphics.Texture2D LoadTexture(string file)
        {
            byte[] header = new byte[24];
            using (FileStream stream = File.OpenRead(file))
            {
                if (stream.Read(header, 0, 24) < 24 || header[1] != 'P' || header[2] != 'N' || header[3] != 'G')
                {
                    throw new ContentLoadException("Not a PNG file: " + file);
                }
            }
            int width = (header[16] << 24) | (header[17] << 16) | (header[18] << 8) | header[19];
            int height = (header[20] << 24) | (header[21] << 16) | (header[22] << 8) | header[23];
            return new Graphics.Texture2D(width, height);
        }
    }

    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message)
            : base(message)
        {
        }
    }
}
