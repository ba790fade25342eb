/*
 * Drives the live-data page: a four-slot value grid, an RPM gauge view, and fuel status and fuel
 * trim indicator images. OnCreate publishes Instance, seeds the slot positions 0 to 3 and tells
 * the state machine to run live-data communication. InitView then binds the grid through
 * LiveDataObj, along with the gauge and indicator views. Tapping a slot stops cyclic search and
 * opens DialogLiveDataFragment with any stored selection. LiveDataGaugesFragment calls
 * ChangeGaugeByChoice through Instance. Each Set...Image method redraws only when its value
 * differs from the last one, posting the change to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Java.Util;
using Android.Widget;
using Android.OS;

using Steema.TeeChart;
using Steema.TeeChart.Drawing;
using Steema.TeeChart.Styles;

using CaldaRel;
using Android.Graphics;
using Android.Graphics.Drawables;

using System.Drawing;

namespace TheUI
{
    public class LiveDataFragment : Fragment, View.IOnClickListener, DialogLiveDataFragment.LdDidalogCallBack, LiveDataGaugesFragment.OkButtonClickCallBack
    {
        #region field

        /// <summary>
        /// Set in OnCreate and never cleared here, so it points at the most recently created page.
        /// </summary>
        public static LiveDataFragment Instance;

        public UIUpdateHandler UpdateTimerValue;

        /// <summary>
        /// Checkbox choices from the slot dialog, one per slot. A null first entry means nothing is
        /// stored yet, and OnClick then opens the dialog with no preselection.
        /// </summary>
        Nullable<int>[] selectedPosition = new Nullable<int>[4];

        /// <summary>
        /// Slot order is left top, right top, left bottom, right bottom. The list is rebuilt whole
        /// each time any slot changes.
        /// </summary>
        private static List<int> mLiveDataPosition = new List<int>();
        private static List<int> mLiveDataIDs = new List<int>();
        private LiveDataObj liveDataObj;

        /*begin: foor live data dialog*/

        DialogLiveDataFragment ldDialogFragment;
        /// <summary>
        /// Static, so slot choices persist across page instances. These fields are always mirrored
        /// into mLiveDataPosition in the same order.
        /// </summary>
        private static int leftTop;
        private static int rightTop;
        private static int leftBottom;
        private static int rightBottom;
        /*end: foor live data dialog*/

        /*fool status image*/
        private ImageView imgFuelStatus1;
        private ImageView imgFuelStatus2;

        /*short term fuel trim image*/
        private ImageView imgShortTermFuelTrimBank1;
        private ImageView imgShortTermFuelTrimBank2;

        private TextView tvUnit;

        /*for meter gauge chart surface*/
        private CircularGauge gauge;
        private TChart tChart;

        /// <summary>
        /// Describes the item behind the RPM gauge. FixGaugeValue divides by its MultipleRate and
        /// clamps at its MaxValue, and OnCreate sets it up for RPM.
        /// </summary>
        public CaldaRel.Data.DmData dmData = new CaldaRel.Data.DmData();

        #region 插入講義速度图形界面
        /// <summary>
        /// Static, so SetGaugeValue reaches the view of the last inflated page.
        /// </summary>
        private static LiveDataRPMGaugeView mRpmGaugeView;
        #endregion

        /// <summary>
        /// Stays -1 until a gauge is chosen. LiveDataGaugesFragment's OK compares its picked index
        /// against this to skip an unchanged choice.
        /// </summary>
        public int indexOfGauge = -1;

        View view;
        Context mContext;
        Activity mActivity;
        #endregion

        
        #region method
        /// <summary>
        /// Stores the chosen item and index, then swaps the chart's gauge series when a chart
        /// exists. A null property changes nothing.
        /// </summary>
        public void ChangeGaugeByChoice(CaldaRel.Data.DmData property, int indexOfGauge)
        {
            if (property != null)
            {
                dmData = property;
                this.indexOfGauge = indexOfGauge;
            }
            else
            {
                return;
            }
            // The page shows the choice through dmData on its RPM gauge view; no chart is built for it.
            if (tChart == null)
            {
                return;
            }
            Console.WriteLine("移除gauge");
            // The same gauge object is removed and re-added after NewGauge resets it. Any
            // exception while re-adding is only logged, not rethrown.
            tChart.Series.Remove(gauge);
            Console.WriteLine("加入新gauge");
            try
            {
                tChart.Series.Add(NewGauge(property));
            }
            catch(Exception e)
            {
                Console.WriteLine("erroee" + e.StackTrace);
            }
        }

        /// <summary>
        /// Reuses the existing gauge: it sets the header, unit text, range and tick step from the
        /// item and clears the gauge's points. Returns null when no gauge exists.
        /// </summary>
        private CircularGauge NewGauge(CaldaRel.Data.DmData property)
        {
            if (gauge != null)
            {
                tChart.Header.Text = property.Name;

                tvUnit.Text = property.ChartDisplayText;
                gauge.Clear();
                gauge.Minimum = property.MinValue;
                gauge.Maximum = property.MaxValue;

                gauge.Axis.Increment = property.ScaleInterval;   
            }
            else
            {
                return null;
            }
            return gauge;
        }

        public static List<int> LiveDataPositions
        {
            get
            {
                return mLiveDataPosition;
            }
        }

        public static int LetfTopPos
        {
            get
            {
                return LiveDataFragment.leftTop;
            }
        }

        public static int RightTopPos
        {
            get
            {
                return LiveDataFragment.rightTop;
            }
        }

        public static int LeftBottomPos
        {
            get
            {
                return LiveDataFragment.leftBottom;
            }
        }

        public static int RightBottomPos
        {
            get
            {
                return LiveDataFragment.rightBottom;
            }
        }

        /// <summary>
        /// Writes all four static slot fields and rebuilds the list in slot order, so
        /// LiveDataPositions[0..3] match LetfTopPos through RightBottomPos.
        /// </summary>
        public void SettingLvDataPos(int leftTop, int rightTop, int leftBottom, int rightBottom)
        {
            mLiveDataPosition.Clear();
            LiveDataFragment.leftTop = leftTop;
            LiveDataFragment.rightTop = rightTop;
            LiveDataFragment.leftBottom = leftBottom;
            LiveDataFragment.rightBottom = rightBottom;

            mLiveDataPosition.Add(leftTop);
            mLiveDataPosition.Add(rightTop);
            mLiveDataPosition.Add(leftBottom);
            mLiveDataPosition.Add(rightBottom);
            
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            mActivity = this.Activity;
            mContext = this.Activity;

            Instance = this;
            var x = StateMachine.DataModel.AllEcuLvIds;
            // Default layout: slot i shows position i, giving [0, 1, 2, 3].
            this.SettingLvDataPos(0, 1, 2, 3);

            // 通知state machine当前场景在Live data
            StateMachine.Instance.SendMessage(StateMachineStatus.Communication_LV);
            
            // The default gauge item is RPM with rate 1000 and top 8. A raw 6500 becomes 6.5, and
            // anything above 8000 is held at 8.
            dmData.ID = (uint)LiveDataItemsSN.RPM;
            dmData.MultipleRate = 1000;
            dmData.MaxValue = 8;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.InitView(inflater, container);
          
            return view;
        }

        /// <summary>
        /// Passes the value straight to the gauge view. Nothing happens until InitView has found
        /// that view.
        /// </summary>
        public void SetGaugeValue(float value)
        {
            if (mRpmGaugeView != null)
                mRpmGaugeView.SetTargetValue(value);
        }

        /// <summary>
        /// With the RPM defaults, 3000 gives 3, while 12000 gives 12 and is clamped to 8.
        /// </summary>
        private float FixGaugeValue(float value)
        {
            value = value / (float)this.dmData.MultipleRate;
            if (value > this.dmData.MaxValue)
                value = (float)this.dmData.MaxValue;

            return value;
        }

        private void InitView(LayoutInflater inflater, ViewGroup container)
        {
            this.InitDrawable();

            view = inflater.Inflate(Resource.Layout.LiveDataFragment, container, false);

            mRpmGaugeView = (LiveDataRPMGaugeView)view.FindViewById(Resource.Id.liveData_rpmGaugeView);
            // Starts the needle at zero on every new view.
            mRpmGaugeView.SetTargetValue(0);

            // LiveDataObj locates the four slot layouts in the view; a click on any slot comes
            // back to OnClick.
            liveDataObj = new LiveDataObj(this.view, mContext);
            liveDataObj.RlLeftTop.SetOnClickListener(this);
            liveDataObj.RlRightTop.SetOnClickListener(this);
            liveDataObj.RlLeftBottom.SetOnClickListener(this);
            liveDataObj.RlRightBottom.SetOnClickListener(this);

            #region FUEL STATUS
            this.imgFuelStatus1 = (ImageView)this.view.FindViewById(Resource.Id.liveData_imgFuelStatus1);
            this.imgFuelStatus2 = (ImageView)this.view.FindViewById(Resource.Id.liveData_imgFuelStatus2);
            #endregion

            #region SHORT TERM FUEL TRIM
            this.imgShortTermFuelTrimBank1 = (ImageView)this.view.FindViewById(Resource.Id.liveData_imgShortTermFuelTrimBank1);
            this.imgShortTermFuelTrimBank2 = (ImageView)this.view.FindViewById(Resource.Id.liveData_imgShortTermFuelTrimBank2);
            #endregion
        }

        /// <summary>
        /// Builds a unit label offset 100 pixels from the left and top. It also becomes the tvUnit
        /// that NewGauge writes to.
        /// </summary>
        private TextView UnitView()
        {
            /*set unit text*/
            this.tvUnit = new TextView(this.mContext);
            this.tvUnit.Text = "x1000";
            this.tvUnit.SetTextColor(Android.Graphics.Color.White);
            this.tvUnit.TextSize = 12f;
            RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            lp.LeftMargin = 100;
            lp.TopMargin = 100;
            this.tvUnit.LayoutParameters = lp;
            return this.tvUnit;
        }

        private Drawable drNone;
        private Drawable drClFaultRed;
        private Drawable drClGreen;
        private Drawable drOlDriveOrange;
        private Drawable drOlFaultRed;
        private Drawable drOlOrange;
        private Drawable drLeanBlue;
        private Drawable drLeanGray;
        private Drawable drRichRed;
        
        /// <summary>
        /// Loaded once per view, so the Set...Image methods only swap in prepared drawables.
        /// </summary>
        private void InitDrawable()
        {
            /*for fuel status*/
            drNone = Resources.GetDrawable(Resource.Drawable.drNONE);
            drClFaultRed = Resources.GetDrawable(Resource.Drawable.drCLFaultRed);
            drClGreen = Resources.GetDrawable(Resource.Drawable.drCLGreen);
            drOlDriveOrange = Resources.GetDrawable(Resource.Drawable.dropendrive);
            drOlFaultRed = Resources.GetDrawable(Resource.Drawable.drOLFaultRed);
            drOlOrange = Resources.GetDrawable(Resource.Drawable.drOLOrange);

            /*for fuel trim*/
            drLeanBlue = Resources.GetDrawable(Resource.Drawable.drTrim_LeanBlue);
            drLeanGray = Resources.GetDrawable(Resource.Drawable.drTrim_LeanGray);
            drRichRed = Resources.GetDrawable(Resource.Drawable.drTrim_RichRed);
        }

        /// <summary>
        /// Fuel status previous values start at 0, so a first status of 0 counts as unchanged and
        /// leaves the layout's image. The -9999 starts below make the first trim or oxygen reading
        /// always count as a change.
        /// </summary>
        private float fuel1StatusPrevValue;
        private float fuel1StatusCurrentValue;
        private float fuel2StatusPrevValue;
        private float fuel2StatusCurrentValue; 

        private float fuelTrimBank1PrevValue = -9999;
        private float fuelTrimBank1CurrentValue;
        private float fuelTrimBank2PrevValue = -9999;
        private float fuelTrimBank2CurrentValue;

        private float oxygenBank1PrevValue = -9999;
        private float oxygenBank1CurrentValue;
        private float oxygenBank2PrevValue = -9999;
        private float oxygenBank2CurrentValue;


        /// <summary>
        /// Stores the new value, then reports a change only when it differs from the previous one,
        /// updating the previous value only in that case. For example, prev 2 and new 2 give false;
        /// new 4 gives true and prev becomes 4. float.Equals treats NaN as equal to NaN, so a
        /// repeated NaN counts as unchanged.
        /// </summary>
        public bool IsDataChanged(ref float prevValue, ref float currentValue, float newValue)
        {
            currentValue = newValue;

            if (currentValue.Equals(prevValue))
            {
                return false;
            }

            prevValue = currentValue;

            return true;
        }

        /// <summary>
        /// 设置Fuel1Status图
        /// </summary>
        /// <param name="value"></param>
        public void SetFuel1StatusImage(float value)
        {
            if (!this.IsDataChanged(ref fuel1StatusPrevValue, ref fuel1StatusCurrentValue, value))
                return;

            Drawable tempDr = null;

            // The value is truncated to int. A value not listed, such as 3, leaves the image as it
            // is but still becomes the new previous value.
            switch ((int)value)
            {
                case 0: { tempDr = this.drNone; break; }
                case 1: { tempDr = this.drOlOrange; break; }
                case 2: { tempDr = this.drClGreen; break; }
                case 4: { tempDr = this.drOlDriveOrange; break; }
                case 8: { tempDr = this.drOlFaultRed; break; }
                case 10: { tempDr = this.drClFaultRed; break; }       

                default: break;
            }

            if (tempDr != null)
                this.SetDrawableImage(this.imgFuelStatus1, tempDr);
        }

        /// <summary>
        /// 设置Fuel2Status图
        /// </summary>
        /// <param name="value"></param>
        public void SetFuel2StatusImage(float value)
        {
            if (!this.IsDataChanged(ref fuel2StatusPrevValue, ref fuel2StatusCurrentValue, value))
                return;

            Drawable tempDr = null;

            // Same mapping as SetFuel1StatusImage, applied to the second status image.
            switch ((int)value)
            {
                case 0: { tempDr = this.drNone; break; }
                case 1: { tempDr = this.drOlOrange; break; }
                case 2: { tempDr = this.drClGreen; break; }
                case 4: { tempDr = this.drOlDriveOrange; break; }
                case 8: { tempDr = this.drOlFaultRed; break; }
                case 10: { tempDr = this.drClFaultRed; break; }

                default: break;
            }

            if (tempDr != null)
                this.SetDrawableImage(this.imgFuelStatus2, tempDr);
        }

        /// <summary>
        /// 设置FuelTrimBank1图
        /// </summary>
        /// <param name="value"></param>
        public void SetFuelTrimBank1Image(float value)
        {
            if (!this.IsDataChanged(ref fuelTrimBank1PrevValue, ref fuelTrimBank1CurrentValue, value))
                return;

            Drawable tempDr = null;

            // Zero selects gray, positive red and negative blue; for example, 2.5 gives red and -1
            // gives blue. NaN fails both comparisons and gives blue.
            if (value == 0)
                tempDr = drLeanGray;
            else if (value > 0)
                tempDr = drRichRed;
            else
                tempDr = drLeanBlue;

            if (tempDr != null)
                this.SetDrawableImage(this.imgShortTermFuelTrimBank1, tempDr);
        }

        /// <summary>
        /// 设置FuelTrimBank2图
        /// </summary>
        /// <param name="value"></param>
        public void SetFuelTrimBank2Image(float value)
        {
            if (!this.IsDataChanged(ref fuelTrimBank2PrevValue, ref fuelTrimBank2CurrentValue, value))
                return;

            Drawable tempDr = null;

            // Same rule as bank 1, drawn on the bank 2 trim image.
            if (value == 0)
                tempDr = drLeanGray;
            else if (value > 0)
                tempDr = drRichRed;
            else
                tempDr = drLeanBlue;

            if (tempDr != null)
                SetDrawableImage(this.imgShortTermFuelTrimBank2, tempDr);
        }

        /// <summary>
        /// 设置O2Bank1图
        /// </summary>
        /// <param name="value"></param>
        public void SetOxygenBank1Image(int lvId, float value)
        {
            // This draws on the same bank 1 image as SetFuelTrimBank1Image, so whichever method
            // redraws last decides what it shows. The change check uses its own oxygen state.
            if (!this.IsDataChanged(ref oxygenBank1PrevValue, ref oxygenBank1CurrentValue, value))
                return;

            Drawable tempDr = null;

            // For the voltage ID, values above 0.45 give red, else blue. For the lambda ID, values
            // below 1 give red, else blue. Any other ID draws nothing but still records the value.
            switch (lvId)
            { 
                case (int)LiveDataItemsSN.Oxygen_Sensor_Output_Voltage_B1_S1:
                    if (value > 0.45f)
                        tempDr = drRichRed;
                    else
                        tempDr = drLeanBlue;
                    break;
                case (int)LiveDataItemsSN.Equivalence_Ratio_lambda_B1_S1:
                    if (value < 1)
                        tempDr = drRichRed;
                    else
                        tempDr = drLeanBlue;
                    break;
                default:
                    break;
            }

            if (tempDr != null)
                SetDrawableImage(this.imgShortTermFuelTrimBank1, tempDr);
        }

        /// <summary>
        /// 设置O2Bank2图
        /// </summary>
        /// <param name="value"></param>
        public void SetOxygenBank2Image(int lvId, float value)
        {
            // Bank 2 counterpart: it shares the bank 2 trim image with SetFuelTrimBank2Image and
            // keeps its own change state.
            if (!this.IsDataChanged(ref oxygenBank2PrevValue, ref oxygenBank2CurrentValue, value))
                return;

            Drawable tempDr = null;

            // Same thresholds as bank 1, keyed on the bank 2 voltage and lambda IDs.
            switch (lvId)
            {
                case (int)LiveDataItemsSN.Oxygen_Sensor_Output_Voltage_B2_S1:
                    if (value > 0.45f)
                        tempDr = drRichRed;
                    else
                        tempDr = drLeanBlue;
                    break;
                case (int)LiveDataItemsSN.Equivalence_Ratio_lambda_B2_S1:
                    if (value < 1)
                        tempDr = drRichRed;
                    else
                        tempDr = drLeanBlue;
                    break;
                default:
                    break;
            }

            if (tempDr != null)
                SetDrawableImage(this.imgShortTermFuelTrimBank2, tempDr);
        }

        /// <summary>
        /// 更改StatusImageView的Drawable
        /// </summary>
        /// <param name="imgView"></param>
        /// <param name="drImage"></param>
        private void SetDrawableImage(ImageView imgView, Drawable drImage)
        {
            if (imgView == null || drImage == null)
                return;

            // Posting the change keeps view updates on the UI thread, whatever thread the caller
            // runs on.
            mActivity.RunOnUiThread(() =>
            {
                imgView.SetImageDrawable(drImage);
            });
        }

        #region for live data dialog
        /// <summary>
        /// Opens the slot dialog for the tapped slot, with the view's Tag as the flag. Live data is
        /// stopped first, and the stored selection, if any, is passed as strings.
        /// </summary>
        public void OnClick(View v)
        {
            string[] items = null;
            var flag = string.Concat(v.Tag);
            //通知state machine当前状态是live data的dialog被打开，要停止communication
            StateMachine.Instance.SendMessage(StateMachineStatus.StopCyclicSearch);
            if (selectedPosition[0] != null)
            {
                // Entries that are null after the first stay null in items.
                items = new string[selectedPosition.Length];
                for (int i = 0; i < selectedPosition.Count(); i++)
                {
                    if (selectedPosition[i] != null)
                        items[i] = selectedPosition[i].ToString();
                }
            }
            else
                items = null;
            ldDialogFragment = DialogLiveDataFragment.NewInstance(items, flag);
            // Setting the target fragment lets the dialog reach this page's callbacks.
            ldDialogFragment.SetTargetFragment(this, 0);
            ldDialogFragment.Show(this.FragmentManager, "liveDataDialogFragment");
        }

        public void StoreSelectedCheckBox(Nullable<int>[] position)
        {
            selectedPosition = position;
        }

        /// <summary>
        /// Copies the current slot positions as the selection, for example [0, 1, 2, 3].
        /// </summary>
        public void StoreSelectedCheckBox()
        {
            selectedPosition = mLiveDataPosition.Cast<Nullable<int>>().ToArray();
        }

        public void DisplayLiveDataByLocation(string location)
        {
        }

        #endregion
        #endregion

        public static IList<int> ChoicedPositions
        {
            get
            {
                return mLiveDataPosition;
            }
        }

        /// <summary>
        /// Updates one named slot and rebuilds the list in fixed slot order. An unknown location
        /// name changes no slot but still rebuilds the list.
        /// </summary>
        public static void ResetChoicedPositions(string location, int position)
        {
            switch (location)
            {
                case "leftTop":
                    LiveDataFragment.leftTop = position;
                    break;
                case "rightTop":
                    LiveDataFragment.rightTop = position;
                    break;
                case "leftBottom":
                    LiveDataFragment.leftBottom = position;
                    break;
                case "rightBottom":
                    LiveDataFragment.rightBottom = position;
                    break;
            }
            mLiveDataPosition.Clear();
            mLiveDataPosition.Add(leftTop);
            mLiveDataPosition.Add(rightTop);
            mLiveDataPosition.Add(leftBottom);
            mLiveDataPosition.Add(rightBottom);
        }

        /// <summary>
        /// Null until a slot has been tapped and the dialog created.
        /// </summary>
        public DialogLiveDataAdapter Adapter
        {
            get
            {
                if (this.ldDialogFragment == null)
                    return null;
                else
                    return ldDialogFragment.Adapter;
            }
        }

        public LiveDataObj LiveDataObject
        {
            get { return this.liveDataObj; }
        }

        /// <summary>
        /// Does nothing until OnClick has created the dialog.
        /// </summary>
        public void StartLvCommunication()
        {
            if (ldDialogFragment != null)
                ldDialogFragment.StartLvCommuncation();
        }

        public override void OnHiddenChanged(bool hidden)
        {
            base.OnHiddenChanged(hidden);
        }

        public delegate void UIUpdateHandler();
    }
}
