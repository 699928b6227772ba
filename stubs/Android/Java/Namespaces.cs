// Stand-in for Mono.Android's Java types the console SDK binding names in signatures (Java.Security.IPublicKey,
// Org.Json.JSONObject and JSONArray), and the namespaces the built files import without using a type from them.
using Android.Runtime;

namespace Java.Util
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Java.Security
{
    public interface IKey : IJavaObject
    {
    }

    public interface IPublicKey : IKey
    {
    }
}

namespace Org.Json
{
    public class JSONObject : Java.Lang.Object
    {
        protected JSONObject(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class JSONArray : Java.Lang.Object
    {
        protected JSONArray(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}

namespace Android.Graphics
{
    internal static class NamespacePlaceholder
    {
    }
}
