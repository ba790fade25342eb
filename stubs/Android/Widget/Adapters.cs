// Stand-in for Android.Widget.BaseAdapter, BaseAdapter<T>, ArrayAdapter<T>, BaseExpandableListAdapter, AdapterView,
// ListView and GridView (Mono.Android): a list or grid asks its adapter for a view per row (GetView, passing the old
// row back to be reused) whenever the adapter is set or its data changes, and keeps the rows as its children.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// ChoiceMode uses Android's values. AdapterView builds a row for every item, not only the
    /// visible ones as Android does, and folds repeated change notices into one rebuild posted to
    /// the main looper.
    /// </summary>
    public enum ChoiceMode
    {
        None = 0,
        Single = 1,
        Multiple = 2
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        private readonly List<AdapterView> observers = new List<AdapterView>();

        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual void NotifyDataSetChanged()
        {
            AdapterView[] views;
            lock (observers)
            {
                views = observers.ToArray();
            }
            foreach (AdapterView view in views)
            {
                view.RequestRows();
            }
        }

        internal void Observe(AdapterView view)
        {
            lock (observers)
            {
                observers.Add(view);
            }
        }

        internal void Unobserve(AdapterView view)
        {
            lock (observers)
            {
                observers.Remove(view);
            }
        }

        // The item's text for the host's screen dump.
        internal virtual string DescribeItem(int position)
        {
            return GetItem(position)?.ToString();
        }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position)
        {
            return this[position] as Java.Lang.Object;
        }

        internal override string DescribeItem(int position)
        {
            object item = this[position];
            return item?.ToString();
        }
    }

    public class ArrayAdapter<T> : BaseAdapter
    {
        private readonly Context context;
        private readonly int resource;
        private readonly List<T> objects;

        // Like Xamarin's binding, the adapter works on a copy of the list it is given.
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
        {
            this.context = context;
            resource = textViewResourceId;
            this.objects = new List<T>(objects);
        }

        public override int Count
        {
            get
            {
                lock (objects)
                {
                    return objects.Count;
                }
            }
        }

        // A Java object for the item (a plain .NET value is boxed; its ToString is the value's).
        public override Java.Lang.Object GetItem(int position)
        {
            object item;
            lock (objects)
            {
                item = objects[position];
            }
            return item as Java.Lang.Object ?? (item == null ? null : new ValueBox(item));
        }

        internal override string DescribeItem(int position)
        {
            lock (objects)
            {
                return objects[position]?.ToString();
            }
        }

        private sealed class ValueBox : Java.Lang.Object
        {
            private readonly object value;

            public ValueBox(object value)
            {
                this.value = value;
            }

            public override string ToString()
            {
                return value.ToString();
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public void Clear()
        {
            lock (objects)
            {
                objects.Clear();
            }
            NotifyDataSetChanged();
        }

        public void AddAll(ICollection<T> collection)
        {
            lock (objects)
            {
                objects.AddRange(collection);
            }
            NotifyDataSetChanged();
        }

        // A row of the platform list layouts: a TextView showing the item's text.
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Android's simple_list_item_single_choice is a CheckedTextView; here a plain TextView
            // stands in, so rows carry no checked state of their own.
            TextView row = convertView as TextView ?? (resource == Android.Resource.Layout.SimpleListItemSingleChoice
                ? new TextView(context)
                : (TextView)LayoutInflater.From(context).Inflate(resource, parent, false));
            row.Text = DescribeItem(position) ?? "";
            return row;
        }
    }

    public abstract class BaseExpandableListAdapter : Java.Lang.Object
    {
        public abstract int GroupCount { get; }

        public abstract bool HasStableIds { get; }

        public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);

        public abstract long GetChildId(int groupPosition, int childPosition);

        public abstract int GetChildrenCount(int groupPosition);

        public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);

        public abstract Java.Lang.Object GetGroup(int groupPosition);

        public abstract long GetGroupId(int groupPosition);

        public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);

        public abstract bool IsChildSelectable(int groupPosition, int childPosition);

        /// <summary>
        /// Empty here, unlike Android, which tells its registered observers, so a change notice
        /// updates nothing.
        /// </summary>
        public virtual void NotifyDataSetChanged()
        {
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        private BaseAdapter adapter;
        private bool rowsRequested;

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; private set; }
        }

        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public BaseAdapter Adapter
        {
            get { return adapter; }
            set
            {
                adapter?.Unobserve(this);
                adapter = value;
                adapter?.Observe(this);
                RequestRows();
            }
        }

        public Java.Lang.Object GetItemAtPosition(int position)
        {
            return adapter == null || position < 0 ? null : adapter.GetItem(position);
        }

        // Rows are (re)built on the UI thread after the current work, as a layout pass would.
        internal void RequestRows()
        {
            Looper main = Looper.MainLooper;
            // Android always has a main looper; when none exists here, the rows are rebuilt at
            // once, inside the caller's call.
            if (main == null)
            {
                RebuildRows();
                return;
            }
            lock (this)
            {
                if (rowsRequested)
                {
                    return;
                }
                rowsRequested = true;
            }
            main.Post(() =>
            {
                lock (this)
                {
                    rowsRequested = false;
                }
                RebuildRows();
            });
        }

        private void RebuildRows()
        {
            List<View> old = new List<View>();
            for (int i = 0; i < ChildCount; i++)
            {
                old.Add(GetChildAt(i));
            }
            RemoveAllViews();
            if (adapter == null)
            {
                return;
            }
            int count = adapter.Count;
            for (int position = 0; position < count; position++)
            {
                View convert = position < old.Count ? old[position] : null;
                View row = adapter.GetView(position, convert, this);
                if (row == null)
                {
                    continue;
                }
                if (row.Parent != null)
                {
                    row.Parent.RemoveView(row);
                }
                AddView(row);
            }
        }

        // The user taps row `position`: the list's choice is updated, then ItemClick runs.
        internal virtual bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null)
            {
                return false;
            }
            ItemClick(this, new ItemClickEventArgs(position));
            return true;
        }
    }

    public class ListView : AdapterView
    {
        private int checkedItemPosition = -1;

        public ListView(Context context) : base(context)
        {
        }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ChoiceMode ChoiceMode { get; set; }

        // -1 unless the choice mode is Single and a row is checked.
        public int CheckedItemPosition
        {
            get { return ChoiceMode == ChoiceMode.Single ? checkedItemPosition : -1; }
        }

        public void ClearChoices()
        {
            checkedItemPosition = -1;
        }

        internal override bool PerformItemClick(View view, int position, long id)
        {
            // In Multiple mode Android toggles the row's checked state; here nothing is recorded,
            // and only Single mode tracks a checked row.
            if (ChoiceMode == ChoiceMode.Single)
            {
                checkedItemPosition = position;
            }
            bool handled = base.PerformItemClick(view, position, id);
            return handled || ChoiceMode != ChoiceMode.None;
        }

        internal override void ApplyAttributes(XmlAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            switch (attrs.Attr("choiceMode"))
            {
                case "singleChoice":
                    ChoiceMode = ChoiceMode.Single;
                    break;
                case "multipleChoice":
                    ChoiceMode = ChoiceMode.Multiple;
                    break;
            }
        }

        internal override string DescribeState()
        {
            string state = "rows=" + ChildCount + (CheckedItemPosition >= 0 ? " checked=" + CheckedItemPosition : "");
            string rest = base.DescribeState();
            return rest.Length == 0 ? state : state + " " + rest;
        }
    }

    public class GridView : AdapterView
    {
        public GridView(Context context) : base(context)
        {
        }

        public GridView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int NumColumns { get; private set; } = 1;

        public void SetNumColumns(int numColumns)
        {
            NumColumns = numColumns;
        }

        internal override void ApplyAttributes(XmlAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            // Android reads "auto_fit" as -1; here that text fails to parse as an int, and the
            // previous value, 1 by default, is kept.
            NumColumns = attrs.GetAttributeIntValue(XmlAttributeSet.AndroidNs, "numColumns", NumColumns);
        }

        internal override string DescribeState()
        {
            string state = "cells=" + ChildCount + " columns=" + NumColumns;
            string rest = base.DescribeState();
            return rest.Length == 0 ? state : state + " " + rest;
        }
    }
}
