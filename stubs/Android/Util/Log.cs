// Stand-in for Android.Util.Log (Mono.Android): logcat lines, printed to standard error.
using System;

namespace Android.Util
{
    /// <summary>
    /// Writes to standard error, not logcat, and returns the formatted line's length, where Android
    /// returns the bytes written.
    /// </summary>
    public static class Log
    {
        private static readonly object LOCK = new object();

        private static int Println(char priority, string tag, string msg)
        {
            string line = string.Format("{0:MM-dd HH:mm:ss.fff} {1,5} {2} {3}: {4}",
                DateTime.Now, Environment.CurrentManagedThreadId, priority, tag, msg);
            lock (LOCK)
            {
                Console.Error.WriteLine(line);
            }
            return line.Length;
        }

        public static int Debug(string tag, string msg)
        {
            return Println('D', tag, msg);
        }

        public static int Debug(string tag, string format, params object[] args)
        {
            return Println('D', tag, string.Format(format, args));
        }

        public static int Error(string tag, string msg)
        {
            return Println('E', tag, msg);
        }
    }
}
