// Stand-in for the Facebook Android SDK's Com.Facebook.Model namespace: the game imports it and uses none
// of its types; this one type makes the namespace exist.
using Android.Runtime;

namespace Com.Facebook.Model
{
    public interface IGraphUser : IJavaObject
    {
    }
}
