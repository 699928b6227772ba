// Stand-in for Mono.Android's Android.Content.Res.AssetManager: Open(path) reads <RootDirectory>/<path>, the app's
// assets folder (the build copies the game's assets to Assets/ beside the program).
using System;
using System.IO;

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object
    {
        /// <summary>The assets folder; tests may point it elsewhere.</summary>
        public static string RootDirectory = Path.Combine(AppContext.BaseDirectory, "Assets");

        public Stream Open(string fileName)
        {
            string path = Path.Combine(RootDirectory, fileName.Replace('\\', '/'));
            if (!File.Exists(path))
            {
                throw new Java.IO.FileNotFoundException(fileName);
            }
            return File.OpenRead(path);
        }
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message)
        {
        }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message)
        {
        }
    }
}
