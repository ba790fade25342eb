/*
 * Builds one AlertDialog from the odo_rpm_setting layout and reuses it for several settings of a
 * MaintenanceFragment. The fragment's setting value picks which one. Show(float) reads it to
 * decide which sections and labels appear, and each button handler reads it again on click. Typed
 * values from the text box are saved through SharedPreferencesExtractor and copied into the
 * fragment's fields; the odo and trip values also send a write-memory message to the StateMachine.
 * SeekBar values are stored as Progress plus the fragment's BaseScale, so the fragment must have
 * setting and BaseScale ready before Show(float) is called.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace TheUI.SRC.UI
{
    public class OdoSettingDialog
    {
        private Activity mActivity;
        AlertDialog.Builder builder;
        /// <summary>
        /// Stays null until the last step of the constructor; every button handler dismisses
        /// through it, which works because clicks can only arrive after the dialog exists and is
        /// shown.
        /// </summary>
        AlertDialog dialog = null;

        TextView tvLogo;
        EditText edtRangeHigh;
        Button btnSetting;
        Button btnClear;
        private MaintenanceFragment odoFragment;
        private int[] alertDialogType = { 1, 2, 3, 4, 5 };

        /// <summary>
        /// Text-entry section; its two inner blocks are switched together by Use_ODO and
        /// Use_SeekBar, while the outer section is shown or hidden by Show(float).
        /// </summary>
        LinearLayout ll_odo;
        LinearLayout ll_blk_odo0;
        LinearLayout ll_blk_odo1;

        /// <summary>
        /// Percent-adjust section, with two inner blocks toggled the same way as the text-entry
        /// ones.
        /// </summary>
        LinearLayout ll_seekbar;
        LinearLayout ll_blk_seekbar0;
        LinearLayout ll_blk_seekbar1;

        /// <summary>
        /// Hidden by every branch of Show(float), so btnMaintenancetReset is never reached through
        /// that method.
        /// </summary>
        LinearLayout ll_reset;

        TextView tvOdoUnit;
        AutoResizeTextView tvSeekBarInfo;
        Button btnMinus;
        SeekBar seekbar;
        Button btnPlus;
        TextView tvMaintenancetInfo;
        Button btnMaintenancetReset;

        Button btnCancel;
        Button btnOk;

        public OdoSettingDialog(Activity activity, MaintenanceFragment odo)
        {
            mActivity = activity;
            odoFragment = odo;

            // Inflated with a null root because the AlertDialog becomes the view's parent once
            // SetView is applied.
            View contents = LayoutInflater.From(mActivity).Inflate(Resource.Layout.odo_rpm_setting, null);
            builder = new AlertDialog.Builder(mActivity);
            builder.SetView(contents);
            tvLogo = contents.FindViewById<TextView>(Resource.Id.tvLogo);
            edtRangeHigh = contents.FindViewById<EditText>(Resource.Id.edtRangeHigh);
            tvOdoUnit = contents.FindViewById<TextView>(Resource.Id.tvOdoUnit);

            // 本用途呈現方式
            ll_odo = contents.FindViewById<LinearLayout>(Resource.Id.ll_odo);
            ll_seekbar = contents.FindViewById<LinearLayout>(Resource.Id.ll_seekbar);
            ll_reset = contents.FindViewById<LinearLayout>(Resource.Id.ll_reset);

            // ODO 分兩個區塊，一個是選單鈕區塊，一個是已存在值顯示區塊
            ll_blk_odo0 = contents.FindViewById<LinearLayout>(Resource.Id.ll_blk_odo0);
            ll_blk_odo1 = contents.FindViewById<LinearLayout>(Resource.Id.ll_blk_odo1);

            // SeekBar 單位，就是 base value 的 %
            ll_blk_seekbar0 = contents.FindViewById<LinearLayout>(Resource.Id.ll_blk_seekbar0);
            ll_blk_seekbar1 = contents.FindViewById<LinearLayout>(Resource.Id.ll_blk_seekbar1);
            tvSeekBarInfo = contents.FindViewById<AutoResizeTextView>(Resource.Id.tvSeekBarInfo);
            btnMinus = contents.FindViewById<Button>(Resource.Id.btnMinus);
            seekbar = contents.FindViewById<SeekBar>(Resource.Id.seekbar);
            btnPlus = contents.FindViewById<Button>(Resource.Id.btnPlus);

            // 歸零部分
            tvMaintenancetInfo = contents.FindViewById<TextView>(Resource.Id.tvMaintenancetInfo);
            btnMaintenancetReset = contents.FindViewById<Button>(Resource.Id.btnMaintenancetReset);

            btnCancel = contents.FindViewById<Button>(Resource.Id.btnCancel);
            btnCancel.Click += delegate (object a, EventArgs b) {
                dialog.Dismiss();
            };

            btnOk = contents.FindViewById<Button>(Resource.Id.btnOk);
            // OK commits only SeekBar or reset values; for SetTrip and SetMaintenance it just
            // closes the dialog.
            btnOk.Click += delegate (object a, EventArgs b)
            {
                if (odoFragment.setting == MaintenanceFragment.SettingEnum.SetOdo)
                {
                    // Saves the offset back as a full percent, e.g. with a BaseScale of 90 and
                    // Progress 12 the stored value is 102.
                    StateMachine.Instance.SharedPreferencesExtractor.SetODOCompensationPercent(seekbar.Progress + odoFragment.BaseScale);

                    odoFragment.ODOCompensationPercent = seekbar.Progress + odoFragment.BaseScale;
                }
                else if (odoFragment.setting == MaintenanceFragment.SettingEnum.SetMaintenanceReset)
                {
                    // Takes the live ODO reading at the moment of the click and stores it as the
                    // maintenance reset point.
                    float val = StateMachine.DataModel.LvValues[(int)LiveDataItemsSN.ODO];

                    StateMachine.Instance.SharedPreferencesExtractor.SetMaintenanceResetValue(val);

                    odoFragment.maintenanceResetRemind = val;
                }
                else if (odoFragment.setting == MaintenanceFragment.SettingEnum.SetFuelConsumptoin)
                {
                    StateMachine.Instance.SharedPreferencesExtractor.SetFuelConsumptionCompensationPercent(seekbar.Progress + odoFragment.BaseScale);

                    odoFragment.FuelConsumptionCompensationPercent = seekbar.Progress + odoFragment.BaseScale;

                    // Fuel compensation is written to three places (preferences, fragment and
                    // UIModel); the odo percent above goes only to the first two.
                    StateMachine.UIModel.FuelConsumptionCompensationPercent = seekbar.Progress + odoFragment.BaseScale;
                }

                dialog.Dismiss();
            };

            btnClear = contents.FindViewById<Button>(Resource.Id.btnClear);
            btnSetting = contents.FindViewById<Button>(Resource.Id.btnSetting);

            // Commits the typed number; if float.TryParse fails, v becomes 0, so an empty or
            // non-numeric entry is saved as 0.
            btnSetting.Click += delegate (object a, EventArgs b)
            {
                string val = edtRangeHigh.Text;

                float v = 0;
                float.TryParse(val, out v);

                if (odoFragment.setting == MaintenanceFragment.SettingEnum.SetOdo)
                {
                    StateMachine.Instance.SharedPreferencesExtractor.SetRemindODOValue(v);
                    odoFragment.odoRemind = v;

                    // The remind value is saved before the message is sent, so the write-memory
                    // step can read the new value.
                    StateMachine.Instance.SendMessage(StateMachineStatus.Communication_WriteMemory_For_SettingODO);
                }
                else if (odoFragment.setting == MaintenanceFragment.SettingEnum.SetTrip)
                {
                    StateMachine.Instance.SharedPreferencesExtractor.SetRemindTripValue(v);
                    odoFragment.tripRemind = v;

                    StateMachine.Instance.SendMessage(StateMachineStatus.Communication_WriteMemory_For_SettingTrip);
                }
                else if (odoFragment.setting == MaintenanceFragment.SettingEnum.SetMaintenance)
                {
                    // Records the current ODO reading as the reset point in the same click that
                    // stores the new period.
                    float fromReset = StateMachine.DataModel.LvValues[(int)LiveDataItemsSN.ODO];

                    StateMachine.Instance.SharedPreferencesExtractor.SetMaintenanceResetValue(fromReset);
                    odoFragment.maintenanceResetRemind = fromReset;

                    StateMachine.Instance.SharedPreferencesExtractor.SetMaintenancePeriodValue(v);
                    odoFragment.maintenancePeriodRemind = v;

                    odoFragment.TextViewShow(odoFragment.tvMaintenanceTrip, v);
                }

                dialog.Dismiss();
            };

            // Only SetOdo changes anything here; for the other settings the button just closes the
            // dialog.
            btnClear.Click += delegate (object a, EventArgs b) {
                if (odoFragment.setting == MaintenanceFragment.SettingEnum.SetOdo)
                {
                    StateMachine.Instance.SharedPreferencesExtractor.SetRemindODOValue(0);
                    odoFragment.odoRemind = 0;

                    StateMachine.Instance.SendMessage(StateMachineStatus.Communication_WriteMemory_For_ClearODO);
                }
               
                dialog.Dismiss();
            };

            // Uses the constructor argument odo, which is the same object as odoFragment.
            btnMaintenancetReset.Click += delegate (object a, EventArgs b)
            {
                float fromReset = StateMachine.DataModel.LvValues[(int)LiveDataItemsSN.ODO];

                StateMachine.Instance.SharedPreferencesExtractor.SetMaintenanceResetValue(fromReset);
                odo.maintenanceResetRemind = fromReset;

                dialog.Dismiss();
            };

            // Every SeekBar event path ends in ShowMaintenance, so the label follows the current
            // progress.
            seekbar.StopTrackingTouch += Seekbar_StopTrackingTouch;
            seekbar.ProgressChanged += Seekbar_ProgressChanged;

            // Both buttons share one handler and are told apart by reference to the sender.
            btnMinus.Click += BtnMinusPlus_Click;
            btnPlus.Click += BtnMinusPlus_Click;

            // Tapping the logo switches to the text-entry blocks and turns the SeekBar label into
            // the tappable switch; the handler below does the reverse.
            tvLogo.Click += delegate (object a, EventArgs b)
            {
                Use_ODO();
                TextView2Button(tvLogo, false);
                TextView2Button(tvSeekBarInfo, true);
            };

            tvSeekBarInfo.Click += delegate (object a, EventArgs b)
            {
                Use_SeekBar();
                TextView2Button(tvLogo, true);
                TextView2Button(tvSeekBarInfo, false);
            };

            // Created after all views are wired so that the dialog carries the finished content
            // view.
            dialog = builder.Create();
        }

        /// <summary>
        /// Runs on every progress change, including changes made from code in Show(float) and the
        /// minus and plus buttons.
        /// </summary>
        private void Seekbar_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            ShowMaintenance();

        }


        private void BtnMinusPlus_Click(object sender, EventArgs e)
        {
            Button b = (Button)sender;
            if (b == btnMinus)
            {
                // SeekBar keeps Progress within its own range, so pressing minus at 0 leaves it at
                // 0.
                seekbar.Progress = seekbar.Progress-1;
            }
            else if (b == btnPlus)
            {
                seekbar.Progress = seekbar.Progress + 1;
            }

            // Also covers the case where Progress did not change, such as at either end of the
            // range, when ProgressChanged may not fire.
            ShowMaintenance();
        }

        private void Seekbar_StopTrackingTouch(object sender, SeekBar.StopTrackingTouchEventArgs e)
        {
            ShowMaintenance();

        }

        /// <summary>
        /// Writes the label and the whole percent, e.g. Progress 5 with BaseScale 90 gives "95%";
        /// the "00" format pads 7 to "07" but leaves 105 as "105". Settings other than SetOdo and
        /// SetFuelConsumptoin keep their current label.
        /// </summary>
        private void ShowMaintenance()
        {
            if (odoFragment.setting == MaintenanceFragment.SettingEnum.SetOdo)
            {
                tvSeekBarInfo.Text = mActivity.GetString(Resource.String.odorpm_odo)+" " + (seekbar.Progress + odoFragment.BaseScale).ToString("00") + "%";
            }
            else if (odoFragment.setting == MaintenanceFragment.SettingEnum.SetFuelConsumptoin)
            {
                tvSeekBarInfo.Text = mActivity.GetString(Resource.String.odorpm_oil_consumption) + " " + (seekbar.Progress + odoFragment.BaseScale).ToString("00") + "%";
            }
        }

        private void Use_ODO()
        {
            ll_blk_odo0.Visibility = ViewStates.Visible;
            ll_blk_odo1.Visibility = ViewStates.Visible;

            ll_blk_seekbar0.Visibility = ViewStates.Gone;
            ll_blk_seekbar1.Visibility = ViewStates.Gone;
        }

        private void Use_SeekBar()
        {
            ll_blk_odo0.Visibility = ViewStates.Gone;
            ll_blk_odo1.Visibility = ViewStates.Gone;

            ll_blk_seekbar0.Visibility = ViewStates.Visible;
            ll_blk_seekbar1.Visibility = ViewStates.Visible;
        }

        private void Use_Reset()
        {
            
        }

        /// <summary>
        /// Turns a TextView into a switch: clickable with a rounded frame, or not clickable with a
        /// transparent background.
        /// </summary>
        private void TextView2Button(TextView tv,bool toButton)
        {
            if (toButton)
            {
                tv.Clickable = true;
                tv.SetBackgroundResource(Resource.Drawable.BtnFrameColor1_Rounded_Corners);
            }
            else
            {
                tv.Clickable = false;
                tv.SetBackgroundColor(Android.Graphics.Color.Transparent);
            }
        }
        /// <summary>
        /// Shows the dialog as the last Show(float) call arranged it, without changing any view.
        /// </summary>
        public void Show()
        {
            mActivity.RunOnUiThread(() => {
                dialog.Show();
            });
        }

        /// <summary>
        /// The views are changed on the calling thread, and only dialog.Show is posted through
        /// RunOnUiThread.
        /// </summary>
        public void Show(float val)
        {
            edtRangeHigh.Text = val.ToString();

            if(odoFragment.setting == MaintenanceFragment.SettingEnum.SetTrip)
            {
                ll_odo.Visibility = ViewStates.Visible;
                ll_seekbar.Visibility = ViewStates.Gone;
                ll_reset.Visibility = ViewStates.Gone;
                btnClear.Visibility = ViewStates.Visible;
                btnClear.Text = mActivity.GetString(Resource.String.odorpm_reset);
                btnSetting.Visibility = ViewStates.Visible;
                btnSetting.Text = mActivity.GetString(Resource.String.odorpm_trip_setting);
                tvLogo.Text = mActivity.GetString(Resource.String.odorpm_trip_range);

                // Use_ODO shows both text-entry blocks, and the next line hides the first one
                // again for trip.
                Use_ODO();
                ll_blk_odo0.Visibility = ViewStates.Gone;
                TextView2Button(tvLogo, false);
                TextView2Button(tvSeekBarInfo, false);
            }
            else if(odoFragment.setting == MaintenanceFragment.SettingEnum.SetOdo)
            {
                ll_odo.Visibility = ViewStates.Visible;
                ll_seekbar.Visibility = ViewStates.Visible;
                ll_reset.Visibility = ViewStates.Gone;
                btnClear.Visibility = ViewStates.Visible;
                btnClear.Text = mActivity.GetString(Resource.String.odorpm_clear);
                btnSetting.Visibility = ViewStates.Visible;
                btnSetting.Text = mActivity.GetString(Resource.String.odorpm_setting);
                tvLogo.Text = mActivity.GetString(Resource.String.odorpm_odo_range);

                // Inverse of the OK handler, e.g. a stored 102 with BaseScale 90 gives Progress
                // 12; the int cast drops any fraction of the stored percent.
                seekbar.Progress = (int)odoFragment.ODOCompensationPercent- odoFragment.BaseScale;
                // Called directly because ProgressChanged may not fire when the progress equals
                // its previous value.
                ShowMaintenance();

                Use_ODO();
                TextView2Button(tvLogo, false);
                TextView2Button(tvSeekBarInfo, true);
            }
            else if (odoFragment.setting== MaintenanceFragment.SettingEnum.SetMaintenance)
            {
                ll_odo.Visibility = ViewStates.Visible;
                ll_seekbar.Visibility = ViewStates.Gone;
                ll_reset.Visibility = ViewStates.Gone;
                btnClear.Visibility = ViewStates.Visible;
                btnClear.Text = mActivity.GetString(Resource.String.odorpm_reset);
                btnSetting.Visibility = ViewStates.Visible;
                btnSetting.Text = mActivity.GetString(Resource.String.odorpm_setting);
                tvLogo.Text = mActivity.GetString(Resource.String.odorpm_main_range);

                Use_ODO();
                TextView2Button(tvLogo, false);
                TextView2Button(tvSeekBarInfo, false);
            }
            else if (odoFragment.setting == MaintenanceFragment.SettingEnum.SetMaintenanceReset)
            {
                // btnClear and btnSetting are not touched in this branch or the fuel branch, so
                // they keep whatever the previous Show(float) call set.
                ll_odo.Visibility = ViewStates.Gone;
                ll_seekbar.Visibility = ViewStates.Visible;
                ll_reset.Visibility = ViewStates.Gone;
                tvSeekBarInfo.Text = mActivity.GetString(Resource.String.odorpm_main_reset);

                // The SeekBar section is shown only for its second block, and its label carries
                // the reset text.
                Use_SeekBar();
                ll_blk_seekbar0.Visibility = ViewStates.Gone;

                TextView2Button(tvLogo, false);
                TextView2Button(tvSeekBarInfo, false);
            }
            else if(odoFragment.setting == MaintenanceFragment.SettingEnum.SetFuelConsumptoin)
            {
                ll_odo.Visibility = ViewStates.Gone;
                ll_seekbar.Visibility = ViewStates.Visible;
                ll_reset.Visibility = ViewStates.Gone;
                // This label is immediately replaced by ShowMaintenance with the label and percent
                // text.
                tvSeekBarInfo.Text = mActivity.GetString(Resource.String.odorpm_oil_consumption);
                seekbar.Progress = (int)odoFragment.FuelConsumptionCompensationPercent- odoFragment.BaseScale;

                Use_SeekBar();
                ShowMaintenance();

                TextView2Button(tvLogo, false);
                TextView2Button(tvSeekBarInfo, false);
            }


            // Posted to the UI thread so the dialog opens there.
            mActivity.RunOnUiThread(() => {
                dialog.Show();
            });

        }
    }
}
