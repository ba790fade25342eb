// Stand-in for Android.Locations.LocationManager (Mono.Android): which location providers are switched on.
using System.Collections.Generic;

namespace Android.Locations
{
    public class LocationManager : Java.Lang.Object
    {
        // Provider name -> switched on; the host may change it. GPS starts on.
        public readonly Dictionary<string, bool> ProviderEnabled = new Dictionary<string, bool> { { "gps", true } };

        public bool IsProviderEnabled(string provider)
        {
            lock (ProviderEnabled)
            {
                bool on;
                return ProviderEnabled.TryGetValue(provider, out on) && on;
            }
        }
    }
}
