// Stand-in for Mono.Android's Android.Content: Context (GetSystemService: "connectivity" gives a
// ConnectivityManager), Intent, IServiceConnection and ComponentName; Android.Content.PM's ScreenOrientation and
// ConfigChanges.
using System;
using Android.Net;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";

        ConnectivityManager m_connectivity;

        /// <summary>
        /// Unlike Android, which gives many system services by name, this stub knows only
        /// "connectivity" and gives null for every other name; its one ConnectivityManager is made
        /// on first request and then reused.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            if (name == ConnectivityService)
            {
                if (m_connectivity == null)
                {
                    m_connectivity = new ConnectivityManager();
                }
                return m_connectivity;
            }
            return null;
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls)
        {
            PackageName = pkg;
            ClassName = cls;
        }

        public string PackageName { get; private set; }
        public string ClassName { get; private set; }
    }

    public interface IServiceConnection : IJavaObject
    {
        void OnServiceConnected(ComponentName name, IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
    }

    [Flags]
    public enum ConfigChanges
    {
        Keyboard = 16,
        KeyboardHidden = 32,
        Orientation = 128,
        ScreenSize = 1024,
    }
}
