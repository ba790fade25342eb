/*
 * LiveDataObj looks up, in a given view, the title, value and unit TextViews and the
 * RelativeLayout container of four quadrants, tags each container with its quadrant name and
 * exposes all of them through properties. Its setters change only the four value views' typeface
 * or size, using a digital-style font loaded from the app's assets. DTCObj is a Java.Lang.Object
 * holder for a single title string.
 */
using System;
using Android.Views;
using Android.Graphics;
using Android.Content;
using Android.Widget;
using Android.Util;

namespace TheUI
{
    #region 单列表数据
    public class LiveDataObj
    {
        private TextView tvLeftTopTitle, tvLeftTopValue, tvLeftTopUnit;
        private TextView tvRightTopTitle, tvRightTopValue, tvRightTopUnit;
        private TextView tvLeftBottomTitle, tvLeftBottomValue, tvLeftBottomUnit;
        private TextView tvRightBottomTitle, tvRightBottomValue, tvRightBottomUnit;

        private RelativeLayout rlLeftTop, rlRightTop, rlLeftBottom, rlRightBottom;

        private View view;

        private Typeface typeDigital7;
        private Context mContext;

        public LiveDataObj(View view, Context context)
        {
            this.mContext = context;
            this.view = view;

            // A missing or unreadable font asset does not stop construction: it shows a toast,
            // logs, and leaves typeDigital7 null for later calls.
            try
            {
                typeDigital7 = Typeface.CreateFromAsset(mContext.Assets, "fonts/digital_7.ttf");
            }
            catch (Exception)
            {
                Toast.MakeText(mContext, "fonts/digital_7.ttf is no exsit", ToastLength.Short).Show();

                Log.Debug("error", "fonts/digital_7.ttf is no exsit");
            }

            // Must run before any setter or property is used, since they all read the fields it
            // fills.
            InitComponent();
        }



        private void InitComponent()
        {
            // FindViewById returns null for an id not in this layout; the Tag assignments below
            // then throw for a missing container.
            tvLeftTopTitle = view.FindViewById<TextView>(Resource.Id.tvLeftTopTitle);
            tvLeftTopValue = view.FindViewById<TextView>(Resource.Id.tvLeftTopValue);
            tvLeftTopUnit = view.FindViewById<TextView>(Resource.Id.tvLeftTopValueUnit);

            tvRightTopTitle = view.FindViewById<TextView>(Resource.Id.tvRightTopTitle);
            tvRightTopValue = view.FindViewById<TextView>(Resource.Id.tvRightTopValue);
            tvRightTopUnit = view.FindViewById<TextView>(Resource.Id.tvRightTopValueUnit);

            tvLeftBottomTitle = view.FindViewById<TextView>(Resource.Id.tvLeftBottomTitle);
            tvLeftBottomValue = view.FindViewById<TextView>(Resource.Id.tvLeftBottomValue);
            tvLeftBottomUnit = view.FindViewById<TextView>(Resource.Id.tvLeftBottomValueUnit);

            tvRightBottomTitle = view.FindViewById<TextView>(Resource.Id.tvRightBottomTitle);
            tvRightBottomValue = view.FindViewById<TextView>(Resource.Id.tvRightBottomValue);
            tvRightBottomUnit = view.FindViewById<TextView>(Resource.Id.tvRightBottomValueUnit);

            rlLeftTop = view.FindViewById<RelativeLayout>(Resource.Id.rlLeftTop);
            rlRightTop = view.FindViewById<RelativeLayout>(Resource.Id.rlRightTop);
            rlLeftBottom = view.FindViewById<RelativeLayout>(Resource.Id.rlLeftBottom);
            rlRightBottom = view.FindViewById<RelativeLayout>(Resource.Id.rlRightBottom);

            // These strings are the same quadrant names that DialogLiveDataAdapter compares with
            // DialogLiveDataFragment.getLocation(), so each container's Tag names its quadrant in
            // that vocabulary.
            rlLeftTop.Tag = "leftTop";
            rlRightTop.Tag = "rightTop";
            rlLeftBottom.Tag = "leftBottom";
            rlRightBottom.Tag = "rightBottom";

        }

        public void SetAllTextToDigital7(bool digital7)
        {
            // Only true has an effect; false leaves whatever typeface the value views already
            // have. Titles and units are never changed.
            if (digital7)
            {
                tvLeftTopValue.Typeface = typeDigital7;
                tvRightTopValue.Typeface = typeDigital7;
                tvRightBottomValue.Typeface = typeDigital7;
                tvLeftBottomValue.Typeface = typeDigital7;
            }
        }

        public void SetAllTextFontSize(float fontSize)
        {
            // Size is in scaled pixels, so the system font scale multiplies it: 30 at a scale of
            // 1.15 renders at 34.5 dp.
            tvLeftTopValue.SetTextSize(ComplexUnitType.Sp, fontSize);
            tvRightTopValue.SetTextSize(ComplexUnitType.Sp, fontSize);
            tvRightBottomValue.SetTextSize(ComplexUnitType.Sp, fontSize);
            tvLeftBottomValue.SetTextSize(ComplexUnitType.Sp, fontSize);
        }

        public void SetAllTextFont(Typeface typeface)
        {
            // Unlike SetAllTextToDigital7, this applies the given typeface unconditionally, again
            // only to the four value views.
            tvLeftTopValue.Typeface = typeface;
            tvRightTopValue.Typeface = typeface;
            tvRightBottomValue.Typeface = typeface;
            tvLeftBottomValue.Typeface = typeface;
        }




        #region  simple getter and setter...
        /// <summary>
        /// Setters only swap the stored reference, so later SetAllText calls act on the replacement
        /// view and no longer touch the one found by InitComponent.
        /// </summary>
        public TextView TvLeftTopTitle
        {
            get
            {
                return tvLeftTopTitle;
            }

            set
            {
                tvLeftTopTitle = value;
            }
        }

        public TextView TvLeftTopValue
        {
            get
            {
                return tvLeftTopValue;
            }

            set
            {
                tvLeftTopValue = value;
            }
        }

        public TextView TvLeftTopUnit
        {
            get
            {
                return tvLeftTopUnit;
            }

            set
            {
                tvLeftTopUnit = value;
            }
        }

        public TextView TvRightTopTitle
        {
            get
            {
                return tvRightTopTitle;
            }

            set
            {
                tvRightTopTitle = value;
            }
        }

        public TextView TvRightTopValue
        {
            get
            {
                return tvRightTopValue;
            }

            set
            {
                tvRightTopValue = value;
            }
        }

        public TextView TvRightTopUnit
        {
            get
            {
                return tvRightTopUnit;
            }

            set
            {
                tvRightTopUnit = value;
            }
        }

        public TextView TvLeftBottomTitle
        {
            get
            {
                return tvLeftBottomTitle;
            }

            set
            {
                tvLeftBottomTitle = value;
            }
        }

        public TextView TvLeftBottomValue
        {
            get
            {
                return tvLeftBottomValue;
            }

            set
            {
                tvLeftBottomValue = value;
            }
        }

        public TextView TvLeftBottomUnit
        {
            get
            {
                return tvLeftBottomUnit;
            }

            set
            {
                tvLeftBottomUnit = value;
            }
        }

        public TextView TvRightBottomTitle
        {
            get
            {
                return tvRightBottomTitle;
            }

            set
            {
                tvRightBottomTitle = value;
            }
        }

        public TextView TvRightBottomValue
        {
            get
            {
                return tvRightBottomValue;
            }

            set
            {
                tvRightBottomValue = value;
            }
        }

        public TextView TvRightBottomUnit
        {
            get
            {
                return tvRightBottomUnit;
            }

            set
            {
                tvRightBottomUnit = value;
            }
        }

        /// <summary>
        /// Replacing a container here skips the Tag that InitComponent sets, so the new container
        /// carries no quadrant name.
        /// </summary>
        public RelativeLayout RlLeftTop
        {
            get
            {
                return rlLeftTop;
            }

            set
            {
                rlLeftTop = value;
            }
        }

        public RelativeLayout RlRightTop
        {
            get
            {
                return rlRightTop;
            }

            set
            {
                rlRightTop = value;
            }
        }

        public RelativeLayout RlLeftBottom
        {
            get
            {
                return rlLeftBottom;
            }

            set
            {
                rlLeftBottom = value;
            }
        }

        public RelativeLayout RlRightBottom
        {
            get
            {
                return rlRightBottom;
            }

            set
            {
                rlRightBottom = value;
            }
        }

        #endregion
    }

    #endregion

    #region MyDTC  T
    /// <summary>
    /// Deriving from Java.Lang.Object lets an instance be passed to Android APIs that take Java
    /// objects, such as a view Tag or an adapter's GetItem result.
    /// </summary>
    public class DTCObj : Java.Lang.Object
    {
        private string title;

        public DTCObj(string title)
        {
            this.title = title;
        }

        public string Title
        {
            get
            {
                return title;
            }

            set
            {
                title = value;
            }
        }
    }

    #endregion
}
