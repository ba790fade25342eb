/*
 * Copies logcat lines for the tag "StateMachine" and the tag given to the constructor into a
 * timestamped text file under the external storage "Log" folder. Go starts a Java thread that runs
 * LogCatProcess. LogCatProcess creates the file, adds it to the media store, opens a writer, and
 * then loops forever. Each pass clears the log buffer, waits one second, starts logcat and appends
 * every line it reads. The file and writer are static, so each run replaces those of any earlier
 * instance.
 */
using System;
using System.Linq;
using Android.Media;
using Android.OS;
using Android.Util;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.IO;
using Java.Text;
using Java.Util;

namespace TheUI
{
    public class LogCat2File
    {
        string tag;
        public LogCat2File(string tag)
        {
            this.tag = tag;
        }
        /// <summary>
        /// Closes the writer when an instance is finalized; because the writer is static, this is
        /// the one most recently opened by any instance.
        /// </summary>
        ~LogCat2File()
        {
            if (null != logfw)
            {
                System.Diagnostics.Debug.WriteLine("close");
                logfw.Close();
            }
        }


        public void Go()
        {

            // A separate thread is needed because LogCatProcess never returns and blocks while
            // reading.
            new Java.Lang.Thread((delegate () {
                LogCatProcess();
            }
            )).Start();
        }

        private bool Enable;
        private String FileName;

        private static Java.IO.FileWriter logfw;
        private static Java.IO.File logFile;


       

        private void LogCatProcess()
        {
            Java.Util.Date date = new Java.Util.Date(); 
            Java.Text.SimpleDateFormat sdf = new Java.Text.SimpleDateFormat("yyyy.MM.dd.HH.mm.ss");
            string logpath = Android.OS.Environment.ExternalStorageDirectory + "/Log";
            System.Diagnostics.Debug.WriteLine(logpath);
            System.Diagnostics.Debug.WriteLine(logFile);
            Java.IO.File parentDir = new Java.IO.File(logpath);
            // The name is "logcat" plus the current time as year.month.day.hour.minute.second,
            // then ".txt".
            logFile = new Java.IO.File(parentDir, "logcat" + sdf.Format(date) + ".txt");

            if (!parentDir.Exists())
                parentDir.Mkdir();
            // "-s" silences every other tag, so only these two tags appear, at Debug level or
            // above.
            string[] cmd = new string[] { "logcat", "-s", "StateMachine:D", tag + ":D" };

            try
            {
                logFile.CreateNewFile();
                String[] paths = new String[] { logFile.AbsolutePath };
                MediaScannerConnection.ScanFile(Application.Context, paths, null, null);
                logfw = new Java.IO.FileWriter(logFile);

                if (null == logfw)
                    return;
            }
            catch (Java.IO.IOException e)
            {
                e.PrintStackTrace();
            }
            // If the file could not be opened, logfw stays null; lines are still read but dropped
            // by the check below.
            while (true)
            {
                try
                {
                    
                    // Clearing the buffer first means each restart streams only lines logged after
                    // it.
                    Java.Lang.Process a = Java.Lang.Runtime.GetRuntime().Exec("logcat -c");
                    a.WaitFor();
                    Java.Lang.Thread.Sleep(1000);
                    Java.Lang.Process process = Java.Lang.Runtime.GetRuntime().Exec(cmd);
                    System.IO.Stream inputStream = process.InputStream;
                    BufferedReader bufferedReader = new BufferedReader(new InputStreamReader(inputStream), 1024);

                    string str;
                    while ((str = bufferedReader.ReadLine()) != null)
                    {
                        if (null != logfw)
                        {
                            logfw.Append(str);
                            logfw.Append("\n");
                            // Flushing after each line keeps the file current if the process is
                            // killed.
                            logfw.Flush();
                        }
                    }
                }
                catch (Java.IO.IOException e)
                {
                    e.PrintStackTrace();
                }
                catch (Java.Lang.InterruptedException e)
                {
                    e.PrintStackTrace();
                }
            }
        }
    }
}
