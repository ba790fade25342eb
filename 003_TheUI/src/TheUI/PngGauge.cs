/*
 * The round progress gauge of an LV icon cell. SetProgress gives the value in percent of the
 * parameter's range; the view keeps it for the renderer, which draws the gauge image.
 */
using Android.Content;
using Android.Util;
using Android.Views;

namespace TheUI
{
    public class PngGauge : View
    {
        public int Progress { get; private set; }

        public PngGauge(Context context) : base(context)
        {
        }

        public PngGauge(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void SetProgress(int progress)
        {
            Progress = progress;
        }
    }
}
