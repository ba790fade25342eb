// Stand-in for Android.App.FragmentManager and FragmentTransaction (Mono.Android): transactions run their operations
// (add, remove, hide, show) on the UI thread after the current work, as Android's commit does, then bring
// each added fragment up to resumed (its view goes into its container) and report hide/show changes.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class FragmentManager : Java.Lang.Object
    {
        private readonly List<Fragment> added = new List<Fragment>();
        private readonly List<FragmentTransaction> pending = new List<FragmentTransaction>();
        private bool executeScheduled;

        internal FragmentManager(Activity host, Fragment parent)
        {
            Host = host;
            Parent = parent;
        }

        internal Activity Host { get; private set; }

        // The fragment owning this child manager (null for an activity's manager).
        internal Fragment Parent { get; private set; }

        public FragmentTransaction BeginTransaction()
        {
            return new FragmentTransaction(this);
        }

        private Fragment FindFragmentById(int id)
        {
            for (int i = added.Count - 1; i >= 0; i--)
            {
                if (added[i].Id == id)
                {
                    return added[i];
                }
            }
            return null;
        }

        public T FindFragmentById<T>(int id) where T : Fragment
        {
            return (T)FindFragmentById(id);
        }

        internal void Enqueue(FragmentTransaction transaction)
        {
            lock (pending)
            {
                pending.Add(transaction);
                if (executeScheduled)
                {
                    return;
                }
                executeScheduled = true;
            }
            Post(() => ExecutePendingTransactions());
        }

        // Runs the action on the UI thread after the current work (at once when no UI thread runs).
        private static void Post(Action action)
        {
            if (Looper.MainLooper == null)
            {
                action();
            }
            else
            {
                Looper.MainLooper.Post(action);
            }
        }

        internal bool ExecutePendingTransactions()
        {
            bool any = false;
            while (true)
            {
                FragmentTransaction next;
                lock (pending)
                {
                    if (pending.Count == 0)
                    {
                        executeScheduled = false;
                        return any;
                    }
                    next = pending[0];
                    pending.RemoveAt(0);
                }
                Execute(next);
                any = true;
            }
        }

        private void Execute(FragmentTransaction transaction)
        {
            List<Fragment> removed = new List<Fragment>();
            foreach (FragmentTransaction.Op op in transaction.Ops)
            {
                Fragment f = op.Fragment;
                switch (op.Kind)
                {
                    case FragmentTransaction.OpKind.Add:
                        AddFragment(f, op.ContainerId, op.Tag);
                        break;
                    case FragmentTransaction.OpKind.Remove:
                        RemoveFragment(f, removed);
                        break;
                    case FragmentTransaction.OpKind.Hide:
                        if (!f.hidden)
                        {
                            f.hidden = true;
                            f.hiddenChanged = !f.hiddenChanged;
                        }
                        break;
                    case FragmentTransaction.OpKind.Show:
                        if (f.hidden)
                        {
                            f.hidden = false;
                            f.hiddenChanged = !f.hiddenChanged;
                        }
                        break;
                }
            }
            foreach (Fragment f in removed)
            {
                TearDown(f);
            }
            foreach (Fragment f in added.ToList())
            {
                MoveToState(f, TargetState);
            }
            foreach (Fragment f in added.ToList())
            {
                if (f.hiddenChanged)
                {
                    f.hiddenChanged = false;
                    if (f.View != null)
                    {
                        f.View.Visibility = f.hidden ? ViewStates.Gone : ViewStates.Visible;
                    }
                    f.OnHiddenChanged(f.hidden);
                }
            }
        }

        private void AddFragment(Fragment f, int containerId, string tag)
        {
            if (added.Contains(f))
            {
                throw new InvalidOperationException("Fragment already added: " + f);
            }
            if (containerId != 0)
            {
                f.containerId = containerId;
                f.Id = containerId;
            }
            if (tag != null)
            {
                f.Tag = tag;
            }
            f.FragmentManager = this;
            f.Activity = Host;
            f.added = true;
            added.Add(f);
        }

        private void RemoveFragment(Fragment f, List<Fragment> removed)
        {
            if (added.Remove(f))
            {
                f.added = false;
                removed.Add(f);
            }
        }

        // An activity's fragments go up to resumed; a child manager's follow their parent fragment.
        private int TargetState
        {
            // Android instead takes the state its manager has reached with the host activity's own
            // lifecycle, so there an added fragment stops short of resumed while the activity is
            // only created or started.
            get { return Parent == null ? Fragment.Resumed : Parent.state; }
        }

        // A <fragment> element being inflated: created with its view now, the rest of its lifecycle follows its host.
        internal View AddFromLayout(Fragment f, ViewGroup parent)
        {
            f.FragmentManager = this;
            f.Activity = Host;
            f.added = true;
            added.Add(f);
            MoveToState(f, Fragment.Created);
            View view = CreateView(f, parent);
            f.View = view;
            if (Parent == null)
            {
                Post(() => MoveToState(f, TargetState));
            }
            return view;
        }

        private View CreateView(Fragment f, ViewGroup container)
        {
            LayoutInflater inflater = f.GetLayoutInflaterInternal(null);
            return f.OnCreateView(inflater, container, null);
        }

        internal void MoveToState(Fragment f, int target)
        {
            if (f.state < Fragment.Created && target >= Fragment.Created)
            {
                f.OnAttach(Host);
                f.OnCreate(null);
                f.state = Fragment.Created;
            }
            if (f.state < Fragment.ActivityCreated && target >= Fragment.ActivityCreated)
            {
                if (f.View == null)
                {
                    ViewGroup container = null;
                    if (f.containerId != 0)
                    {
                        container = FindContainer(f.containerId);
                        if (container == null)
                        {
                            throw new ArgumentException("No view found for id 0x" + f.containerId.ToString("x") + " (" + (AndroidHostResources.NameOf("Id", f.containerId) ?? "unknown") + ") for fragment " + f);
                        }
                    }
                    View view = CreateView(f, container);
                    f.View = view;
                    if (view != null)
                    {
                        if (f.hidden)
                        {
                            view.Visibility = ViewStates.Gone;
                        }
                        container?.AddView(view);
                    }
                }
                // Android calls OnViewCreated with the new view before OnActivityCreated, but this
                // stub has no such callback.
                f.OnActivityCreated(null);
                f.state = Fragment.ActivityCreated;
                f.ChildManagerIfAny?.DispatchState(Fragment.ActivityCreated);
            }
            if (f.state < Fragment.Started && target >= Fragment.Started)
            {
                f.OnStart();
                f.state = Fragment.Started;
                f.ChildManagerIfAny?.DispatchState(Fragment.Started);
            }
            if (f.state < Fragment.Resumed && target >= Fragment.Resumed)
            {
                f.OnResume();
                f.state = Fragment.Resumed;
                f.ChildManagerIfAny?.DispatchState(Fragment.Resumed);
            }
        }

        private void DispatchState(int target)
        {
            foreach (Fragment f in added.ToList())
            {
                MoveToState(f, target);
            }
        }

        private ViewGroup FindContainer(int id)
        {
            View found = Parent == null ? Host.FindViewById(id) : Parent.View?.FindViewById(id);
            return found as ViewGroup;
        }

        private void TearDown(Fragment f)
        {
            f.ChildManagerIfAny?.TearDownAll();
            if (f.state >= Fragment.Resumed)
            {
                f.OnPause();
            }
            if (f.state >= Fragment.Started)
            {
                f.OnStop();
            }
            if (f.state >= Fragment.ActivityCreated)
            {
                f.OnDestroyView();
                if (f.View != null && f.View.Parent != null)
                {
                    f.View.Parent.RemoveView(f.View);
                }
                f.View = null;
            }
            if (f.state >= Fragment.Created)
            {
                f.OnDestroy();
                f.OnDetach();
            }
            f.state = Fragment.Initializing;
            f.Activity = null;
            f.FragmentManager = null;
        }

        private void TearDownAll()
        {
            foreach (Fragment f in added.ToList())
            {
                added.Remove(f);
                f.added = false;
                TearDown(f);
            }
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        internal enum OpKind
        {
            Add,
            Remove,
            Hide,
            Show
        }

        internal sealed class Op
        {
            public OpKind Kind;
            public Fragment Fragment;
            public int ContainerId;
            public string Tag;
        }

        private readonly FragmentManager manager;
        private readonly List<Op> ops = new List<Op>();
        private bool committed;

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        internal IReadOnlyList<Op> Ops
        {
            get { return ops; }
        }

        private FragmentTransaction AddOp(OpKind kind, Fragment fragment, int containerId, string tag)
        {
            ops.Add(new Op { Kind = kind, Fragment = fragment, ContainerId = containerId, Tag = tag });
            return this;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment)
        {
            return AddOp(OpKind.Add, fragment, containerViewId, null);
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            return AddOp(OpKind.Add, fragment, containerViewId, tag);
        }

        public FragmentTransaction Add(Fragment fragment, string tag)
        {
            return AddOp(OpKind.Add, fragment, 0, tag);
        }

        public FragmentTransaction Remove(Fragment fragment)
        {
            return AddOp(OpKind.Remove, fragment, 0, null);
        }

        public FragmentTransaction Hide(Fragment fragment)
        {
            return AddOp(OpKind.Hide, fragment, 0, null);
        }

        public FragmentTransaction Show(Fragment fragment)
        {
            return AddOp(OpKind.Show, fragment, 0, null);
        }

        // Schedules the operations on the UI thread; returns -1 (not on the back stack).
        public int Commit()
        {
            if (committed)
            {
                throw new InvalidOperationException("commit already called");
            }
            committed = true;
            manager.Enqueue(this);
            return -1;
        }

        public int CommitAllowingStateLoss()
        {
            // Same as Commit in this stub, which keeps no saved-state flag, whereas on Android,
            // Commit throws once the activity has saved its state and this call does not.
            return Commit();
        }
    }
}
