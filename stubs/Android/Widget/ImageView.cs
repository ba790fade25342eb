// Stand-in for Android.Widget.ImageView and ImageButton (Mono.Android): the image shown is recorded (a drawable
// resource id, a drawable or a bitmap), never drawn.
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Unlike Android, nothing is drawn: the view only keeps the image it is given (a drawable
    /// resource, a drawable or a bitmap) and its scale type, and DescribeState reports that image
    /// ahead of the base view's state.
    /// </summary>
    public class ImageView : View
    {
        public sealed class ScaleType : Java.Lang.Object
        {
            private readonly string name;

            private ScaleType(string name)
            {
                this.name = name;
            }

            public static readonly ScaleType FitXy = new ScaleType("FIT_XY");
            internal static readonly ScaleType FitCenter = new ScaleType("FIT_CENTER");

            public override string ToString()
            {
                return name;
            }
        }

        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal Drawable Drawable { get; private set; }

        internal ScaleType CurrentScaleType { get; private set; } = ScaleType.FitCenter;

        public void SetImageResource(int resId)
        {
            Drawable = resId == 0 ? null : Resources.Instance.GetDrawable(resId);
        }

        public void SetImageDrawable(Drawable drawable)
        {
            Drawable = drawable;
        }

        public void SetImageBitmap(Bitmap bm)
        {
            Drawable = new BitmapDrawable(bm);
        }

        public void SetScaleType(ScaleType scaleType)
        {
            CurrentScaleType = scaleType;
        }

        internal override void ApplyAttributes(XmlAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            // Only an android:src that starts with @drawable/ sets the image here, whereas Android
            // also takes other drawable references such as @mipmap/ or @color/.
            int? src = Android.App.AndroidHostResources.Reference(attrs.Attr("src"));
            if (src.HasValue && attrs.Attr("src").StartsWith("@drawable/"))
            {
                Drawable = new Drawable { ResourceId = src.Value };
            }
        }

        internal override string DescribeState()
        {
            string state = Drawable == null ? "image=none" : "image=" + Drawable.Describe();
            string rest = base.DescribeState();
            return rest.Length == 0 ? state : state + " " + rest;
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
            Clickable = true;
        }

        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if (!(attrs is XmlAttributeSet xml) || xml.Attr("clickable") == null)
            {
                Clickable = true;
            }
        }
    }
}
