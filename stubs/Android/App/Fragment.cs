// Stand-in for Android.App.Fragment (Mono.Android): a piece of an activity's UI whose lifecycle its FragmentManager
// drives (OnAttach, OnCreate, OnCreateView, OnActivityCreated, OnStart, OnResume; OnHiddenChanged on hide/show;
// OnPause .. OnDetach on removal).
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Fragment : Java.Lang.Object
    {
        internal const int Initializing = 0;
        internal const int Created = 1;
        internal const int ActivityCreated = 2;
        internal const int Started = 3;
        internal const int Resumed = 4;

        private FragmentManager childFragmentManager;

        // Lifecycle state and flags, kept by the FragmentManager.
        internal int state = Initializing;
        internal bool added;
        internal bool hidden;
        internal bool hiddenChanged;
        internal int containerId;

        public Activity Activity { get; internal set; }

        public FragmentManager FragmentManager { get; internal set; }

        public FragmentManager ChildFragmentManager
        {
            get
            {
                if (childFragmentManager == null)
                {
                    childFragmentManager = new FragmentManager(Activity, this);
                }
                return childFragmentManager;
            }
        }

        internal FragmentManager ChildManagerIfAny
        {
            get { return childFragmentManager; }
        }

        public Resources Resources
        {
            get
            {
                if (Activity == null)
                {
                    throw new System.InvalidOperationException("Fragment " + this + " not attached to Activity");
                }
                return Activity.Resources;
            }
        }

        public int Id { get; internal set; }

        public string Tag { get; internal set; }

        public View View { get; internal set; }

        public Bundle Arguments { get; set; }

        public Fragment TargetFragment { get; private set; }

        public bool IsAdded
        {
            get { return Activity != null && added; }
        }

        public bool IsHidden
        {
            get { return hidden; }
        }

        public void SetTargetFragment(Fragment fragment, int requestCode)
        {
            // The request code is dropped in this stub, whereas Android keeps it as the fragment's
            // TargetRequestCode.
            TargetFragment = fragment;
        }

        public virtual void OnAttach(Context context)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnDetach()
        {
        }

        public virtual void OnHiddenChanged(bool hidden)
        {
        }

        public virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        // Called by the manager just before OnCreateView (a DialogFragment makes its dialog here).
        internal virtual LayoutInflater GetLayoutInflaterInternal(Bundle savedInstanceState)
        {
            return LayoutInflater.ForFragment(Activity, ChildFragmentManager);
        }
    }
}
