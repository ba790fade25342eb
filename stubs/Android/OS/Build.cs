// Stand-in for Android.OS.Build (Mono.Android): what the device says about itself. The host machine is the device.
namespace Android.OS
{
    public enum BuildVersionCodes
    {
        P = 28
    }

    public static class Build
    {
        // "unknown" is Android's value for a property the device does not set.
        public static readonly string Manufacturer = "unknown";

        public static readonly string Model = System.Environment.MachineName;

        public static class VERSION
        {
            // The API level whose behaviour this stand-in follows (legacy scan API, shared external storage).
            public static readonly BuildVersionCodes SdkInt = BuildVersionCodes.P;
        }
    }
}
