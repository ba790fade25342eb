// Stand-in for Android.Content.PM.ConfigChanges (Mono.Android): configuration changes an activity handles itself.
using System;

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Locale = 0x4,
        Orientation = 0x80,
        ScreenSize = 0x400
    }
}
