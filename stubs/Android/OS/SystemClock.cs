// Stand-in for Android.OS.SystemClock (Mono.Android).
namespace Android.OS
{
    public static class SystemClock
    {
        // elapsedRealtime(): milliseconds since the machine started.
        public static long ElapsedRealtime()
        {
            return System.Environment.TickCount64;
        }
    }
}
