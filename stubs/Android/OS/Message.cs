// Stand-in for Android.OS.Message (Mono.Android): a message for a Handler.
namespace Android.OS
{
    public sealed class Message : Java.Lang.Object
    {
        public int What;
    }
}
