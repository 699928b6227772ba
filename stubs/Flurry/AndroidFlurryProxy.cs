// Stand-in for the analytics proxy (AndroidFlurryProxy, over the Flurry analytics SDK): session start and stop
// and each event go to the Android log. The API key is taken and not used.
using Android.Content;
using Android.Util;

namespace LorraDor
{
    public class AndroidFlurryProxy
    {
        private const string Tag = "FlurryAgent";

        public AndroidFlurryProxy(string apiKey)
        {
        }

        public void OnStartActivity(Context context)
        {
            Log.Info(Tag, "session started");
        }

        public void OnStopActivity(Context context)
        {
            Log.Info(Tag, "session stopped");
        }

        public void LogEvent(string eventName)
        {
            Log.Info(Tag, "event: " + eventName);
        }
    }
}
