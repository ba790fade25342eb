// Stand-in for Android.Views.ViewGroup and its LayoutParams (Mono.Android): a view holding child views.
using System.Collections.Generic;
using Android.Content;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// Children are only kept in a list, never measured or laid out, unlike Android's ViewGroup.
    /// </summary>
    public class ViewGroup : View
    {
        private readonly List<View> children = new List<View>();

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
        }

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int ChildCount
        {
            get { return children.Count; }
        }

        public View GetChildAt(int index)
        {
            return index >= 0 && index < children.Count ? children[index] : null;
        }

        internal void AddView(View child)
        {
            AddView(child, -1, child.LayoutParameters ?? new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent));
        }

        public void AddView(View child, LayoutParams @params)
        {
            AddView(child, -1, @params);
        }

        internal void AddView(View child, int index, LayoutParams @params)
        {
            if (child.Parent != null)
            {
                throw new System.InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            child.LayoutParameters = @params;
            child.Parent = this;
            if (index < 0 || index > children.Count)
            {
                children.Add(child);
            }
            else
            {
                children.Insert(index, child);
            }
            OnChildAdded(child);
        }

        internal void RemoveView(View view)
        {
            if (children.Remove(view))
            {
                view.Parent = null;
            }
        }

        internal void RemoveAllViews()
        {
            foreach (View child in children)
            {
                child.Parent = null;
            }
            children.Clear();
        }

        internal virtual void OnChildAdded(View child)
        {
        }

        internal override View FindViewTraversal(int id)
        {
            if (id == Id)
            {
                return this;
            }
            foreach (View child in children)
            {
                View found = child.FindViewTraversal(id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        // Layout params for a child element of this group read from its layout_* attributes.
        internal virtual LayoutParams GenerateLayoutParams(XmlAttributeSet attrs)
        {
            // Android's ViewGroup gives plain LayoutParams and throws when layout_width or
            // layout_height is missing; here MarginLayoutParams come back, a missing size becomes
            // WrapContent, and layout_margin attributes are not read, so the margins stay 0.
            return new MarginLayoutParams(LayoutInflater.Dimension(attrs.Attr("layout_width"), LayoutParams.WrapContent),
                LayoutInflater.Dimension(attrs.Attr("layout_height"), LayoutParams.WrapContent));
        }
    }

    public enum WindowFeatures
    {
        NoTitle = 1
    }

    public enum FocusSearchDirection
    {
        Left = 17,
        Right = 66
    }
}
