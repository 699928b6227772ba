// Stand-in for Mono.Android's Android.Util.Log: Android's log, written to standard output as "I/tag: message".
using System;

namespace Android.Util
{
    public static class Log
    {
        static readonly object s_lock = new object();

        static int Write(string level, string tag, string msg)
        {
            lock (s_lock)
            {
                Console.Out.WriteLine(level + "/" + tag + ": " + msg);
                Console.Out.Flush();
            }
            // Returns the message's length, or 0 for a null message; Android's log returns the
            // bytes written and throws on a null message.
            return msg == null ? 0 : msg.Length;
        }

        public static int Verbose(string tag, string msg) { return Write("V", tag, msg); }
        public static int Debug(string tag, string msg) { return Write("D", tag, msg); }
        public static int Info(string tag, string msg) { return Write("I", tag, msg); }
        public static int Warn(string tag, string msg) { return Write("W", tag, msg); }
        public static int Error(string tag, string msg) { return Write("E", tag, msg); }

        public static int Debug(string tag, string format, params object[] args) { return Write("D", tag, string.Format(format, args)); }
        public static int Info(string tag, string format, params object[] args) { return Write("I", tag, string.Format(format, args)); }
        public static int Warn(string tag, string format, params object[] args) { return Write("W", tag, string.Format(format, args)); }
        public static int Error(string tag, string format, params object[] args) { return Write("E", tag, string.Format(format, args)); }
    }
}
