// Stand-in for Mono.Android's Android.OS.Bundle (a map of keyed values) and Android.OS.IBinder.
using System.Collections.Generic;
using Android.Runtime;

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public void PutString(string key, string value)
        {
            m_values[key] = value;
        }

        public string GetString(string key)
        {
            object value;
            m_values.TryGetValue(key, out value);
            return value as string;
        }

        public void PutInt(string key, int value)
        {
            m_values[key] = value;
        }

        public int GetInt(string key)
        {
            object value;
            return m_values.TryGetValue(key, out value) && value is int ? (int)value : 0;
        }

        public bool ContainsKey(string key)
        {
            return m_values.ContainsKey(key);
        }

        public int Size()
        {
            return m_values.Count;
        }

        /// <summary>
        /// Gives a copy here, so later puts and removals do not show in it; Android's keySet is a
        /// live view of the bundle's keys.
        /// </summary>
        public ICollection<string> KeySet()
        {
            return new List<string>(m_values.Keys);
        }
    }

    public interface IBinder : IJavaObject
    {
    }
}
