// Stand-in for Android.Content.Context (Mono.Android): the app's view of its environment. What a real ContextImpl does
// (system services, preferences, starting activities) is done here through AndroidHostRuntime.
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Android.Content
{
    public abstract partial class Context : Java.Lang.Object
    {
        public const string BluetoothService = "bluetooth";
        public const string LocationService = "location";

        public virtual Context ApplicationContext
        {
            get { return AndroidHostRuntime.Application; }
        }

        public virtual Looper MainLooper
        {
            get { return Looper.MainLooper; }
        }

        public virtual string PackageName
        {
            get { return AndroidHostRuntime.PackageName; }
        }

        public virtual PackageManager PackageManager
        {
            get { return AndroidHostRuntime.PackageManager; }
        }

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            return AndroidHostRuntime.GetSystemService(name);
        }

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            // The mode is ignored and each call builds a new object; Android hands back one shared
            // instance per name within the process.
            return new SharedPreferences(name);
        }

        public virtual void StartActivity(Intent intent)
        {
            AndroidHostRuntime.StartActivity(intent);
        }
    }

    public enum FileCreationMode
    {
        Private = 0
    }
}
