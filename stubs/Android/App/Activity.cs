// Stand-in for Mono.Android's Android.App.Activity, ActivityAttribute, Result and Dialog: the lifecycle the host
// drives, SetContentView, Assets over the app's assets folder, StartActivity that logs the intent.
using System;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1,
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Context
    {
        AssetManager m_assets;
        View m_contentView;

        public AssetManager Assets
        {
            get
            {
                if (m_assets == null)
                {
                    m_assets = new AssetManager();
                }
                return m_assets;
            }
        }

        /// <summary>The view last given to SetContentView.</summary>
        public View ContentView
        {
            get { return m_contentView; }
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public void SetContentView(View view)
        {
            m_contentView = view;
        }

        /// <summary>
        /// Only writes a log line, while Android starts the activity the intent resolves to.
        /// Nothing is launched and no result comes back.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            Log.Info("ActivityManager", "START act=" + intent.Action + " dat=" + intent.Data);
        }

        // The host (stubs/AndroidHost) plays Android's part through these: the lifecycle methods are protected.

        public void PerformCreate(Bundle savedInstanceState) { OnCreate(savedInstanceState); }
        public void PerformStart() { OnStart(); }
        public void PerformResume() { OnResume(); }
        public void PerformPause() { OnPause(); }
        public void PerformStop() { OnStop(); }
        public void PerformDestroy() { OnDestroy(); }
        public void PerformSaveInstanceState(Bundle outState) { OnSaveInstanceState(outState); }
        public void PerformActivityResult(int requestCode, Result resultCode, Intent data) { OnActivityResult(requestCode, resultCode, data); }
    }

    public class Dialog : Java.Lang.Object
    {
        readonly Window m_window = new Window();

        public Dialog(Context context)
        {
            Context = context;
        }

        public Context Context { get; private set; }

        public Window Window
        {
            get { return m_window; }
        }

        public bool IsShowing { get; private set; }

        /// <summary>
        /// Only marks the dialog as showing, while Android puts its window on screen.
        /// </summary>
        public virtual void Show()
        {
            IsShowing = true;
        }
    }
}
