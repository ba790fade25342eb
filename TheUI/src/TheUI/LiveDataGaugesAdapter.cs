/*
 * Shows a list of DmData items by name. Count gives the framework the number of rows, and GetView
 * fills each row's title from the item at that position, reusing recycled row views through a
 * holder kept in the view's Tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using CaldaRel.Data;
using Android.Graphics;
using Android.App;

namespace TheUI
{
    [Activity(Label = "LiveDataGaugesAdapter")]
    public class LiveDataGaugesAdapter : BaseAdapter
    {
        private LayoutInflater inflater;
        private IList<DmData> datas;

        public LiveDataGaugesAdapter(Context context, IList<DmData> datas)
        {
            inflater = LayoutInflater.From(context);
            this.datas = datas;
        }

        public override int Count
        {
            // A null or empty list reports 0 rows, so the framework never asks GetView for a row.
            get { return datas != null && datas.Count > 0 ? datas.Count : 0; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return datas.ElementAt(position).Name;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            MyViewHolder holder;
            // Only a fresh row is inflated and searched with FindViewById. A recycled row gets its
            // holder back from Tag instead.
            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.LiveDataGaugesAdapter, null);
                holder = new MyViewHolder();
                holder.tvTitle = (TextView)convertView.FindViewById(Resource.Id.tvDtcCode);
                convertView.Tag = holder;
            }
            else
            {
                holder = (MyViewHolder)convertView.Tag;
            }
            holder.tvTitle.Text = datas.ElementAt(position).Name;
            return convertView;
        }

        /// <summary>
        /// Derives from Java.Lang.Object so that it can be stored in a view's Tag.
        /// </summary>
        public class MyViewHolder : Java.Lang.Object
        {
            public TextView tvTitle;
        }
    }
}
