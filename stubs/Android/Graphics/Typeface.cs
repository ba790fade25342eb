// Stand-in for Android.Graphics.Typeface (Mono.Android): a font loaded from the app's assets (only its name is kept).
using Android.Content.Res;

namespace Android.Graphics
{
    public class Typeface : Java.Lang.Object
    {
        private Typeface(string path)
        {
            Path = path;
        }

        internal string Path { get; private set; }

        // Throws when the asset is missing, as Android does ("native typeface cannot be made").
        public static Typeface CreateFromAsset(AssetManager mgr, string path)
        {
            if (!mgr.Exists(path))
            {
                throw new Java.Lang.RuntimeException("Font asset not found " + path);
            }
            return new Typeface(path);
        }
    }
}
