/*
 * The round progress gauge of an LV icon cell. SetProgress gives the value in percent of the
 * parameter's range; the view keeps it (a ProgressBar of max 100) for the renderer, which draws the gauge image.
 */
using Android.Content;
using Android.Util;
using Android.Widget;

namespace TheUI
{
    public class PngGauge : ProgressBar
    {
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
