// Stand-in for Android.OS.Process (Mono.Android): the app's own OS process.
namespace Android.OS
{
    public static class Process
    {
        public static int MyPid()
        {
            return System.Environment.ProcessId;
        }

        // killProcess(pid): the process ends at once, as with SIGKILL.
        public static void KillProcess(int pid)
        {
            System.Console.Out.Flush();
            System.Console.Error.Flush();
            System.Diagnostics.Process.GetProcessById(pid).Kill();
        }
    }
}
