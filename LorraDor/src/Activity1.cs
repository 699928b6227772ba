/*
 * Hosts the game on Android. At creation it builds the billing helper and the analytics proxy,
 * places the game window in a frame layout, and wires a Facebook session callback so that an
 * opened session hands its access token to the game and turns on auto-login. The lifecycle
 * overrides forward each event to the Facebook lifecycle helper or the analytics proxy, and
 * activity results go to billing first. AndroidPurchaseManager later reads the billing helper
 * through InAppHelper, so OnCreate must have run before that manager is initialized.
 */
namespace LorraDor
{
    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Views;
    using Com.Facebook;
    using Com.Facebook.Model;
    using Java.Lang;
    using Microsoft.Xna.Framework;
    using Android.Widget;

    [Activity(Label = "Teslapunk", MainLauncher = true, Icon = "@drawable/icon", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation)]

    public class Activity1 : Microsoft.Xna.Framework.AndroidGameActivity
    {
        internal View adView;

        private Session.IStatusCallback statusCallback;
        private UiLifecycleHelper lifecycleHelper;

        /// <summary>
        /// Static so that the nested SessionStatusCallback, which holds no reference to the
        /// activity, can reach the game; each new activity instance overwrites it.
        /// </summary>
        private static GameWrapper game;

        private IabHelper mHelper;
        private AndroidFlurryProxy m_flurryProxy;

        public IabHelper InAppHelper
        {
            get
            {
                return mHelper;
            }
        }

        public AndroidFlurryProxy FlurryProxy
        {
            get
            {
                return m_flurryProxy;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            m_flurryProxy = new AndroidFlurryProxy("YOUR_FLURRY_API_KEY");

            string base64EncodedPublicKey = "YOUR_BASE64_ENCODED_PUBLIC_KEY"; // Don't forget to put the "'s around the string

            mHelper = new IabHelper(this, base64EncodedPublicKey);
            mHelper.enableDebugLogging(true);
            mHelper.startSetup(new IabHelper.OnIabSetupFinishedHandler((result) =>
            {
                result.isSuccess();
            }));

            // AndroidPurchaseManager reads this back and casts it to Activity1 to reach
            // InAppHelper.
            Game.Activity = this;
            game = new GameWrapper();
            game.SetPlatformType(SyveRa.PlatformType.ANDROID);

            var layout = new FrameLayout(this);

            layout.AddView(game.Window);

            statusCallback = new SessionStatusCallback();
            lifecycleHelper = new UiLifecycleHelper(this, statusCallback);
            lifecycleHelper.OnCreate(bundle);

            Session session = Session.ActiveSession;
            if (session != null)
            {
                // Both opened and closed sessions pass here. The callback copies the token only
                // for Opened, but the two lines after it set the token and auto-login for either
                // state.
                if (session.IsOpened || session.IsClosed)
                {
                    statusCallback.Call(session, session.State, null);
                    game.FacebookToken = session.AccessToken;
                    game.FacebookAutoLogin = true;
                }
            }

            SetContentView(layout);

            // Run comes last, after the layout is set as the content view and any restored
            // Facebook state has been copied to the game.
            game.Run();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Billing gets the first look at every result; only results it does not handle reach
            // the base class and the Facebook helper.
            if (!mHelper.handleActivityResult(requestCode, (int)resultCode, data))
            {
                base.OnActivityResult(requestCode, resultCode, data);
                lifecycleHelper.OnActivityResult(requestCode, (int)resultCode, data);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            lifecycleHelper.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
            lifecycleHelper.OnPause();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            lifecycleHelper.OnSaveInstanceState(outState);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            lifecycleHelper.OnDestroy();
        }

        protected override void OnStart()
        {
            base.OnStart();
            m_flurryProxy.OnStartActivity(this);
        }

        protected override void OnStop()
        {
            base.OnStop();
            m_flurryProxy.OnStopActivity(this);
        }

        /// <summary>
        /// Copies the access token into the static game only when the state is Opened; other states
        /// and the exception argument are ignored.
        /// </summary>
        public class SessionStatusCallback : Object, Com.Facebook.Session.IStatusCallback
        {
            public void Call(Session session, SessionState state, Exception excpetion)
            {
                if (state == SessionState.Opened)
                {
                    game.FacebookToken = session.AccessToken;
                    game.FacebookAutoLogin = true;
                }
            }
        }
    }
}
