// Stand-in for Java.Lang.Runtime and Java.Lang.Process (Mono.Android): running a program of the system.
using System.ComponentModel;

namespace Java.Lang
{
    public sealed class Runtime : Object
    {
        private static readonly Runtime runtime = new Runtime();

        private Runtime()
        {
        }

        public static Runtime GetRuntime()
        {
            return runtime;
        }

        public Process Exec(string command)
        {
            // Splits on spaces only, where Java's exec(String) splits on any whitespace, tabs and
            // newlines included.
            return Exec(command.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries));
        }

        // Starts the program; an IOException when it cannot be run (as when the system has no such program).
        public Process Exec(string[] cmdarray)
        {
            System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo(cmdarray[0]);
            for (int i = 1; i < cmdarray.Length; i++)
                info.ArgumentList.Add(cmdarray[i]);
            // Only standard output is piped; Java also pipes stdin and stderr.
            info.RedirectStandardOutput = true;
            info.UseShellExecute = false;
            try
            {
                return new Process(System.Diagnostics.Process.Start(info));
            }
            catch (Win32Exception e)
            {
                throw new Java.IO.IOException("Cannot run program \"" + cmdarray[0] + "\": " + e.Message, e);
            }
        }
    }

    public sealed class Process : Object
    {
        private readonly System.Diagnostics.Process process;

        internal Process(System.Diagnostics.Process process)
        {
            this.process = process;
        }

        public System.IO.Stream InputStream
        {
            get { return process.StandardOutput.BaseStream; }
        }

        public int WaitFor()
        {
            process.WaitForExit();
            return process.ExitCode;
        }
    }
}
