/*
 * Binds a list of LogObj records to rows of the log_item layout, one row per element. GetView
 * inflates a row only when Android offers no recycled view. It caches the row's TextViews in a
 * MyViewHolder stored in the row's Tag, then fills title, unit, value and value unit from the
 * element at that position. It styles them with the shared ShaderShader gradients and a
 * digital-style font that the constructor loads once.
 */
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace TheUI {

    public class LogAdapter : BaseAdapter {

        /// <summary>
        /// Held by reference, not copied, so changes the owner makes to this list appear after
        /// NotifyDataSetChanged; it may be null, which Count reports as zero rows.
        /// </summary>
        private IList<LogObj> mList; 

        private Context mContext;

        private Typeface typeDigital7;

        public LogAdapter(Context context, IList<LogObj> list) {
            mList = list;
            mContext = context;
            // Loaded from the app's assets once per adapter, so every row reuses the same Typeface
            // instead of reading the font file on each bind.
            typeDigital7 = Typeface.CreateFromAsset(mContext.Assets, "fonts/digital_7.ttf");
        }

        public override int Count {
            get {
                // A null list yields 0 rows rather than an exception.
                return mList?.Count() ?? 0;
            }
        }

        public override Java.Lang.Object GetItem(int position) {
            return mList.ElementAt(position);
        }

        public override long GetItemId(int position) {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent) {
            MyViewHolder viewHolder = null;

            if (convertView == null) {
                // Runs only for a fresh row; recycled rows skip these FindViewById lookups and
                // take their holder from Tag in the else branch.
                convertView = LayoutInflater.From(mContext).Inflate(Resource.Layout.log_item, null);
                viewHolder = new MyViewHolder();

                viewHolder.title = convertView.FindViewById<TextView>(Resource.Id.logItem_tv_title);
                viewHolder.unit = convertView.FindViewById<TextView>(Resource.Id.logItem_tv_unitPara);
                viewHolder.value = convertView.FindViewById<TextView>(Resource.Id.logItem_tv_value);
                viewHolder.valUnit = convertView.FindViewById<TextView>(Resource.Id.logItem_tv_paraValue);
                viewHolder.line = convertView.FindViewById<ImageView>(Resource.Id.logItem_iv_line);

                // The holder goes in the untyped Tag, which the else branch casts back; the keyed
                // tags also store each TextView under its own view id.
                convertView.Tag = viewHolder;
                convertView.SetTag(Resource.Id.logItem_tv_title, viewHolder.title);
                convertView.SetTag(Resource.Id.logItem_tv_unitPara, viewHolder.unit);
                convertView.SetTag(Resource.Id.logItem_tv_value, viewHolder.value);
                convertView.SetTag(Resource.Id.logItem_tv_paraValue, viewHolder.valUnit);
            }
            else {
                viewHolder = (MyViewHolder)convertView.Tag;
            }

            // Shaders and the font are reapplied on every bind, because a recycled row may have
            // been built for any position.
            viewHolder.title.Paint.SetShader(ShaderShader.TITLE_SILVER); // 設定title 顏色 
            viewHolder.unit.Paint.SetShader(ShaderShader.TITLE_SILVER);    // 設定UnitPara 顏色
            viewHolder.value.Typeface = typeDigital7;
            viewHolder.value.Paint.SetShader(ShaderShader.VALUE_YELLOW);   // 設定value 顏色
            // Null fields show as empty text, so a recycled row never keeps the previous element's
            // text; each TextView's Tag records the position it now shows.
            viewHolder.title.Text = mList.ElementAt(position).Title ?? "";
            viewHolder.title.Tag = position;

            viewHolder.unit.Text = mList.ElementAt(position).Unit ?? "";
            viewHolder.unit.Tag = position;

            viewHolder.value.Text = mList.ElementAt(position).Value ?? "";
            viewHolder.value.Tag = position;

            viewHolder.valUnit.Text = mList.ElementAt(position).ValUnit ?? "";
            viewHolder.valUnit.Paint.SetShader(ShaderShader.TITLE_SILVER);
            viewHolder.valUnit.Tag = position;

            return convertView;
        }

        public class MyViewHolder : Java.Lang.Object {
            public TextView title;
            public TextView unit;
            public TextView value;
            public TextView valUnit;
            public ImageView line;
        }
    }
}
