/*
 * Lets the user edit the shift RPM warning threshold in a titled dialog. The field is prefilled
 * from the value stored through SharedPreferencesExtractor. OK parses the text, pushes it to the
 * ShiftFragment given to the constructor and stores it back before closing.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace TheUI {
    public class DialogRPMSettingFragment : DialogFragment {
        private View view;
        private MainActivity mActivity;
        private Context mContext;
        private EditText edtRangeHigh;
        private Button btnOK;
        ShiftFragment shiftFragment;

        // The framework recreates a dialog fragment through this constructor; it then has no ShiftFragment.
        public DialogRPMSettingFragment() {
        }

        public DialogRPMSettingFragment(ShiftFragment shiftFragment) {
            this.shiftFragment = shiftFragment;
        }


        public override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            mActivity = (MainActivity)Activity;
            mContext = mActivity;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            Dialog.SetTitle(mContext.Resources.GetString(Resource.String.shift_rpm_notify));

            InitView(inflater, container);
            SetComponentListener();
            return view;
        }

        private void InitView(LayoutInflater inflater, ViewGroup container) {
            view = inflater.Inflate(Resource.Layout.dialog_txt_edt, container, false);
            edtRangeHigh = (EditText)view.FindViewById(Resource.Id.txtEdt_edt);
            int rpmRangeHigh = StateMachine.Instance.SharedPreferencesExtractor.GetShiftRpmInfo();
            // A stored value of 0 or less leaves the field empty.
            if (rpmRangeHigh > 0) { // Has SP value storage
                edtRangeHigh.Text = rpmRangeHigh.ToString();
            }
            btnOK = (Button)view.FindViewById(Resource.Id.txtEdt_Ok);

        }

        private void SetComponentListener() {
            if (btnOK != null) {
                btnOK.Click += btnOK_Click;
            }
        }

        /// <summary>
        /// Text that does not parse, such as an empty field or "abc", becomes 0. That 0 is still
        /// applied and stored, so the next opening shows an empty field.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e) {
            // Without a ShiftFragment the button does nothing and the dialog stays open.
            if (shiftFragment != null) {
                Console.WriteLine(StateMachine.Instance.SharedPreferencesExtractor.GetShiftRpmInfo());
                string strTemp = edtRangeHigh.Text;
                int value;
                int.TryParse(strTemp, out value);
                shiftFragment.RpmAttentionValue = value;
                // 存在裡面
                StateMachine.Instance.SharedPreferencesExtractor.SetShiftRpmInfo(value);
                Dismiss();
            }
        }
    }
}
