// Stand-in for Android.Content.Context (Mono.Android), resources part: the app's resources and assets.
using Android.Content.Res;

namespace Android.Content
{
    public abstract partial class Context
    {
        public virtual Resources Resources
        {
            get { return Resources.Instance; }
        }

        public virtual AssetManager Assets
        {
            get { return AssetManager.Instance; }
        }

        public string GetString(int resId)
        {
            return Resources.GetString(resId);
        }
    }
}
