// Stand-in for Android.Content.PM.PackageManager (Mono.Android): what the device offers.
using System.Collections.Generic;

namespace Android.Content.PM
{
    public class PackageManager : Java.Lang.Object
    {
        public const string FeatureBluetoothLe = "android.hardware.bluetooth_le";

        // The device's features; the host may add or remove some.
        public readonly HashSet<string> SystemFeatures = new HashSet<string> { FeatureBluetoothLe };

        public bool HasSystemFeature(string name)
        {
            lock (SystemFeatures)
            {
                return SystemFeatures.Contains(name);
            }
        }
    }
}
