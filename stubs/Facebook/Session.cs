// Stand-in for the Facebook Android SDK's Com.Facebook.Session and SessionState (a sign-in service): a
// session opens for read at once with an access token and calls the status callbacks of the activity's
// UiLifecycleHelper. As the SDK caches its token on the device, an opened session's token is kept in a file
// under the app's data folder (XDG_DATA_HOME); a start that finds no active session opens one from it.
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Com.Facebook
{
    public enum SessionState
    {
        Created,
        Opened,
        Closed,
    }

    public class Session : Java.Lang.Object
    {
        // The access token the stand-in sign-in hands out; the Graph stand-in takes any token.
        internal const string StandInAccessToken = "stand-in-access-token";

        // The status callbacks of the live UiLifecycleHelpers, told of every change of a session.
        internal static readonly List<IStatusCallback> s_callbacks = new List<IStatusCallback>();

        public Session(Context currentContext)
        {
            State = SessionState.Created;
        }

        private static Session s_activeSession;

        private static string TokenFile
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LorraDor", "facebook_token"); }
        }

        public static Session ActiveSession
        {
            get
            {
                if (s_activeSession == null && File.Exists(TokenFile))
                {
                    s_activeSession = new Session(null) { AccessToken = File.ReadAllText(TokenFile), State = SessionState.Opened };
                }
                return s_activeSession;
            }
            set { s_activeSession = value; }
        }

        public SessionState State { get; private set; }

        public string AccessToken { get; private set; }

        public bool IsOpened
        {
            get { return State == SessionState.Opened; }
        }

        public bool IsClosed
        {
            get { return State == SessionState.Closed; }
        }

        public void OpenForRead(OpenRequest openRequest)
        {
            Log.Info("Facebook", "session opened for read");
            Open(StandInAccessToken);
        }

        internal void Open(string accessToken)
        {
            AccessToken = accessToken;
            State = SessionState.Opened;
            Directory.CreateDirectory(Path.GetDirectoryName(TokenFile));
            File.WriteAllText(TokenFile, accessToken);
            foreach (IStatusCallback callback in s_callbacks.ToArray())
            {
                callback.Call(this, State, null);
            }
        }

        public class OpenRequest : Java.Lang.Object
        {
            public OpenRequest(Activity activity)
            {
            }
        }

        public interface IStatusCallback : IJavaObject
        {
            void Call(Session session, SessionState state, Java.Lang.Exception exception);
        }
    }
}
