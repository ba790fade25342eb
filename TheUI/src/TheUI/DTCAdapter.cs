/*
 * Shows a list of DtcData records as rows, each with the display code in tvDtcCode and the name in
 * tvDtcDesc. GetView inflates dtc_item once per row view and keeps its two TextViews in a
 * MyViewHolder stored in the view's Tag, so recycled views only have their text replaced.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CaldaRel.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TheUI
{
    public class DTCAdapter : BaseAdapter
    {
        private IList<DtcData> mList;
        private Context mContext;

        public DTCAdapter(Context context, IList<DtcData> list)
        {
            this.mList = list;
            this.mContext = context;
        }

        public override int Count
        {
            // A null list is shown as an empty list rather than throwing.
            get { return mList != null ? mList.Count : 0; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return mList.ElementAt(position).DtcCodeForDisplay;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            MyViewHolder viewHolder = null;
            if (convertView == null)
            {
                convertView = LayoutInflater.From(mContext).Inflate(Resource.Layout.dtc_item, null);
                viewHolder = new MyViewHolder();
                viewHolder.tvTitle = convertView.FindViewById<TextView>(Resource.Id.tvDtcCode);
                viewHolder.tvSubtitle = convertView.FindViewById<TextView>(Resource.Id.tvDtcDesc);
                // Recycled views come back with this holder in Tag, which the else branch reads
                // instead of searching the layout again.
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (MyViewHolder)convertView.Tag;
            }
            // Both texts are set on every call, new or recycled, so a recycled row never keeps
            // another record's text.
            viewHolder.tvSubtitle.Text = mList.ElementAt(position).DtcName;
            viewHolder.tvTitle.Text = mList.ElementAt(position).DtcCodeForDisplay;

            return convertView;
        }

        public class MyViewHolder : Java.Lang.Object
        {
            public TextView tvTitle, tvSubtitle;
        }

    }

}
