// Stand-in for Android.Widget.TextView, EditText and Button (Mono.Android): text, colour, size and typeface kept;
// setting the text raises TextChanged as Android's text watchers see it.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        private string text = "";
        private readonly Paint paint = new Paint();

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public virtual string Text
        {
            get { return text; }
            set
            {
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0));
            }
        }

        public int CurrentTextColor { get; private set; } = unchecked((int)0xFF000000);

        // The text colour last set by the app, for the screen dump: a colour resource's name or "#AARRGGBB".
        internal string TextColorName { get; private set; }

        public float TextSize { get; set; } = 14f;

        public Typeface Typeface { get; set; }

        public Paint Paint
        {
            get { return paint; }
        }

        public void SetTextColor(Color color)
        {
            CurrentTextColor = color.ToArgb();
            TextColorName = color.ToString();
        }

        public void SetTextColor(ColorStateList colors)
        {
            CurrentTextColor = colors.DefaultColor;
            TextColorName = colors.Name ?? new Color(colors.DefaultColor).ToString();
        }

        public virtual void SetTextSize(ComplexUnitType unit, float size)
        {
            // The unit is ignored and the size is kept as given, whereas Android converts it to
            // pixels, so its TextSize then reads in pixels.
            TextSize = size;
        }

        internal override void ApplyAttributes(XmlAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            string value = attrs.Attr("text");
            if (value != null)
            {
                text = LayoutInflater.Text(Context, value);
            }
            string color = attrs.Attr("textColor");
            if (color != null && (color.StartsWith("#") || color.StartsWith("@color/")))
            {
                CurrentTextColor = Resources.Instance.ColorValue(color, 0);
            }
        }

        internal override string DescribeState()
        {
            string state = "text=\"" + Text.Replace("\n", "\\n") + "\"" + (TextColorName != null ? " color=" + TextColorName : "");
            string rest = base.DescribeState();
            return rest.Length == 0 ? state : state + " " + rest;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
            Clickable = true;
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Clickable = true;
        }

        // Moves the cursor (no cursor is drawn).
        public void SetSelection(int index)
        {
            // A valid index is not stored, and a bad one throws ArgumentOutOfRangeException where
            // Android throws Java.Lang.IndexOutOfBoundsException.
            if (index < 0 || index > Text.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "setSelection " + index + " out of range [0, " + Text.Length + "]");
            }
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
            Clickable = true;
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if (!(attrs is XmlAttributeSet xml) || xml.Attr("clickable") == null)
            {
                Clickable = true;
            }
        }
    }
}
