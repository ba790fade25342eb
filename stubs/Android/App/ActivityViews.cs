// Stand-in for Android.App.Activity (Mono.Android), views part: the content view built from a layout, view lookup,
// the layout inflater, the fragment manager and window features.
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public partial class Activity
    {
        private FrameLayout content;
        private FragmentManager fragmentManager;

        // The window's content frame holding the view set by SetContentView (null before).
        internal ViewGroup ContentFrame
        {
            get { return content; }
        }

        private FrameLayout Content
        {
            get
            {
                if (content == null)
                {
                    content = new FrameLayout(this);
                    content.WindowAttached = () => !destroyed && AndroidHostRuntime.CurrentActivity == this;
                }
                return content;
            }
        }

        public LayoutInflater LayoutInflater
        {
            get { return LayoutInflater.From(this); }
        }

        public FragmentManager FragmentManager
        {
            get
            {
                if (fragmentManager == null)
                {
                    fragmentManager = new FragmentManager(this, null);
                }
                return fragmentManager;
            }
        }

        public void SetContentView(int layoutResID)
        {
            Content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Content, true);
        }

        public View FindViewById(int id)
        {
            return content?.FindViewById(id);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindViewById(id);
        }

        public bool RequestWindowFeature(WindowFeatures featureId)
        {
            return true;
        }
    }
}
