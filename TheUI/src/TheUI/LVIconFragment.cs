/*
 * Lets the user pick live-data items with toggle buttons and hands the picks to a display. On
 * creation it builds dictLvDataTable from the fixed source table. Each button gets the first
 * communication ID that the ECU list AllEcuLvIds contains, or 0 when none is there, plus its
 * drawable and fallback label. InitView binds every toggle, disables those whose ID the ECU
 * doesn't report, and creates the LVDataDisplay. Each toggle click adds or removes that ID in the
 * static mList, and the matching LVDataIconItem in mListShows. OK starts live-data communication
 * and shows the display only when 2, 4 or 6 items are picked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;

using TheUI;
using TheUI.SRC;
using CaldaRel;

namespace TheUI
{
    public class LVIconFragment : Fragment
    {
        /// <summary>
        /// Set in OnCreate and cleared in OnDestroy, so it is null whenever no icon page is alive.
        /// </summary>
        public static LVIconFragment Instance;

        private MainActivity mActivity;
        private Context mContext;

        private View view;
        public UIUpdateHandler UpdateTimerValue;

        private Button btnOK;
        /// <summary>
        /// IDs of the checked toggles, in the order they were checked. The list is static, so it
        /// outlives one fragment until InitView clears it.
        /// </summary>
        public static List<int> mList = new List<int>();
        /// <summary>
        /// Display items kept in step with mList: one entry per checked toggle, added and removed
        /// together in tbItems_Click.
        /// </summary>
        public static List<LVDataIconItem> mListShows = new List<LVDataIconItem>();
        /// <summary>
        /// Filled in InitView in the dictionary's enumeration order. It is created once per
        /// fragment, so a rebuilt view reuses the same array.
        /// </summary>
        private ToggleButton[] tbItems;
        public static SRC.UI.utils.LVDataDisplay display;

        /// <summary>
        /// Keyed by toggle button view ID. Each value holds the icon drawable, a fallback short
        /// name used when the data model gives none, and the candidate communication IDs, which are
        /// tried in list order.
        /// </summary>
        Dictionary<int, Tuple<int, string, List<uint>>> dictLvDataTableSrc = new Dictionary<int, Tuple<int, string, List<uint>>>()
        {
            {Resource.Id.lvDataIconf_oilTempToggleButton,new Tuple<int, string, List<uint>>(Resource.Drawable.oil,"Oil Temp",StateMachine.DataModel.LvIcon_OilTemperature_CommunicationIDs)},
            {Resource.Id.lvDataIconf_vehiclespeedToggleButton,new Tuple<int, string, List<uint>>(Resource.Drawable.vehiclespeed,"",StateMachine.DataModel.LvIcon_Speed_CommunicationIDs)},
            {Resource.Id.lvDataIconf_rpmToggleButton,new Tuple<int, string, List<uint>>(Resource.Drawable.rpm,"",StateMachine.DataModel.LvIcon_Rpm_CommunicationIDs)},
            {Resource.Id.lvDataIconf_watertempToggleButton,new Tuple<int, string, List<uint>>(Resource.Drawable.watertemp,"",StateMachine.DataModel.LvIcon_WaterTemperature_CommunicationIDs)},
            {Resource.Id.lvDataIconf_boostToggleButton,new Tuple<int, string, List<uint>>(Resource.Drawable.boost,"Boost",StateMachine.DataModel.LvIcon_Boost_CommunicationIDs)},
            {Resource.Id.lvDataIconf_fuelpressToggleButton,new Tuple<int, string, List<uint>>(Resource.Drawable.fuelpressure,"",StateMachine.DataModel.LvIcon_FuelPressure_CommunicationIDs)},
            {Resource.Id.lvDataIconf_batteryToggleButton,new Tuple<int, string, List<uint>>(Resource.Drawable.battery,"Battery",StateMachine.DataModel.LvIcon_Battery_CommunicationIDs)},
            {Resource.Id.lvDataIconf_exhausttemToggleButton,new Tuple<int, string, List<uint>>(Resource.Drawable.exhausttemperature,"Exhaust Temp",StateMachine.DataModel.LvIcon_ExhaustTemperature_CommunicationIDs)},
            {Resource.Id.lvDataIconf_afrToggleButton,new Tuple<int, string, List<uint>>(Resource.Drawable.gauge,"",StateMachine.DataModel.LvIcon_AFR_CommunicationIDs)},
            {Resource.Id.lvDataIconf_oilpressureToggleButton,new Tuple<int, string, List<uint>>(Resource.Drawable.oilpressure,"",StateMachine.DataModel.LvIcon_OilPressure_CommunicationIDs)},
            {Resource.Id.lvDataIconf_throttlepositionToggleButton,new Tuple<int, string, List<uint>>(Resource.Drawable.throttleposition,"",StateMachine.DataModel.LvIcon_ThrottlePosition_CommunicationIDs)},
            {Resource.Id.lvDataIconf_intakeairtemToggleButton,new Tuple<int, string, List<uint>>(Resource.Drawable.intaketemperature,"",StateMachine.DataModel.LvIcon_IntakeTemperature_CommunicationIDs)},
   
        };
        /// <summary>
        /// Built by CreateDictLvDataTable with the same keys as dictLvDataTableSrc. Item1 is the
        /// chosen live-data ID (0 if no candidate is supported), Item2 the drawable and Item3 the
        /// fallback name.
        /// </summary>
        Dictionary<int, Tuple<int, int, string>> dictLvDataTable = new Dictionary<int, Tuple<int, int, string>>();
        /// <summary>
        /// Data-model entries indexed by live-data ID. tbItems_Click reads the unit, scale and
        /// range of each picked item from here.
        /// </summary>
        private Dictionary<int, CaldaRel.Data.DmData> DmValues;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            mActivity = (MainActivity)this.Activity;
            mContext = this.Activity;
            Instance = this;

            //根据当前ecu支持的lv data生成字典
            CreateDictLvDataTable();
            // Loaded in OnCreate, before the view exists, so it is ready when tbItems_Click
            // indexes it by the chosen ID.
            DmValues = StateMachine.Instance.GetDmValues();
        }
        //根据当前ecu支持的lv data生成字典
        private void CreateDictLvDataTable()
        {
            // For each button the first candidate found in the ECU's list wins. For example,
            // candidates {A, B} with only B supported give B, and none supported gives 0, which
            // InitView then checks against the same list.
            var availableDatas = StateMachine.DataModel.AllEcuLvIds;
            foreach (KeyValuePair<int, Tuple<int, string, List<uint>>> item in dictLvDataTableSrc)
            {
                int ID = 0;
                foreach (uint ctID in item.Value.Item3)
                {
                    if (availableDatas.Contains((int)ctID))
                    {
                        ID = (int)ctID;
                        break;
                    }
                }
                // Dictionary.Add throws on a duplicate key, so this may run only once per fragment
                // instance; OnCreate is its only caller.
                dictLvDataTable.Add(item.Key, new Tuple<int, int, string>(ID, item.Value.Item1, item.Value.Item2));
            }
            return;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.InitView(inflater, container);
            return view;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Only Instance and display are reset here; mList and mListShows keep the last picks
            // until the next InitView clears them.
            Instance = null;
            display = null;
        }

        private void InitView(LayoutInflater inflater, ViewGroup container)
        {
            view = inflater.Inflate(Resource.Layout.LVIconFragment, container, false);
            btnOK = view.FindViewById<Button>(Resource.Id.btnOK);
            // The view is inflated fresh each time, so handlers attach to new buttons and don't
            // stack on old ones.
            btnOK.Click += BtnOK_Click;
            // The toggles start unchecked, so the choices made on an earlier view are dropped.
            mList.Clear();
            mListShows.Clear();
            if (tbItems == null)
            {
                // Sized to the table, one slot per toggle; the index i below walks the same
                // enumeration order.
                tbItems = new ToggleButton[dictLvDataTable.Count];
            }
            int i = 0;
            var availableDatas = StateMachine.DataModel.AllEcuLvIds;
            foreach (KeyValuePair<int, Tuple<int, int, string>> item in dictLvDataTable)
            {
                tbItems[i] = view.FindViewById<ToggleButton>(item.Key);
                tbItems[i].Click += tbItems_Click;
                // A button whose chosen ID the ECU doesn't report stays visible but can't be
                // toggled, so tbItems_Click only sees supported IDs.
                if (!availableDatas.Contains(item.Value.Item1))
                {
                    tbItems[i].Enabled = false;
                }
                i++;
            }
            // Created for each view, so BtnOK_Click always finds a display bound to the current
            // activity.
            display = new TheUI.SRC.UI.utils.LVDataDisplay(this.mActivity);
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            // Only an even count of 2, 4 or 6 picks starts live data. A count of 0, 1, 3, 5 or
            // more than 6 shows the notice dialog instead.
            if (mList.Count == 2 || mList.Count == 4 || mList.Count == 6)
            {
                // 通知statemachine live data 状态机正在活跃，需要停止之前的message，防止发送数据产生冲千
                StateMachine.Instance.SendMessage(StateMachineStatus.StopCyclicSearch);

                // start live data communicaiong
                StateMachine.Instance.SendMessage(StateMachineStatus.Communication_LV);

                // Items go to the display in the order their toggles were checked.
                display.SetItems(mListShows);
                display.Show(true);
            }
            else
            {
                Android.App.AlertDialog.Builder alert =
                    new Android.App.AlertDialog.Builder(this.mActivity);
                alert.SetTitle("LV DATA ICON NOTICE");
                alert.SetMessage(this.mActivity.GetString(Resource.String.liveDataNotice));
                alert.SetIcon(Resource.Drawable.TheUIICON);
                alert.SetPositiveButton(this.mActivity.GetString(Resource.String.ok), (senderAlert, args) =>
                {
                    // The alert closes when the positive button is pressed; the handler only
                    // disposes the builder.
                    alert.Dispose();
                });
                alert.Show();
            }
        }

        private void tbItems_Click(object sender, EventArgs e)
        {
            ToggleButton toggleButton = (ToggleButton)sender;
            // Checked already holds the new state when Click fires, so true means the user has
            // just selected this item.
            if (toggleButton.Checked)
            {
                // Both lists get the same ID. ShortName falls back to the table's label when the
                // data model's name is empty; for example, the battery button then shows
                // "Battery".
                mList.Add(dictLvDataTable[toggleButton.Id].Item1);
                mListShows.Add(new LVDataIconItem()
                {
                    LVDataID = dictLvDataTable[toggleButton.Id].Item1,
                    ImageId = dictLvDataTable[toggleButton.Id].Item2,
                    info = "",
                    ChartDisplayText = DmValues[dictLvDataTable[toggleButton.Id].Item1].Unit,
                    MultipleRate = (float)DmValues[dictLvDataTable[toggleButton.Id].Item1].MultipleRate,
                    MaxValue = (float)DmValues[dictLvDataTable[toggleButton.Id].Item1].MaxValue,
                    MinValue = (float)DmValues[dictLvDataTable[toggleButton.Id].Item1].MinValue,
                    ShortName = DmValues[dictLvDataTable[toggleButton.Id].Item1].ShortName.Length == 0 ? dictLvDataTable[toggleButton.Id].Item3 : DmValues[dictLvDataTable[toggleButton.Id].Item1].ShortName,
                });
            }
            else
            {
                // Removes the first matching entry. The loop breaks right after Remove because
                // continuing a foreach over a changed List throws.
                mList.Remove(dictLvDataTable[toggleButton.Id].Item1);
                foreach (LVDataIconItem item in mListShows)
                {
                    if (item.LVDataID == dictLvDataTable[toggleButton.Id].Item1)
                    {
                        mListShows.Remove(item);
                        break;
                    }
                }
            }
        }
        public delegate void UIUpdateHandler();
    }
}
