// Stand-in for Android.Provider.Settings (Mono.Android): the system settings screens an app can open by action.
namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
    }
}
