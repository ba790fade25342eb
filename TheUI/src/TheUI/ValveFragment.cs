/*
 * Shows five mutually exclusive valve modes (ON, OFF and three MODE buttons) in a radio group and
 * keeps them in step with StateMachine. A user selection writes the matching ValveMode into
 * StateMachine.DataModel, sends Communication_ACT and records the group's checked id as the
 * previous selection. Other code can drive the buttons through the Set...Enable methods or
 * ReverseRadioButton. These run on the UI thread and raise isActNotWork first, so the handler that
 * their change triggers recolours the button but sends nothing, and every handler lowers the flag
 * again. The setters do nothing until OnCreate has captured the activity, and they touch buttons
 * that exist only after OnCreateView.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Widget;
using Android.Views;
using Android.Support.V4.Content;

namespace TheUI
{
    public class ValveFragment : Fragment
    {
        private View view;

        private Context mContext;
        /// <summary>
        /// Captured in OnCreate; while it is null every programmatic setter below returns without
        /// touching the UI.
        /// </summary>
        private Activity mActivity;

        private RadioGroup rgGroup;
        private RadioButton rbValveON;
        private RadioButton rbValveOFF;
        private RadioButton rbValveMODE1;
        private RadioButton rbValveMODE2;
        private RadioButton rbValveMODE3;

        public delegate void UIUpdateHandler();
        public UIUpdateHandler UpdateTimerValue = null;

        private IList<string> mListHeader = new List<string>();
        private Dictionary<string, IList<string>> mChild = new Dictionary<string, IList<string>>();
        /// <summary>
        /// Maps each button's view id to the button, so an id read from the radio group or kept in
        /// prevCheckedButtonId can be turned back into a button; rebuilt by InitView.
        /// </summary>
        private Dictionary<int, RadioButton> RadioButtonList = new Dictionary<int, RadioButton>();
        /// <summary>
        /// Raised just before a programmatic check change and cleared by whichever CheckedChange
        /// handler runs next, whether that handler saw a check or an uncheck; while raised,
        /// handlers only recolour and send nothing.
        /// </summary>
        private bool isActNotWork = false;

        /// <summary>
        /// Both start at -1, the value RadioGroup reports when no button is checked; -1 is not a
        /// key in RadioButtonList, so ReverseRadioButton before any selection does nothing.
        /// </summary>
        private int currentCheckedButtonId = -1;
        private int prevCheckedButtonId = -1;

         public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            mActivity = Activity;
            mContext = mActivity.ApplicationContext;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            InitView(inflater, container);
            SetComponentListener();

            return view;
        }

        public void SetComponentListener()
        {
            if (rbValveON != null)
            {
                rbValveON.CheckedChange += rbValveON_CheckedChange;
            }

            if (rbValveOFF != null)
            {
                rbValveOFF.CheckedChange += rbValveOFF_CheckedChange;
            }

            if (rbValveMODE1 != null)
            {
                rbValveMODE1.CheckedChange += rbValveMODE1_CheckedChange;
            }

            if (rbValveMODE2 != null)
            {
                rbValveMODE2.CheckedChange += rbValveMODE2_CheckedChange;
            }

            if (rbValveMODE3 != null)
            {
                rbValveMODE3.CheckedChange += rbValveMODE3_CheckedChange;
            }
        }

        /// <summary>
        /// Checked buttons are drawn deep_green and unchecked ones middle_blue; each handler
        /// recolours its own button, so the button losing the check is recoloured by its own
        /// handler.
        /// </summary>
        private void SetRadioButtonTextColor(RadioButton button)
        {
            if (button.Checked)
            {
                button.SetTextColor(ContextCompat.GetColorStateList(Application.Context, Resource.Color.deep_green));
            }
            else
            {
                button.SetTextColor(ContextCompat.GetColorStateList(Application.Context, Resource.Color.middle_blue));
            }
        }

        /// <summary>
        /// Pattern shared by all five handlers: recolour, then, only for a user-initiated check
        /// (IsChecked true and isActNotWork false), store the mode, send Communication_ACT and copy
        /// the group's current checked id into PrevRadioGroupCheckedButtonID. An uncheck event or a
        /// suppressed check only recolours and clears the flag.
        /// </summary>
        private void rbValveMODE3_CheckedChange(object sender, RadioButton.CheckedChangeEventArgs e)
        {
            SetRadioButtonTextColor(rbValveMODE3);

            if (e.IsChecked && !isActNotWork)
            {
                StateMachine.DataModel.ValveMode = ValveMode.AUTO3_MODE;
                StateMachine.Instance.SendMessage(StateMachineStatus.Communication_ACT);

                PrevRadioGroupCheckedButtonID = CurrentRadioGroupCheckedButtonID;
            }

            // Cleared on every call so the suppression covers a single event; left raised, it
            // would make the next user selection skip sending its mode.
            isActNotWork = false;
        }

        private void rbValveMODE2_CheckedChange(object sender, RadioButton.CheckedChangeEventArgs e)
        {
            SetRadioButtonTextColor(rbValveMODE2);

            if (e.IsChecked && !isActNotWork)
            {
                StateMachine.DataModel.ValveMode = ValveMode.AUTO2_MODE;
                StateMachine.Instance.SendMessage(StateMachineStatus.Communication_ACT);

                PrevRadioGroupCheckedButtonID = CurrentRadioGroupCheckedButtonID;
            }

            isActNotWork = false;
        }

        private void rbValveMODE1_CheckedChange(object sender, RadioButton.CheckedChangeEventArgs e)
        {
            SetRadioButtonTextColor(rbValveMODE1);

            if (e.IsChecked && !isActNotWork)
            {
                StateMachine.DataModel.ValveMode = ValveMode.AUTO1_MODE;
                StateMachine.Instance.SendMessage(StateMachineStatus.Communication_ACT);

                PrevRadioGroupCheckedButtonID = CurrentRadioGroupCheckedButtonID;
            }

            isActNotWork = false;
        }

        private void rbValveOFF_CheckedChange(object sender, RadioButton.CheckedChangeEventArgs e)
        {
            SetRadioButtonTextColor(rbValveOFF);

            if (e.IsChecked && !isActNotWork)
            {
                StateMachine.DataModel.ValveMode = ValveMode.OFF_MODE;
                StateMachine.Instance.SendMessage(StateMachineStatus.Communication_ACT);

                PrevRadioGroupCheckedButtonID = CurrentRadioGroupCheckedButtonID;
            }

            isActNotWork = false;
        }

        private void rbValveON_CheckedChange(object sender, RadioButton.CheckedChangeEventArgs e)
        {
            SetRadioButtonTextColor(rbValveON);

            // Reads the button's own Checked state instead of e.IsChecked; both already hold the
            // state after the change when the handler runs.
            if (rbValveON.Checked && !isActNotWork)
            {
                StateMachine.DataModel.ValveMode = ValveMode.ON_MODE;
                StateMachine.Instance.SendMessage(StateMachineStatus.Communication_ACT);

                PrevRadioGroupCheckedButtonID = CurrentRadioGroupCheckedButtonID;
            }

            isActNotWork = false;
        }

        /// <summary>
        /// Inflates the valve layout without attaching it, since the framework attaches the view
        /// returned from OnCreateView, then looks up the group and the five buttons.
        /// </summary>
        private void InitView(LayoutInflater inflater, ViewGroup container)
        {
            view = inflater.Inflate(Resource.Layout.ECU_UI__Valve, container, false);

            rgGroup = view.FindViewById<RadioGroup>(Resource.Id.Valve_radioGroup);
            rbValveON = view.FindViewById<RadioButton>(Resource.Id.Valve_rbON);
            rbValveOFF = view.FindViewById<RadioButton>(Resource.Id.Valve_rbOFF);
            rbValveMODE1 = view.FindViewById<RadioButton>(Resource.Id.Valve_rbMODE1);
            rbValveMODE2 = view.FindViewById<RadioButton>(Resource.Id.Valve_rbMODE2);
            rbValveMODE3 = view.FindViewById<RadioButton>(Resource.Id.Valve_rbMODE3);

            // OnCreateView can run again when the fragment's view is recreated, and Dictionary.Add
            // throws on a key already present, so the map is emptied first.
            RadioButtonList.Clear();
            // All five buttons must exist in the layout, because .Id is read here without the null
            // checks used in SetComponentListener.
            RadioButtonList.Add(rbValveON.Id, rbValveON);
            RadioButtonList.Add(rbValveOFF.Id, rbValveOFF);
            RadioButtonList.Add(rbValveMODE1.Id, rbValveMODE1);
            RadioButtonList.Add(rbValveMODE2.Id, rbValveMODE2);
            RadioButtonList.Add(rbValveMODE3.Id, rbValveMODE3);
        }

        /// <summary>
        /// The getter re-reads the radio group on each access and caches the result in
        /// currentCheckedButtonId; the setter only overwrites that cache, which the next get
        /// replaces.
        /// </summary>
        public int CurrentRadioGroupCheckedButtonID
        {
            set { currentCheckedButtonId = value; }
            get
            {
                currentCheckedButtonId = GetRadioGroupCheckedButtonID();
                return currentCheckedButtonId;
            }
        }

        public int PrevRadioGroupCheckedButtonID
        {
            set { prevCheckedButtonId = value; }
            get { return prevCheckedButtonId; }
        }

        /// <summary>
        /// Returns -1 before InitView has found the group, the same value RadioGroup itself gives
        /// for no selection.
        /// </summary>
        private int GetRadioGroupCheckedButtonID()
        {
            if (rgGroup == null)
            {
                return -1;
            }
            return rgGroup.CheckedRadioButtonId;
        }

        /// <summary>
        /// Checks the button whose id is stored in prevCheckedButtonId, with isActNotWork raised so
        /// its handler sends no Communication_ACT and leaves DataModel.ValveMode as it is.
        /// </summary>
        public void ReverseRadioButton()
        {
            SetRadioButtonChecked(prevCheckedButtonId);
        }

        /// <summary>
        /// Unknown ids, including the initial -1, and a missing activity end the call silently. The
        /// flag and the Checked change are set together inside one posted action, so no user event
        /// can run between them on the UI thread.
        /// </summary>
        private void SetRadioButtonChecked(int radioButtonID)
        {
            if (RadioButtonList.ContainsKey(radioButtonID) == false || mActivity == null)
            {
                return;
            }

            mActivity.RunOnUiThread(() =>
            {
                isActNotWork = true;
                RadioButtonList[radioButtonID].Checked = true;
            });
        }

        /// <summary>
        /// Pattern shared by the five Set...Enable methods: on the UI thread, and only if the
        /// requested state differs from the current one, raise isActNotWork, set Checked and record
        /// the group's new checked id as the previous selection. The comparison matters:
        /// CheckedChange fires only on a real change, so raising the flag without one would leave
        /// it set and swallow the next user tap.
        /// </summary>
        public void SetRadioButtonOnEnable(bool enable)
        {
            if (mActivity == null)
            {
                return;
            }

            mActivity.RunOnUiThread(() =>
            {
                if (enable != rbValveON.Checked)
                {
                    isActNotWork = true;
                    rbValveON.Checked = enable;
                    // Read through the property, which also refreshes currentCheckedButtonId.
                    prevCheckedButtonId = CurrentRadioGroupCheckedButtonID;
                }
            });
        }

        public void SetRadioButtonOffEnable(bool enable)
        {
            if (mActivity == null)
            {
                return;
            }

            mActivity.RunOnUiThread(() =>
            {
                if (enable != rbValveOFF.Checked)
                {
                    isActNotWork = true;
                    rbValveOFF.Checked = enable;
                    prevCheckedButtonId = CurrentRadioGroupCheckedButtonID;
                }
            });
        }

        public void SetRadioButtonAuto1Enable(bool enable)
        {
            if (mActivity == null)
            {
                return;
            }

            mActivity.RunOnUiThread(() =>
            {
                if (enable != rbValveMODE1.Checked)
                {
                    isActNotWork = true;
                    rbValveMODE1.Checked = enable;
                    prevCheckedButtonId = CurrentRadioGroupCheckedButtonID;
                }
            });
        }

        public void SetRadioButtonAuto2Enable(bool enable)
        {
            if (mActivity == null)
            {
                return;
            }

            mActivity.RunOnUiThread(() =>
            {
                if (enable != rbValveMODE2.Checked)
                {
                    isActNotWork = true;
                    rbValveMODE2.Checked = enable;
                    prevCheckedButtonId = CurrentRadioGroupCheckedButtonID;
                }
            });
        }

        public void SetRadioButtonAuto3Enable(bool enable)
        {
            if (mActivity == null)
            {
                return;
            }

            mActivity.RunOnUiThread(() =>
            {
                if (enable != rbValveMODE3.Checked)
                {
                    isActNotWork = true;
                    rbValveMODE3.Checked = enable;
                    prevCheckedButtonId = CurrentRadioGroupCheckedButtonID;
                }
            });
        }
    }
}
