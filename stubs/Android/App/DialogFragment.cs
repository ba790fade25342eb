// Stand-in for Android.App.DialogFragment (Mono.Android): a fragment shown in its own dialog. Show adds it to the
// manager; its dialog is made before OnCreateView, holds the fragment's view and shows when the fragment starts;
// Dismiss closes the dialog and removes the fragment.
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class DialogFragment : Fragment
    {
        private bool cancelable = true;

        public Dialog Dialog { get; private set; }

        public bool Cancelable
        {
            get { return cancelable; }
            set
            {
                cancelable = value;
                Dialog?.SetCancelable(value);
            }
        }

        internal bool ShowsDialog
        {
            get { return containerId == 0; }
        }

        public void Show(FragmentManager manager, string tag)
        {
            manager.BeginTransaction().Add(this, tag).Commit();
        }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return new Dialog(Activity);
        }

        public virtual void Dismiss()
        {
            Dialog?.Dismiss();
            if (FragmentManager != null)
            {
                FragmentManager.BeginTransaction().Remove(this).CommitAllowingStateLoss();
            }
        }

        internal override LayoutInflater GetLayoutInflaterInternal(Bundle savedInstanceState)
        {
            if (ShowsDialog)
            {
                Dialog = OnCreateDialog(savedInstanceState);
            }
            return base.GetLayoutInflaterInternal(savedInstanceState);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            if (ShowsDialog && Dialog != null)
            {
                // Unlike Android, which throws IllegalStateException when the fragment's view
                // already has a parent, this stub sets the view as the dialog's content as it is.
                if (View != null)
                {
                    Dialog.SetContentView(View);
                }
                Dialog.SetCancelable(cancelable);
            }
        }

        public override void OnStart()
        {
            base.OnStart();
            Dialog?.Show();
        }

        public override void OnStop()
        {
            base.OnStop();
            Dialog?.Hide();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            if (Dialog != null)
            {
                Dialog.Dismiss();
                Dialog = null;
            }
        }
    }
}
