/*
 * Shows a modal, untitled dialog listing the names in StateMachine.DataModel.AllEcuLvNames in
 * single-choice mode, handing the adapter the positions passed to NewInstance. Pressing OK first
 * hands the clicked location to the target fragment, then dismisses. The overridden Dismiss starts
 * live-data reading for the checked items and reports their keys back. The target fragment must
 * implement LdDidalogCallBack, since OnCreate casts it to that interface.
 */
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using System;

using static Android.Views.View;

namespace TheUI {
    public class DialogLiveDataFragment : DialogFragment {

        // Listview
        private ListView listView;
        private IList<string> mList = new List<string>();
        private DialogLiveDataAdapter adapter;

        private string[] position = null;
        /// <summary>
        /// Static, so getLocation returns the location from the most recently created dialog even
        /// after it is gone; null until some dialog's OnCreate has run.
        /// </summary>
        private static string location = null;
        private Button btnOK;
        private View view;
        private MainActivity mActivity;

        private Context mContext;

        // Dialog CallBack
        private LdDidalogCallBack ldDidalogCallBack;
        /// <summary>
        /// Per instance: once names are copied the list is not rebuilt on a later OnCreate; while
        /// no names exist it stays false, so the next OnCreate tries again.
        /// </summary>
        private bool IsAlreadySetLvNames;

        /// <summary>
        /// Arguments travel in a Bundle so they are restored with the fragment; OnCreate reads them
        /// back under the same keys.
        /// </summary>
        public static DialogLiveDataFragment NewInstance(string[] selectedCBPosition, string clickedLocation) {
            DialogLiveDataFragment frag = new DialogLiveDataFragment();
            Bundle args = new Bundle();
            args.PutStringArray("cbPosition", selectedCBPosition);
            args.PutString("clickedLocation", clickedLocation);
            frag.Arguments = args;
            return frag;
        }

        public static string getLocation() {
            if (location != null) {
                return location;
            }
            else {
                return null;
            }
        }

        public override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            mActivity = (MainActivity)Activity;
            mContext = Activity;
            // Throws InvalidCastException if the target fragment does not implement
            // LdDidalogCallBack; a null target gives a null callback.
            ldDidalogCallBack = (LdDidalogCallBack)TargetFragment;

            Bundle myBundle = Arguments;
            position = myBundle.GetStringArray("cbPosition");
            location = myBundle.GetString("clickedLocation");

            if (!IsAlreadySetLvNames) {
                // Listview
                mList.Clear();

                if (StateMachine.DataModel.AllEcuLvNames.Count > 0) {
                    foreach (string strName in StateMachine.DataModel.AllEcuLvNames.ToList()) {
                        mList.Add(strName);
                    }
                    IsAlreadySetLvNames = true;
                }
                else {
                    // Placeholder row shown while no names are known yet.
                    mList.Add("Unknown.");
                }

            }

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            Dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            // Back presses and outside taps no longer close the dialog, so it closes through OK.
            Cancelable = false;

            InitView(inflater, container);

            adapter = new DialogLiveDataAdapter(mContext, mList, position);
            listView.ChoiceMode = ChoiceMode.Single;
            listView.Adapter = adapter;

            // OK好做事
            btnOK.Click += delegate {
                ldDidalogCallBack.DisplayLiveDataByLocation(location);
                Dismiss();
            };


            return view;
        }

        /// <summary>
        /// Every dismissal, including the one from OK, goes on into StartLvCommuncation.
        /// </summary>
        public override void Dismiss() {
            base.Dismiss();
            StartLvCommuncation();
        }

        public void StartLvCommuncation() {
            if (mActivity != null) {
                mActivity.RunOnUiThread(() => {
                    // Only the keys of the adapter's checked map are used; with nothing checked no
                    // message is sent and the callback is not called.
                    Dictionary<int?, bool> dicCids = adapter.GetCheckedItemNullable();
                    if (dicCids.Count != 0) {
                        int?[] selectedEcus = dicCids.Keys.ToArray();
                        // START_LIVE_DATA_READING is sent before IDLE, and the selected keys are
                        // stored only after both.
                        StateMachine.Instance.SendMessage(StateMachineStatus.Communication_LV);
                        StateMachine.Instance.SendMessage(StateMachineStatus.Idle);
                        ldDidalogCallBack.StoreSelectedCheckBox(selectedEcus);  // 存吃過的ECU
                    }
                });
            }
        }

        private void InitView(LayoutInflater inflater, ViewGroup container) {
            view = inflater.Inflate(Resource.Layout.dialog_livedata, container, false);
            btnOK = view.FindViewById<Button>(Resource.Id.dialog_btn_ok);
            listView = view.FindViewById<ListView>(Resource.Id.ld_dialog_lv);
        }

        public DialogLiveDataAdapter Adapter {
            get {
                return adapter;
            }
        }

        public Dictionary<int, bool> CheckedItems {
            get {
                // Null until OnCreateView has built the adapter.
                if (adapter == null) {
                    return null;
                }
                return adapter.GetCheckedItem();
            }
        }

        public override void OnHiddenChanged(bool hidden) {
            base.OnHiddenChanged(hidden);
        }

        public interface LdDidalogCallBack {
            void StoreSelectedCheckBox(int?[] position);
            void DisplayLiveDataByLocation(string location);
        }


    }
}
