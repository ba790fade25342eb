// Stand-in for Android.Preferences.PreferenceManager (Mono.Android).
using Android.Content;

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        // The app's default preferences: PACKAGE_preferences.
        public static ISharedPreferences GetDefaultSharedPreferences(Context context)
        {
            return context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);
        }
    }
}
