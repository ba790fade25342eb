// Stand-in for Android.OS.Environment (Mono.Android): the shared external storage is a folder in the host's data folder.
namespace Android.OS
{
    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory
        {
            get { return new Java.IO.File(Android.App.AndroidHostRuntime.ExternalStorageFolder); }
        }
    }
}
