/*
 * A dialog for a single integer shift-RPM value. It loads the saved value once in the constructor.
 * OK parses the text and writes it to the ShiftFragment's RpmAttentionValue and to shared
 * preferences; Cancel closes the dialog without saving.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace TheUI.SRC.UI
{
    class RPMSettingDialog
    {
        private Activity mActivity;
        AlertDialog.Builder builder;
        AlertDialog dialog = null;

        EditText edtRangeHigh;
        Button btnOK;
        Button btnCancel;

        int[] alertDialogType = { 1, 2, 3, 4, 5 };

        private ShiftFragment shiftFragment;

        /// <summary>
        /// Last saved value; Show rewrites the text box from it, so unsaved edits from an earlier
        /// opening are discarded.
        /// </summary>
        int shiftRpmSettingValue = 0;

        public RPMSettingDialog(Activity activity, ShiftFragment shift)
        {
            mActivity = activity;

            shiftFragment = shift;

            View contents = LayoutInflater.From(mActivity).Inflate(Resource.Layout.odo_rpm_setting1, null);
            builder = new AlertDialog.Builder(mActivity, alertDialogType[2]);
            builder.SetView(contents);
            edtRangeHigh = contents.FindViewById<EditText>(Resource.Id.edtRangeHigh);

            shiftRpmSettingValue = StateMachine.Instance.SharedPreferencesExtractor.GetShiftRpmInfo();

            // Only a positive saved value is placed in the box at construction; Show later writes
            // it even when it is 0.
            if (shiftRpmSettingValue > 0)
            {
                edtRangeHigh.Text = shiftRpmSettingValue.ToString();
            }

            btnOK = contents.FindViewById<Button>(Resource.Id.btnOK);
            btnOK.Click += delegate (object a, EventArgs b)
            {
                int val = 0;
                // An empty or non-numeric entry parses to 0, and that 0 is saved.
                int.TryParse(edtRangeHigh.Text, out val);

                shiftRpmSettingValue = val;

                shiftFragment.RpmAttentionValue = val;

                StateMachine.Instance.SharedPreferencesExtractor.SetShiftRpmInfo(val);

                dialog.Dismiss();
            };

            btnCancel = contents.FindViewById<Button>(Resource.Id.btnCancel);
            btnCancel.Click += delegate (object a, EventArgs b)
            {
                dialog.Dismiss();
            };

            dialog = builder.Create();
        }

        public void Show()
        {
            mActivity.RunOnUiThread(() => {

                if (edtRangeHigh != null)
                {
                    edtRangeHigh.Text = shiftRpmSettingValue.ToString();
                }
                dialog.Show();
            });
        }
    }
}
