/*
 * CommonAdapter<T> is a generic list adapter that leaves row binding to an OnGetView handler;
 * ViewHolder inflates a row layout, stores itself in the row's Tag and caches child views by id.
 * For each row, GetView asks ViewHolder.Get for a holder, reusing the one in a recycled view's Tag
 * or inflating a new row, then passes position, item and holder to the handler and returns the
 * view it gives back.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using System.Collections.Generic;

namespace TheUI
{
    #region 自定义适配器  T
    public class CommonAdapter<T> : BaseAdapter<T>
    {
        private List<T> items;
        private Activity context;
        private int layoutId;

        public delegate View GetViewEvent(int position, View convertView, ViewGroup parent, T item, ViewHolder viewHolder);

        public event GetViewEvent OnGetView;

        public CommonAdapter(Activity context, int layoutId, List<T> items)
        {
            this.context = context;
            this.layoutId = layoutId;
            this.items = items;
        }

        #region override base method  T
        public override T this[int position]
        {
            get
            {
                return items[position];
            }
        }

        public override int Count
        {
            get
            {
                // items must not be null; there is no empty fallback here.
                return items.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            T item = items[position];
            ViewHolder viewHolder = ViewHolder.Get(context, convertView, parent, layoutId, position);

            // Without a handler the inflated row is returned unbound; with several subscribers,
            // only the last handler's returned view is used.
            if (OnGetView != null)
            {
                // convertView here is the original argument, null for a new row, so a handler
                // returns viewHolder.GetConvertView() to hand back the inflated row.
                return OnGetView(position, convertView, parent, item, viewHolder);
            }

            return viewHolder.GetConvertView();
        }

        #endregion
    }
    #endregion

    #region  ViewHolder -- 装入要用到的视图  T
    public class ViewHolder : Java.Lang.Object
    {
        private SparseArray<View> views;
        private int position;
        private View ConvertView;

        public ViewHolder(Activity context, ViewGroup parent, int layoutID, int position)
        {
            this.position = position;
            this.views = new SparseArray<View>();
            ConvertView = context.LayoutInflater.Inflate(layoutID, null);
            // Storing the holder in Tag is what lets Get reuse it; Get casts Tag back to
            // ViewHolder, so a recycled row must have come from this constructor.
            ConvertView.Tag = this;
        }

        /// <summary>
        /// Gets the View holder.
        /// </summary>
        /// <returns>The view holder.</returns>
        /// <param name="context">Context.</param>
        /// <param name="convertView">Convert view.</param>
        /// <param name="parent">Parent.</param>
        public static ViewHolder Get(Activity context, View convertView, ViewGroup parent, int layoutID, int position)
        {
            if (convertView == null)
            {
                return new ViewHolder(context, parent, layoutID, position);
            }

            ViewHolder holder = (ViewHolder)convertView.Tag;
            holder.position = position;
            return holder;
        }

        /// <summary>
        /// Gets the convert view.
        /// </summary>
        /// <returns>The convert view.</returns>
        public View GetConvertView()
        {
            return ConvertView;
        }

        public T GetView<T>(int viewId) where T : View
        {
            // The first lookup per id searches the row and caches the result in the SparseArray;
            // later calls return the cached view. An id not in the layout caches null and is
            // searched again on each call.
            View view = views.Get(viewId);

            if (view == null)
            {
                view = ConvertView.FindViewById<T>(viewId);
                views.Put(viewId, view);
            }

            return (T)view;
        }

        
    }
    #endregion
}
