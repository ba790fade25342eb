/*
 * Binds a list of strings to checkbox rows for a dialog in which one of four quadrant slots picks
 * its data item. Checked rows come from statesStorge, which the constructor and OnClick both fill
 * from LiveDataFragment.ChoicedPositions. A checked row is grey, disabled and hidden unless it is
 * the row stored for the slot named by DialogLiveDataFragment.getLocation(). A click on an
 * unchecked row passes the location and the row to LiveDataFragment.ResetChoicedPositions,
 * rebuilds the map and refreshes the list. dealCheckBoxChoiceLimit is a separate check-count
 * limiter kept in static counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Content.Res;
using Android.App;
using Android.OS;

namespace TheUI
{
    public class DialogLiveDataAdapter : BaseAdapter, View.IOnClickListener
    {

        IList<String> mList;
        /// <summary>
        /// Maps a row position to its checked flag for the rows shown as chosen; GetView reads it
        /// and OnClick rebuilds it.
        /// </summary>
        Dictionary<int?, bool> statesStorge;
        /// <summary>
        /// Reused buffer that GetCheckedItem clears and refills on every call.
        /// </summary>
        private Dictionary<int, bool> _statesStorge = new Dictionary<int, bool>();
        string[] selectedPosition;

        private LayoutInflater inflater;
        private Context mContext;


        #region 增加1+1+1控制逻辑
        private bool IsRemoveExtraItems;
        private int RemoveCurrentCount;
        private readonly int RemoveMaxCount = 3;
        #endregion

        #region 去掉重复数据
        /// <summary>
        /// Static, so this count and reachLimit are shared by every adapter instance and persist
        /// across dialogs; within this class only dealCheckBoxChoiceLimit touches them.
        /// </summary>
        static int globalInc = 0;
        static bool reachLimit = false;
        #endregion

        public DialogLiveDataAdapter(Context context, IList<String> list, string[] selected)
        {
            this.mContext = context;
            inflater = LayoutInflater.From(mContext);
            this.mList = list;
            statesStorge = new Dictionary<int?, bool>();
            this.selectedPosition = selected;
            if (selectedPosition != null)
            {
                // Each non-null entry is parsed as an integer position; int.Parse throws
                // FormatException on any non-numeric entry.
                for (int i = 0, count = selectedPosition.Count(); i < count; i++)
                {
                    if (selectedPosition[i] != null)
                    {
                        if (!statesStorge.ContainsKey(int.Parse(selectedPosition[i])))
                        {
                            statesStorge.Add(int.Parse(selectedPosition[i]), true);
                        }
                        else
                        {
                            statesStorge[i] = true;
                        }
                    }
                }
            }

            // The map is emptied here, so the checked state that leaves the constructor comes only
            // from the four ChoicedPositions loaded below.
            statesStorge.Clear();

            // Requires ChoicedPositions to hold at least four entries, one per quadrant, since
            // ElementAt throws past the end; equal positions collapse into one key.
            for (int i = 0; i < 4; i++)
            {
                int realPos = LiveDataFragment.ChoicedPositions.ElementAt(i);
                if (!statesStorge.ContainsKey(realPos))
                {
                    this.statesStorge.Add(realPos, true);
                }
                else
                {
                    statesStorge[realPos] = true;
                }

            }
        }

        public IList<String> getLiveDataList()
        {
            return mList;
        }

        //获得选择数据的状态 key 为 position  int（可空）值为状态
        public Dictionary<int?, bool> GetCheckedItemNullable()
        {
            return statesStorge;
        }

        //获得选择数据的状态 key 为 position  int值为状态
        public Dictionary<int, bool> GetCheckedItem()
        {
            _statesStorge.Clear();
            int key = 0;
            // A null key is stored as 0; if that meets an existing key 0, the later value
            // overwrites it.
            foreach (int? keyNullable in statesStorge.Keys)
            {
                key = keyNullable == null ? 0 : (int)keyNullable; //空检查

                if (!_statesStorge.ContainsKey(key))
                {
                    _statesStorge.Add(key, statesStorge[keyNullable]);
                }
                else
                {
                    _statesStorge[key] = statesStorge[keyNullable];
                }
            }
            // The same dictionary instance is returned each time, so a caller keeping it sees it
            // cleared and refilled by the next call.
            return _statesStorge;
        }

        public override int Count
        {
            get { return mList != null ? mList.Count : 0; }
        }

        public override Java.Lang.Object GetItem(int position)
        {

            return mList.ElementAt(position);
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            MyViewHolder holder;
            // Inflation, the click listener and the slot-based hiding run only for newly created
            // views; recycled views skip them and reuse the holder from Tag.
            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.live_data_item, null);
                holder = new MyViewHolder();
                holder.cbChoice = convertView.FindViewById<CheckBox>(Resource.Id.cbChoice);
                holder.cbChoice.SetOnClickListener(this);
                holder.position = position;

                RemoveExtraItemsOnDisplay(holder);

                convertView.Tag = holder;
                convertView.SetTag(Resource.Id.cbChoice, holder.cbChoice);
            }
            else
            {
                holder = (MyViewHolder)convertView.Tag;
            }

            bool st;
            // TryGetValue leaves st false for positions not in the map, so those rows show
            // unchecked.
            statesStorge.TryGetValue(position, out st);

            holder.cbChoice.Checked = st;

            if (holder.cbChoice.Checked)
            {
                // Chosen rows are disabled, so a click can only come from an unchecked row, which
                // the click has already toggled to checked.
                holder.cbChoice.Enabled = false;
            }
            else
            {
                holder.cbChoice.Enabled = true;
            }

            holder.cbChoice.Text = mList.ElementAt(position) == null ? "" : mList.ElementAt(position);

            if (holder.cbChoice.Checked)  //gray color when choiced.
            {
                holder.cbChoice.SetTextColor(mContext.Resources.GetColorStateList(Resource.Color.colorText));



                //remove 1 item from adater beacause it has be choised already.
                if (RemoveExtraItems() != position)
                {
                    holder.cbChoice.Visibility = ViewStates.Gone;
                }
                else
                {
                    holder.cbChoice.Visibility = ViewStates.Visible;

                }


            }
            else
            {
                holder.cbChoice.SetTextColor(mContext.Resources.GetColorStateList(Resource.Color.colorTextBlue));

                //visibility showOrHide
                holder.cbChoice.Visibility = ViewStates.Visible;

            }

            // OnClick reads the position back from this Tag, so it is refreshed on every bind as
            // recycled views move to new positions.
            holder.cbChoice.Tag = position;
            holder.position = position;

            return convertView;
        }

        //1 参数刷新或者点击时保留  2 location 的 position
        private int RemoveExtraItems()
        {
            // Maps the location name to the position stored for that quadrant; an unknown name
            // gives -1, which matches no row, so every checked row is then hidden.
            int temPos = DialogLiveDataFragment.getLocation() == "leftTop" ? LiveDataFragment.LetfTopPos :
                        DialogLiveDataFragment.getLocation() == "rightTop" ? LiveDataFragment.RightTopPos :
                        DialogLiveDataFragment.getLocation() == "leftBottom" ? LiveDataFragment.LeftBottomPos :
                        DialogLiveDataFragment.getLocation() == "rightBottom" ? LiveDataFragment.RightBottomPos : -1;

            return temPos;

        }

        //删除掉其它已经choiced的项
        private void RemoveExtraItemsOnDisplay(MyViewHolder holder)
        {
            // Hides a new row if its position is stored for any of the other three quadrants; an
            // unknown location hides nothing. GetView sets Visibility again after this call, and
            // that later value is what shows.
            switch (DialogLiveDataFragment.getLocation())
            {
                case "leftTop":
                    //visibility showOrHide
                    if (holder.position == LiveDataFragment.RightTopPos)
                    {
                        holder.cbChoice.Visibility = ViewStates.Gone;
                    }
                    if (holder.position == LiveDataFragment.LeftBottomPos)
                    {
                        holder.cbChoice.Visibility = ViewStates.Gone;
                    }
                    if (holder.position == LiveDataFragment.RightBottomPos)
                    {
                        holder.cbChoice.Visibility = ViewStates.Gone;
                    }
                    break;
                case "rightTop":
                    //visibility showOrHide
                    if (holder.position == LiveDataFragment.LetfTopPos)
                    {
                        holder.cbChoice.Visibility = ViewStates.Gone;
                    }
                    if (holder.position == LiveDataFragment.LeftBottomPos)
                    {
                        holder.cbChoice.Visibility = ViewStates.Gone;
                    }
                    if (holder.position == LiveDataFragment.RightBottomPos)
                    {
                        holder.cbChoice.Visibility = ViewStates.Gone;
                    }
                    break;
                case "leftBottom":
                    //visibility showOrHide
                    if (holder.position == LiveDataFragment.LetfTopPos)
                    {
                        holder.cbChoice.Visibility = ViewStates.Gone;
                    }
                    if (holder.position == LiveDataFragment.RightTopPos)
                    {
                        holder.cbChoice.Visibility = ViewStates.Gone;
                    }
                    if (holder.position == LiveDataFragment.RightBottomPos)
                    {
                        holder.cbChoice.Visibility = ViewStates.Gone;
                    }
                    break;
                case "rightBottom":
                    //visibility showOrHide
                    if (holder.position == LiveDataFragment.LetfTopPos)
                    {
                        holder.cbChoice.Visibility = ViewStates.Gone;
                    }
                    if (holder.position == LiveDataFragment.RightTopPos)
                    {
                        holder.cbChoice.Visibility = ViewStates.Gone;
                    }
                    if (holder.position == LiveDataFragment.LeftBottomPos)
                    {
                        holder.cbChoice.Visibility = ViewStates.Gone;
                    }
                    break;
            }

        }

        public void OnClick(View v)
        {

            if (v is CheckBox)
            {
                CheckBox cBox = (CheckBox)v;
                // Reads back the position GetView put in Tag.
                int position = (int)cBox.Tag;

                // The map is rebuilt from scratch on each click: the clicked position first, then
                // the four ChoicedPositions.
                statesStorge.Clear();

                #region 去掉 已 choiced item 
                // Runs before the map is refilled, so the loop below reads ChoicedPositions as
                // ResetChoicedPositions leaves them for this location and row.
                LiveDataFragment.ResetChoicedPositions(DialogLiveDataFragment.getLocation(), position);
                #endregion

                if (!statesStorge.ContainsKey(position))
                {
                    if (cBox.Checked)
                    {
                        statesStorge.Add(position, cBox.Checked);

                        if (MainActivity.DEBUG)
                        {
                            Toast.MakeText(mContext, "cBox tag = " + cBox.Tag.ToString(), ToastLength.Short).Show();
                        }
                    }
                }
                else
                {
                    if (cBox.Checked)
                    {
                        statesStorge[position] = cBox.Checked;
                    }
                }

                //add another 3 DataItems to adapter.
                int realPosition = 0;
                for (int i = 0; i < 4; i++)
                {
                    realPosition = LiveDataFragment.ChoicedPositions.ElementAt(i);

                    if (!statesStorge.ContainsKey(realPosition))
                    {
                        this.statesStorge.Add(realPosition, true);
                    }
                    else
                    {
                        statesStorge[realPosition] = true;
                    }
                }

                // Rebinds the visible rows so the new checked, enabled and visibility states show
                // at once.
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// 选择个数限制
        /// </summary>
        /// <param name="cBox"></param>
        /// <param name="position"></param>
        /// <param name="limit">期望限制个数</param>
        public void dealCheckBoxChoiceLimit(CheckBox cBox, int position, int limit)
        {

            // Trace with limit 3: the first two checks raise globalInc to 1 and 2; the third makes
            // it 3, which is not above 3, so reachLimit stays false, but the test at the end
            // unchecks that box. A fourth check sets reachLimit and is unchecked too, and while
            // reachLimit is set further checks are simply unchecked.
            if (cBox.Checked && !reachLimit)
            {
                globalInc++;
                if (globalInc > limit)
                {
                    globalInc = limit;
                    reachLimit = true;
                }
                Log.Debug("LiveDataAdapter", "run (cBox.isChecked() && !reachLimit)");
            }
            else if (!cBox.Checked)
            {
                // Unchecking at the limit subtracts 2, so from 3 the count drops to 1; any other
                // uncheck lowers it by one and clears reachLimit.
                if (globalInc == limit)
                {
                    globalInc -= 2;
                }
                else
                {
                    --globalInc;
                }
                cBox.Checked = false;
                if (reachLimit)
                {
                    reachLimit = false;
                }
                Log.Debug("LiveDataAdapter", "run (!cBox.isChecked())");
            }

            if (globalInc >= limit)
            {
                cBox.Checked = false;

                Log.Debug("LiveDataAdapter", "--current click position --- " + position + "====" +
                        " \n state     ----" + cBox.Checked +
                       "\n globalInc ----" + globalInc +
                      "\n reachLimit ----" + reachLimit);
            }
        }
        public class MyViewHolder : Java.Lang.Object
        {
            public CheckBox cbChoice;
            /// <summary>
            /// Last bound position; GetView updates it on each bind, but RemoveExtraItemsOnDisplay
            /// sees only the position the view was created for.
            /// </summary>
            public int position;

        }
    }
}
