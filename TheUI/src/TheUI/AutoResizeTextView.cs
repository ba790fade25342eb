/*
 * A TextView for the 0-100 / 0-400 timers and the seek-bar label of the ODO dialog. Fitting the text
 * size to the view is the renderer's work; the view itself keeps what a TextView keeps.
 */
using Android.Content;
using Android.Util;
using Android.Widget;

namespace TheUI
{
    public class AutoResizeTextView : TextView
    {
        public AutoResizeTextView(Context context) : base(context)
        {
        }

        public AutoResizeTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
