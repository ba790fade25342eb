/*
 * Installs a process-wide handler for uncaught Java exceptions. It writes the stack trace and
 * message to a timestamped log file under external storage, waits, then kills the process. Init
 * must be called to swap this handler in, and it keeps the previous default handler for the
 * null-exception case.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Java.IO;
using Java.Lang;
using Java.Util;
using Java.Text;
using Android.Util;

namespace lorbefen.com.tw.Util
{
    public class CrashHandler : Java.Lang.Object, Thread.IUncaughtExceptionHandler
    {
        public static readonly bool DEBUG = true;

        private Thread.IUncaughtExceptionHandler mDefaultHandler;

        private static CrashHandler INSTANCE;

        private CrashHandler()
        {
        }

        /// <summary>
        /// Creates the single instance lazily on first access.
        /// </summary>
        public static CrashHandler Instance
        {
            get
            {
                if (INSTANCE == null)
                {
                    INSTANCE = new CrashHandler();
                }
                return INSTANCE;
            }
        }

        private static readonly DateTime Jan1st1970 =
	 	new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public void Init(Context ctx)
        {
            // Saved before the swap so UncaughtException can hand a null throwable to it.
            mDefaultHandler = Java.Lang.Thread.DefaultUncaughtExceptionHandler;
            Java.Lang.Thread.DefaultUncaughtExceptionHandler = this;
        }

        public void UncaughtException(Thread thread, Throwable ex)
        {
            // handleException returns false only for a null exception, so the saved handler is
            // reached only then; a null exception with no saved handler also falls through to the
            // kill.
            if (!handleException(ex) && mDefaultHandler != null)
            {
                mDefaultHandler.UncaughtException(thread, ex);
                return;
            }
            else
            {
                try
                {
                    Thread.Sleep(3000);
                }
                catch (InterruptedException)
                {
                }
                Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                JavaSystem.Exit(10);
            }

        }

        /// <summary>
        /// Milliseconds since the Unix epoch in UTC, used to give each log file a distinct name.
        /// </summary>
        public static long CurrentTimeMillis()
        {
            return (long)(DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
        }

        private bool handleException(Throwable ex)
        {
            if (ex == null)
            {
                return false;
            }
            string stack = ex.StackTrace;
            string message = ex.Message;

            // Writes on a new thread; Looper.Prepare and Loop keep that thread running after the
            // file is closed.
            new System.Threading.Thread(() =>
            {

                Android.OS.Looper.Prepare();

                string fileName = "ralvaza_crash-" + CrashHandler.CurrentTimeMillis() + ".log";

                string pathExternal = Android.OS.Environment.ExternalStorageDirectory + "";
                string subDir = "RALVAZA_LOG";
                pathExternal = pathExternal + "/" + subDir;

                // File.Exists is false for a directory, so CreateDirectory runs every time, and it
                // leaves an existing folder as it is.
                if (!System.IO.File.Exists(pathExternal))
                    System.IO.Directory.CreateDirectory(pathExternal);

                using (System.IO.StreamWriter writer = new System.IO.StreamWriter(pathExternal + "/" + fileName))
                {
                    writer.WriteLine(stack);
                    writer.WriteLine(message);
                }
                Android.OS.Looper.Loop();
            }).Start();

            // Handled: UncaughtException gives the log thread 3 s to write, then ends the process itself.
            return true;
        }
    }
}
