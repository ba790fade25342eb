// Stand-in for Android.Widget.VideoView (Mono.Android): records the video it was given and whether it plays.
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class VideoView : View
    {
        public VideoView(Context context) : base(context)
        {
        }

        public VideoView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal Android.Net.Uri VideoUri { get; private set; }

        internal bool IsPlaying { get; private set; }

        public void SetVideoURI(Android.Net.Uri uri)
        {
            VideoUri = uri;
        }

        public void Start()
        {
            // IsPlaying becomes true at once, whereas Android's VideoView plays only after its
            // media player has prepared the video.
            IsPlaying = VideoUri != null;
        }

        // "android.resource://package/ID" names a raw resource; the dump shows its name.
        internal override string DescribeState()
        {
            if (VideoUri == null)
            {
                return "video=none";
            }
            string shown = VideoUri.ToString();
            if (VideoUri.Scheme == "android.resource" && int.TryParse(VideoUri.Path.TrimStart('/'), out int id))
            {
                shown = Android.App.AndroidHostResources.NameOf("Raw", id) ?? shown;
            }
            return "video=" + shown + (IsPlaying ? " playing" : "");
        }
    }
}
