// Stand-in for Android.Views.View (Mono.Android): a view keeps its state (id, tag, visibility, enabled, background)
// and runs the app's click handlers; no measuring or drawing.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// ViewStates uses Android's values; a View here only stores state and runs handlers, and
    /// Invalidate does nothing where Android schedules a redraw.
    /// </summary>
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public class View : Java.Lang.Object
    {
        private readonly Dictionary<int, object> keyedTags = new Dictionary<int, object>();
        private EventHandler click;
        private EventHandler<LongClickEventArgs> longClick;
        private IOnClickListener clickListener;
        private bool enabled = true;

        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
            XmlAttributeSet xml = attrs as XmlAttributeSet;
            if (xml != null)
            {
                ApplyAttributes(xml);
            }
        }

        public Context Context { get; private set; }

        public int Id { get; set; }

        // Xamarin types it Java.Lang.Object; any value boxes here (strings, ints, view holders).
        public object Tag { get; set; }

        public ViewStates Visibility { get; set; }

        public virtual bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        public bool Clickable { get; set; }

        internal bool LongClickable { get; set; }

        public virtual bool Selected { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        // Never laid out: no size.
        public int Width
        {
            get { return 0; }
        }

        public int Height
        {
            get { return 0; }
        }

        internal ViewGroup Parent { get; set; }

        public Drawable Background { get; set; }

        // Set on the root view of a shown window (activity content, dialog); IsShown needs it.
        internal Func<bool> WindowAttached { get; set; }

        // Visible itself and up to an attached window root.
        public bool IsShown
        {
            get
            {
                View v = this;
                while (true)
                {
                    if (v.Visibility != ViewStates.Visible)
                    {
                        return false;
                    }
                    if (v.Parent == null)
                    {
                        return v.WindowAttached != null && v.WindowAttached();
                    }
                    v = v.Parent;
                }
            }
        }

        public event EventHandler Click
        {
            add
            {
                click += value;
                Clickable = true;
            }
            remove { click -= value; }
        }

        public event EventHandler<LongClickEventArgs> LongClick
        {
            add
            {
                longClick += value;
                LongClickable = true;
            }
            remove { longClick -= value; }
        }

        public void SetOnClickListener(IOnClickListener l)
        {
            clickListener = l;
            Clickable = true;
        }

        // performClick(): runs the click listener; true if there was one.
        public virtual bool PerformClick()
        {
            bool handled = false;
            if (clickListener != null)
            {
                clickListener.OnClick(this);
                handled = true;
            }
            if (click != null)
            {
                click(this, EventArgs.Empty);
                handled = true;
            }
            return handled;
        }

        internal bool PerformLongClick()
        {
            if (longClick == null)
            {
                return false;
            }
            LongClickEventArgs e = new LongClickEventArgs(true);
            longClick(this, e);
            return e.Handled;
        }

        /// <summary>
        /// Android throws IllegalArgumentException for a key that is not an id from the app's
        /// resources; here any int key is accepted.
        /// </summary>
        public void SetTag(int key, object tag)
        {
            keyedTags[key] = tag;
        }

        public void SetBackgroundDrawable(Drawable background)
        {
            Background = background;
        }

        public void SetBackgroundResource(int resid)
        {
            Background = resid == 0 ? null : Android.Content.Res.Resources.Instance.GetDrawable(resid);
        }

        public virtual void SetBackgroundColor(Color color)
        {
            Background = new ColorDrawable(color);
        }

        public void Invalidate()
        {
        }

        public View FindViewById(int id)
        {
            return FindViewTraversal(id);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindViewTraversal(id);
        }

        internal virtual View FindViewTraversal(int id)
        {
            return id == Id ? this : null;
        }

        // Reads this view's layout attributes (called from the (Context, IAttributeSet) constructor).
        internal virtual void ApplyAttributes(XmlAttributeSet attrs)
        {
            string id = attrs.Attr("id");
            if (id != null)
            {
                Id = Android.App.AndroidHostResources.Reference(id) ?? 0;
            }
            string tag = attrs.Attr("tag");
            if (tag != null)
            {
                Tag = LayoutInflater.Text(Context, tag);
            }
            switch (attrs.Attr("visibility"))
            {
                case "invisible":
                    Visibility = ViewStates.Invisible;
                    break;
                case "gone":
                    Visibility = ViewStates.Gone;
                    break;
            }
            if (attrs.Attr("enabled") == "false")
            {
                enabled = false;
            }
            if (attrs.Attr("clickable") != null)
            {
                Clickable = attrs.Attr("clickable") == "true";
            }
            // Only "#" colours and @drawable/ references set a background here; other values such
            // as @color/ leave it unchanged, whereas Android resolves them.
            string background = attrs.Attr("background");
            int? backgroundId = Android.App.AndroidHostResources.Reference(background);
            if (background != null && background.StartsWith("#"))
            {
                Background = new ColorDrawable(Color.ParseColor(background));
            }
            else if (background != null && background.StartsWith("@drawable/") && backgroundId.HasValue)
            {
                Background = new Drawable { ResourceId = backgroundId.Value };
            }
        }

        // One line for the host's screen dump: state beyond id and class.
        internal virtual string DescribeState()
        {
            return Background != null ? "background=" + Background.Describe() : "";
        }
    }
}
