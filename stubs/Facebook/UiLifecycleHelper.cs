// Stand-in for the Facebook Android SDK's Com.Facebook.UiLifecycleHelper: forwards the activity's lifecycle
// to the session stand-in. Its status callback hears of every session change while the activity lives;
// an opened session is kept in the saved instance state and restored from it.
using Android.App;
using Android.Content;
using Android.OS;

namespace Com.Facebook
{
    public class UiLifecycleHelper : Java.Lang.Object
    {
        private const string SavedTokenKey = "com.facebook.UiLifecycleHelper.AccessToken";

        private readonly Activity m_activity;
        private readonly Session.IStatusCallback m_callback;

        public UiLifecycleHelper(Activity activity, Session.IStatusCallback callback)
        {
            m_activity = activity;
            m_callback = callback;
        }

        public void OnCreate(Bundle savedInstanceState)
        {
            Session.s_callbacks.Add(m_callback);
            if (savedInstanceState != null && savedInstanceState.ContainsKey(SavedTokenKey))
            {
                Session session = new Session(m_activity);
                Session.ActiveSession = session;
                session.Open(savedInstanceState.GetString(SavedTokenKey));
            }
        }

        public void OnResume()
        {
        }

        public void OnPause()
        {
        }

        public void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
        }

        public void OnSaveInstanceState(Bundle outState)
        {
            if (Session.ActiveSession != null && Session.ActiveSession.IsOpened)
            {
                outState.PutString(SavedTokenKey, Session.ActiveSession.AccessToken);
            }
        }

        public void OnDestroy()
        {
            Session.s_callbacks.Remove(m_callback);
        }
    }
}
