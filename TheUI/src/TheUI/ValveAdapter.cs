/*
 * Drives an expandable list of valve modes, with headers from mListHeader and each group's
 * children from mChild, looked up by that header string. Tapping a child highlights it in red and
 * clears the previous one. The tap also turns its position into a ValveMode on
 * StateMachine.DataModel and asks StateMachine.UIModel for a confirmation dialog. SendCmdMessage
 * maps a list position to a mode and asks the StateMachine to send SEND_VALVE_MODE_CMD. Highlight
 * state lives in childStatesStorage and the static lastChildPosition, which the Reset methods
 * clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Views;
using Android.Widget;

namespace TheUI {

    public class ValveAdapter : BaseExpandableListAdapter {
        private Context mContext;
        private IList<string> mListHeader;
        private Dictionary<string, IList<string>> mChild;
        /// <summary>
        /// Static, so the last tapped position is shared by every ValveAdapter instance and
        /// survives a new adapter until ResetLastChildPosition sets it back to -1, meaning nothing
        /// tapped.
        /// </summary>
        private static int lastChildPosition = -1;

        // key =不同Child ; value =各自狀態
        private Dictionary<int?, bool> childStatesStorage = new Dictionary<int?, bool>();


        public ValveAdapter(Context context, IList<string> list, Dictionary<string, IList<string>> child) {
            mContext = context;
            mListHeader = list;
            mChild = child;

            // Seeds highlight flags for child positions 0, 1 and 2 as off; flags are keyed by
            // child position alone, so one flag covers that position in every group.
            for (int i = 0; i < 3; i++) {
                if (!childStatesStorage.ContainsKey(i)) {
                    childStatesStorage.Add(i, false);
                }
                else {
                    childStatesStorage[i] = false;
                }
            }
        }

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition) {
            // Each header string must be a key in mChild, or the dictionary indexer throws
            // KeyNotFoundException.
            IList<string> child_list = mChild[mListHeader.ElementAt(groupPosition)];
            if (child_list.ElementAt(childPosition) != null) {
                return child_list.ElementAt(childPosition);
            }
            else {
                // A null child string is returned as 0 instead.
                return 0;
            }
        }

        public override int GetChildrenCount(int groupPosition) {
            // 技術上的問題,取得child 先取header再用header 取child
            return mChild[mListHeader.ElementAt(groupPosition)].Count;
        }

        public override long GetChildId(int groupPosition, int childPosition) {
            return childPosition;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent) {
            MyChildViewHolder viewHolder = null;
            if (convertView == null) {
                convertView = LayoutInflater.From(mContext).Inflate(Resource.Layout.expand_list_child, null);
                viewHolder = new MyChildViewHolder();

                viewHolder.tvTitle = (TextView)convertView.FindViewById(Resource.Id.ExpandListChild);
                // The handler is attached once, when the row is first inflated. It reads the
                // position from the TextView's Tag, which every bind overwrites, so a recycled row
                // reports the child it currently shows.
                viewHolder.tvTitle.Click += (sender, e) => {
                    int index = (int)((TextView)sender).Tag;
                    // 前後Position一樣,不重復做事
                    if (lastChildPosition != -1 && lastChildPosition != index) {
                        // Turns the previously tapped child off before lighting the new one, so at
                        // most one child is lit; tapping the same child again skips this and it
                        // stays on.
                        if (!childStatesStorage.ContainsKey(lastChildPosition)) {
                            childStatesStorage.Add(lastChildPosition, false);
                        }
                        else {
                            childStatesStorage[lastChildPosition] = false;
                        }
                    }

                    if (!childStatesStorage.ContainsKey(index)) {
                        childStatesStorage.Add(index, true);
                    }
                    else {
                        childStatesStorage[index] = true;
                    }
                    lastChildPosition = index;
                    NotifyDataSetChanged();

                    // 將點擊背光的為一組Data,轉換對應到閥態控制 加2 及 判斷超出範圍
                    index = index + 2;
                    // Worked example: child 0 becomes 3, child 1 becomes 4, child 2 becomes 5. Any
                    // result below the smallest or above the largest ValveMode value falls back to
                    // 0.
                    index = index + 1;

                    var minMode = Enum.GetValues(typeof(ValveMode)).Cast<int>().Min();
                    var maxMode = Enum.GetValues(typeof(ValveMode)).Cast<int>().Max();
                    if (index < minMode || index > maxMode) {
                        index = 0;
                    }

                    // The mode is only stored here; this handler sends no command itself.
                    StateMachine.DataModel.ValveMode = (ValveMode)index;
                    StateMachine.UIModel.ShowDoActAlertDialog();
                };

                convertView.Tag = viewHolder;
                convertView.SetTag(Resource.Id.ExpandListChild, viewHolder.tvTitle);
            }
            else {
                viewHolder = (MyChildViewHolder)convertView.Tag;
            }

            string childText = GetChild(groupPosition, childPosition) + "";
            if (childText != null) {
                viewHolder.tvTitle.Text = childText ?? "";
            }

            bool light;
            // TryGetValue leaves light false for positions never seeded or tapped, so they draw
            // gray.
            childStatesStorage.TryGetValue(childPosition, out light);        // light 為被點到
            if (light) {
                viewHolder.tvTitle.Selected = true;
                viewHolder.tvTitle.SetTextColor(mContext.Resources.GetColorStateList(Resource.Color.red));
            }
            else {
                viewHolder.tvTitle.Selected = false;
                viewHolder.tvTitle.SetTextColor(mContext.Resources.GetColorStateList(Resource.Color.color_valve_gray));
            }
            // Refreshed on every bind because the click handler reads it.
            viewHolder.tvTitle.Tag = childPosition;
            return convertView;
        }

        /// <summary>
        /// Positions 0 to 4 map to fixed modes, and any other position leaves DataModel.ValveMode
        /// unchanged. The send check compares the position itself, not the mode, with the smallest
        /// and largest ValveMode values. So a position in that range sends SEND_VALVE_MODE_CMD with
        /// whatever mode is stored.
        /// </summary>
        public void SendCmdMessage(int position) {
            switch (position) {
                case 0: // 更新
                    StateMachine.DataModel.ValveMode = ValveMode.UPDATE;
                    break;
                case 1: // 保持
                    StateMachine.DataModel.ValveMode = ValveMode.HOLD;
                    break;
                case 2: // 降低
                    StateMachine.DataModel.ValveMode = ValveMode.LOWER;
                    break;
                case 3: // 測試
                    StateMachine.DataModel.ValveMode = ValveMode.TEST;
                    break;
                case 4: // 軟重置
                    StateMachine.DataModel.ValveMode = ValveMode.SOFT_RESET;
                    break;
            }
            var minMode = Enum.GetValues(typeof(ValveMode)).Cast<int>().Min();
            var maxMode = Enum.GetValues(typeof(ValveMode)).Cast<int>().Max();
            if (position >= minMode && position <= maxMode) {
                StateMachine.Instance.SendMessage(StateMachineStatus.Communication_ACT);
            }
        }

        public void ResetLastChildPosition() {
            lastChildPosition = -1;
        }

        /// <summary>
        /// Clears only flags 0 to 2; flags the click handler added for other positions keep their
        /// value.
        /// </summary>
        public void ResetChildStateStorage() {
            childStatesStorage[0] = false;
            childStatesStorage[1] = false;
            childStatesStorage[2] = false;
        }

        // 好幾個Hedder
        public override Java.Lang.Object GetGroup(int groupPosition) {
            return mListHeader.ElementAt(groupPosition);
        }

        public override int GroupCount {
            get {
                return mListHeader.Count;
            }
        }

        public override long GetGroupId(int groupPosition) {
            return groupPosition;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent) {
            MyGroupViewHolder viewHolder = null;
            if (convertView == null) {
                convertView = LayoutInflater.From(mContext).Inflate(Resource.Layout.expand_list_group, null);
                viewHolder = new MyGroupViewHolder();

                viewHolder.tvTitle = (TextView)convertView.FindViewById(Resource.Id.ExpandListGroup);
                convertView.Tag = viewHolder;
                convertView.SetTag(Resource.Id.ExpandListGroup, viewHolder.tvTitle);
            }
            else {
                viewHolder = (MyGroupViewHolder)convertView.Tag;
            }

            string groupText = GetGroup(groupPosition) + "";
            if (groupText != null) {
                viewHolder.tvTitle.Text = groupText ?? "";
            }
            // Expanded headers use the same red as a lit child, collapsed ones the gray.
            if (isExpanded) {
                viewHolder.tvTitle.SetTextColor(mContext.Resources.GetColorStateList(Resource.Color.red));
            }
            else {
                viewHolder.tvTitle.SetTextColor(mContext.Resources.GetColorStateList(Resource.Color.color_valve_gray));
            }
            viewHolder.tvTitle.Tag = groupPosition;
            return convertView;
        }

        /// <summary>
        /// Children report not selectable; taps are handled by the TextView click handler attached
        /// in GetChildView.
        /// </summary>
        public override bool IsChildSelectable(int groupPosition, int childPosition) {
            return false;
        }

        public override bool HasStableIds {
            get {
                return false;
            }
        }


        public class MyChildViewHolder : Java.Lang.Object {
            public TextView tvTitle;
        }

        public class MyGroupViewHolder : Java.Lang.Object {
            public TextView tvTitle;
        }
    }
}
