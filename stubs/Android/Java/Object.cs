// Stand-in for Mono.Android's Java.Lang.Object, Java.Lang.String, Java.Lang.Throwable and Java.Lang.Exception:
// a managed object with a handle in the JNI stand-in's handle table (Android.Runtime.JNIEnv).
using System;
using Android.Runtime;

namespace Java.Lang
{
    public class Object : IJavaObject, IDisposable
    {
        IntPtr handle;

        /// <summary>An object made in C#: it is its own Java-side object.</summary>
        public Object()
        {
            handle = JNIEnv.Register(this);
            JNIEnv.SetPeer(this, this);
        }

        /// <summary>Wraps an existing Java-side object.</summary>
        protected Object(IntPtr javaReference, JniHandleOwnership transfer)
        {
            SetHandle(javaReference, transfer);
        }

        public IntPtr Handle
        {
            get { return handle; }
        }

        protected virtual IntPtr ThresholdClass
        {
            get { return IntPtr.Zero; }
        }

        protected virtual Type ThresholdType
        {
            get { return typeof(Object); }
        }

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            if (value == IntPtr.Zero)
            {
                return;
            }
            handle = JNIEnv.NewGlobalRef(value);
            if (transfer == JniHandleOwnership.TransferLocalRef)
            {
                JNIEnv.DeleteLocalRef(value);
            }
            else if (transfer == JniHandleOwnership.TransferGlobalRef)
            {
                JNIEnv.DeleteGlobalRef(value);
            }
            JNIEnv.SetPeer(JNIEnv.Resolve(handle), this);
        }

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            return (T)JNIEnv.GetPeer(handle, transfer, typeof(T));
        }

        /// <summary>
        /// Empty in this stub, unlike Mono.Android, where Dispose releases the object's global
        /// reference; here the handle stays in the table.
        /// </summary>
        public void Dispose()
        {
        }

        public override string ToString()
        {
            object target = JNIEnv.Resolve(handle);
            if (target == null || target == (object)this)
            {
                return base.ToString();
            }
            return target.ToString();
        }

        public static explicit operator string(Object value)
        {
            return value == null ? null : value.ToString();
        }
    }

    public sealed class String : Object
    {
        public String(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }

    public class Throwable : System.Exception, IJavaObject
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }

        /// <summary>
        /// Always zero in this stub, whereas Mono.Android's Throwable wraps a Java exception with
        /// its own handle.
        /// </summary>
        public IntPtr Handle
        {
            get { return IntPtr.Zero; }
        }

        public void Dispose()
        {
        }
    }

    public class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }
}
