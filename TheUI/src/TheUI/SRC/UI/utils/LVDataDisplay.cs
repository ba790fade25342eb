/*
 * Fills the MainActivity's GridView with live-data items shown as gauge tiles through a
 * CommonAdapter over a local list. AddItem and SetItems change the list and pick one column, or
 * two when there are more than two items, then Refresh asks the adapter to redraw on the UI
 * thread. Adapter_OnGetView sizes each tile from the grid width and column count, and sets its
 * gauge to the value's percent of the item's range. The OK button sends TRIGGER_OP_EVENT2 and
 * returns to the main view through goMainView.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace TheUI.SRC.UI.utils
{
    public class LVDataDisplay
    {
        public GridView Display;
        public Button btnOK;

        public Button btnNO;
        
        public int ShowItemsCount;

        MainActivity mActivity;

        /// <summary>
        /// The list passed to the adapter; it is cleared and refilled in place rather than
        /// replaced.
        /// </summary>
        List<LVDataIconItem> items = new List<LVDataIconItem>();

        public delegate void predicate(Boolean sw);
        /// <summary>
        /// Bound to mActivity.GoMainView in UIInit; Show calls it with the inverted flag.
        /// </summary>
        public predicate goMainView;

        CommonAdapter<LVDataIconItem> adapter;
        
        public LVDataDisplay(MainActivity activity)
        {
            mActivity = activity;

            UIInit();
        }

        /// <summary>
        /// 初始化 GridView
        /// </summary>
        private void UIInit()
        {
            Display = mActivity.gridView;
            goMainView = new predicate(mActivity.GoMainView);

            adapter = new CommonAdapter<LVDataIconItem>(mActivity, Resource.Layout.lv_data_icon_item, items);

            adapter.OnGetView += Adapter_OnGetView;

            Display.SetNumColumns(1);
            Display.Adapter = adapter;

            btnOK = mActivity.btnOK;
            btnOK.Click += BtnOK_Click;
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            StateMachine.Instance.SendMessage(StateMachineStatus.TRIGGER_OP_EVENT2);

            Show(false);
        }

        /// <summary>
        /// Adapter OnGetView Event
        /// </summary>
        /// <param name="position"></param>
        /// <param name="convertView"></param>
        /// <param name="parent"></param>
        /// <param name="item"></param>
        /// <param name="viewHolder"></param>
        /// <returns></returns>
        private View Adapter_OnGetView(int position, View convertView, ViewGroup parent, LVDataIconItem item, ViewHolder viewHolder)
        {
            PngGauge gau = viewHolder.GetView<PngGauge>(Resource.Id.pnggaugeProgress);
            var layoutP = gau.LayoutParameters;

            ImageView imgv = viewHolder.GetView<ImageView>(Resource.Id.imgv);

            ImageView imgBack = viewHolder.GetView<ImageView>(Resource.Id.imgBackground);

            var layoutParams = imgv.LayoutParameters;
            var layoutParams1 = imgBack.LayoutParameters;

            // With two columns on a grid 1000 px wide, the background is 500x500; with one column
            // it is 1000/3*2 = 666 px because of integer division.
            if (Display.NumColumns > 1)
            {                
                layoutParams1.Width= Display.Width / Display.NumColumns;
                layoutParams1.Height = Display.Width / Display.NumColumns;
            }
            else
            {
                layoutParams1.Height = Display.Width/3*2;
                layoutParams1.Width = Display.Width/3*2;
            }

            // The gauge and icon share one size, 80% of the background, e.g. 500 gives 400; the
            // text sizes below are fractions of it (400/8 = 50 px, /16 = 25, /12 = 33).
            layoutP.Height = layoutParams.Height = layoutParams1.Height * 8 / 10;
            layoutP.Width = layoutParams.Width = layoutParams1.Width * 8 / 10;
            

            imgv.SetBackgroundResource(item.ImageId);

            TextView title0 = viewHolder.GetView<TextView>(Resource.Id.tvCourse0);
            title0.SetTextColor(Android.Graphics.Color.Aqua);
            title0.Text = item.info;
            title0.SetTextSize(ComplexUnitType.Px, layoutParams.Height / 8);

            TextView title1 = viewHolder.GetView<TextView>(Resource.Id.tvUnit);
            title1.SetTextColor(Android.Graphics.Color.Aqua);
            title1.Text = item.ChartDisplayText;
            title1.SetTextSize(ComplexUnitType.Px, layoutParams.Height / 16);

            TextView title2 = viewHolder.GetView<TextView>(Resource.Id.tvShortName);
            title2.SetTextColor(Android.Graphics.Color.Aqua);
            title2.Text = item.ShortName;
            title2.SetTextSize(ComplexUnitType.Px, layoutParams.Height / 12);

            float val = 0;
            
            try
            {
                // Progress is the value's position within [MinValue, MaxValue] scaled by
                // MultipleRate, e.g. Min 0, Max 200, rate 1 and info "50" give 25. If info does
                // not parse, val stays 0 through the empty catch.
                float range = (item.MaxValue - item.MinValue)* item.MultipleRate;
                val = (float.Parse(item.info) - item.MinValue * item.MultipleRate) / range * 100;
            }
            catch { }
            
            // The int cast drops the fraction, so 25.9 shows as 25.
            gau.SetProgress((int)val);

            return viewHolder.GetConvertView();
        }

        /// <summary>
        /// Add Item
        /// </summary>
        /// <param name="inp"></param>
        public void AddItem(LVDataIconItem inp)
        {
            items.Add(inp);

            // Three or more items use two columns; one or two items fill a single column.
            if (items.Count > 2)
            {
                Display.SetNumColumns(2);
            }
            else
            {
                Display.SetNumColumns(1);
            }
            Refresh();
        }

        /// <summary>
        /// Set Items
        /// </summary>
        /// <param name="its"></param>
        public void SetItems(List<LVDataIconItem> its)
        {
            // A null argument leaves the list empty; the grid then falls back to one column.
            items.Clear();

            if (its != null)
            {
                foreach (LVDataIconItem a in its)
                {
                    items.Add(a);

                }
            }
            

            if (items.Count > 2)
            {
                Display.SetNumColumns(2);
            }
            else
            {
                Display.SetNumColumns(1);
            }

            Display.Clickable = false;

            Refresh();
        }


        public void Refresh()
        {
            if (mActivity != null)
            {
                // Posted through RunOnUiThread so the adapter is notified on the UI thread,
                // whichever thread calls Refresh.
                mActivity.RunOnUiThread(() =>
                {
                    this.adapter.NotifyDataSetChanged();
                });
            }
        }


        public void Show(Boolean swith)
        {
            // The flag is inverted: Show(false), as called by the OK button, passes true to
            // GoMainView.
            goMainView(!swith);
        }
    }
}
