// Stand-in for the Facebook Android SDK's Com.Facebook.FacebookException and
// FacebookOperationCanceledException.
namespace Com.Facebook
{
    public class FacebookException : Java.Lang.Exception
    {
        public FacebookException(string message) : base(message)
        {
        }
    }

    public class FacebookOperationCanceledException : FacebookException
    {
        public FacebookOperationCanceledException(string message) : base(message)
        {
        }
    }
}
