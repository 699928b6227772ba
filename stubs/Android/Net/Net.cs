// Stand-in for Mono.Android's Android.Net: Uri.Parse, ConnectivityManager and NetworkInfo (a connection is
// reported: the services the game reaches here are local stand-ins).
namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string m_text;

        Uri(string text)
        {
            m_text = text;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return m_text;
        }
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        readonly NetworkInfo m_active = new NetworkInfo();

        public NetworkInfo ActiveNetworkInfo
        {
            get { return m_active; }
        }
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected
        {
            get { return true; }
        }
    }
}
