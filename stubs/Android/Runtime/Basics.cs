// Stand-in for Mono.Android's Android.Runtime basics: IJavaObject, JniHandleOwnership, RegisterAttribute, JValue,
// JNINativeWrapper and ResourceIdManager.
using System;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    /// <summary>Names the Java class, method or field a managed member binds; the connector names the
    /// method that gives the delegate Java calls back through.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public RegisterAttribute(string name, string signature, string connector)
        {
            Name = name;
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; private set; }
        public string Signature { get; set; }
        public string Connector { get; set; }
        public bool DoNotGenerateAcw { get; set; }
    }

    /// <summary>One argument of a JNI call: a handle or a primitive.</summary>
    public struct JValue
    {
        internal readonly object Value;

        public JValue(IntPtr value)
        {
            Value = value;
        }

        public JValue(IJavaObject value)
        {
            Value = value == null ? IntPtr.Zero : value.Handle;
        }

        public JValue(bool value) { Value = value; }
        public JValue(sbyte value) { Value = value; }
        public JValue(char value) { Value = value; }
        public JValue(short value) { Value = value; }
        public JValue(int value) { Value = value; }
        public JValue(long value) { Value = value; }
        public JValue(float value) { Value = value; }
        public JValue(double value) { Value = value; }
    }

    public static class JNINativeWrapper
    {
        public static Delegate CreateDelegate(Delegate dlg)
        {
            return dlg;
        }
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
