// Stand-in for Android.Media.MediaScannerConnection (Mono.Android): asks the media scanner to index files for the
// gallery. This device keeps no media index, so there is nothing to add the files to.
using Android.Content;

namespace Android.Media
{
    public class MediaScannerConnection : Java.Lang.Object
    {
        public interface IOnScanCompletedListener
        {
        }

        public static void ScanFile(Context context, string[] paths, string[] mimeTypes, IOnScanCompletedListener callback)
        {
        }
    }
}
