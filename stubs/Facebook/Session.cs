// Stand-in for the Facebook Android SDK's Com.Facebook.Session and SessionState (a sign-in service): a
// session opens for read at once with an access token and calls the status callbacks of the activity's
// UiLifecycleHelper.
using System.Collections.Generic;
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

        public static Session ActiveSession { get; set; }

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
