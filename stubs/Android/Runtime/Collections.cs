// Stand-in for Mono.Android's Android.Runtime.JavaList, JavaList<T>, JavaDictionary, JavaDictionary<K,V> and
// Extensions.JavaCast: managed views of a java.util.List / java.util.Map, which the JNI stand-in keeps as a
// List<object> / Dictionary<object, object> of Java-side values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Android.Runtime
{
    public class JavaList : Java.Lang.Object, IList
    {
        public JavaList(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        internal IList Items
        {
            get { return (IList)JNIEnv.Resolve(Handle); }
        }

        public int Count { get { return Items.Count; } }
        public bool IsFixedSize { get { return false; } }
        public bool IsReadOnly { get { return false; } }
        public bool IsSynchronized { get { return false; } }
        public object SyncRoot { get { return Items; } }

        public object this[int index]
        {
            get { return JNIEnv.FromJava(Items[index], typeof(object)); }
            set { Items[index] = JNIEnv.ToJava(value); }
        }

        public int Add(object value) { return Items.Add(JNIEnv.ToJava(value)); }
        public void Clear() { Items.Clear(); }
        public bool Contains(object value) { return Items.Contains(JNIEnv.ToJava(value)); }
        public int IndexOf(object value) { return Items.IndexOf(JNIEnv.ToJava(value)); }
        public void Insert(int index, object value) { Items.Insert(index, JNIEnv.ToJava(value)); }
        public void Remove(object value) { Items.Remove(JNIEnv.ToJava(value)); }
        public void RemoveAt(int index) { Items.RemoveAt(index); }

        public void CopyTo(Array array, int index)
        {
            for (int i = 0; i < Count; i++)
            {
                array.SetValue(this[i], index + i);
            }
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }
    }

    public class JavaList<T> : JavaList, IList<T>
    {
        public JavaList(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>
        /// A null sequence gives an empty list in this stub; Mono.Android's constructor throws
        /// ArgumentNullException for null.
        /// </summary>
        public JavaList(IEnumerable<T> items) : base(JNIEnv.Register(JNIEnv.ToJava(items ?? new T[0])), JniHandleOwnership.TransferLocalRef)
        {
        }

        public new T this[int index]
        {
            get { return (T)JNIEnv.FromJava(Items[index], typeof(T)); }
            set { Items[index] = JNIEnv.ToJava(value); }
        }

        public void Add(T item) { base.Add(item); }
        public bool Contains(T item) { return base.Contains(item); }
        public int IndexOf(T item) { return base.IndexOf(item); }
        public void Insert(int index, T item) { base.Insert(index, item); }

        public bool Remove(T item)
        {
            int index = IndexOf(item);
            if (index < 0)
            {
                return false;
            }
            RemoveAt(index);
            return true;
        }

        public void CopyTo(T[] array, int index)
        {
            for (int i = 0; i < Count; i++)
            {
                array[index + i] = this[i];
            }
        }

        public new IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            return (IList<T>)JNIEnv.GetPeer(handle, transfer, typeof(JavaList<T>));
        }

        public static IntPtr ToLocalJniHandle(IList<T> items)
        {
            return items == null ? IntPtr.Zero : JNIEnv.Register(JNIEnv.ToJava(items));
        }
    }

    public class JavaDictionary : Java.Lang.Object
    {
        public JavaDictionary(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        internal IDictionary Map
        {
            get { return (IDictionary)JNIEnv.Resolve(Handle); }
        }
    }

    public class JavaDictionary<K, V> : JavaDictionary, IDictionary<K, V>
    {
        public JavaDictionary(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public V this[K key]
        {
            get
            {
                V value;
                if (!TryGetValue(key, out value))
                {
                    throw new KeyNotFoundException(Convert.ToString(key));
                }
                return value;
            }
            set { Map[JNIEnv.ToJava(key)] = JNIEnv.ToJava(value); }
        }

        public ICollection<K> Keys
        {
            get
            {
                List<K> keys = new List<K>();
                foreach (KeyValuePair<K, V> pair in this)
                {
                    keys.Add(pair.Key);
                }
                return keys;
            }
        }

        public ICollection<V> Values
        {
            get
            {
                List<V> values = new List<V>();
                foreach (KeyValuePair<K, V> pair in this)
                {
                    values.Add(pair.Value);
                }
                return values;
            }
        }

        public int Count { get { return Map.Count; } }
        public bool IsReadOnly { get { return false; } }

        public void Add(K key, V value) { Map.Add(JNIEnv.ToJava(key), JNIEnv.ToJava(value)); }
        public void Add(KeyValuePair<K, V> item) { Add(item.Key, item.Value); }
        public void Clear() { Map.Clear(); }
        public bool ContainsKey(K key) { return Map.Contains(JNIEnv.ToJava(key)); }
        public bool Contains(KeyValuePair<K, V> item) { return ContainsKey(item.Key); }

        public bool Remove(K key)
        {
            bool had = ContainsKey(key);
            Map.Remove(JNIEnv.ToJava(key));
            return had;
        }

        public bool Remove(KeyValuePair<K, V> item) { return Remove(item.Key); }

        public bool TryGetValue(K key, out V value)
        {
            object javaKey = JNIEnv.ToJava(key);
            if (!Map.Contains(javaKey))
            {
                value = default(V);
                return false;
            }
            value = (V)JNIEnv.FromJava(Map[javaKey], typeof(V));
            return true;
        }

        public void CopyTo(KeyValuePair<K, V>[] array, int index)
        {
            foreach (KeyValuePair<K, V> pair in this)
            {
                array[index++] = pair;
            }
        }

        public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
        {
            foreach (DictionaryEntry entry in Map)
            {
                yield return new KeyValuePair<K, V>((K)JNIEnv.FromJava(entry.Key, typeof(K)), (V)JNIEnv.FromJava(entry.Value, typeof(V)));
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public static IDictionary<K, V> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            return (IDictionary<K, V>)JNIEnv.GetPeer(handle, transfer, typeof(JavaDictionary<K, V>));
        }

        public static IntPtr ToLocalJniHandle(IDictionary<K, V> dictionary)
        {
            return dictionary == null ? IntPtr.Zero : JNIEnv.Register(JNIEnv.ToJava(dictionary));
        }
    }

    public static class Extensions
    {
        /// <summary>
        /// Reuses a peer that already fits T. Otherwise any class with an (IntPtr,
        /// JniHandleOwnership) constructor, or an interface with an Invoker, is accepted here
        /// without checking the Java-side object's class. Mono.Android throws InvalidCastException
        /// when the Java object is not an instance of the target's Java class.
        /// </summary>
        public static T JavaCast<T>(this IJavaObject instance) where T : class, IJavaObject
        {
            return instance == null ? null : (T)JNIEnv.GetPeer(instance.Handle, JniHandleOwnership.DoNotTransfer, typeof(T));
        }
    }
}
