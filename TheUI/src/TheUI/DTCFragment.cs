/*
 * Shows the vehicle's trouble codes in a ListView through DTCAdapter and the readiness monitors
 * through ReadinessUISwitcher. Callers push codes through the Value setter, which refills the list
 * the adapter was given and refreshes it on the UI thread. They push readiness values through
 * UpdateReadinessStatus. The clear button asks the StateMachine to clear and re-read codes, shows
 * a placeholder row meanwhile and locks itself for two seconds.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

using CaldaRel.Data;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace TheUI {
    public class DTCFragment : Fragment {
        private ReadinessUISwitcher readinessUISwitcher;

        /// <summary>
        /// The same list instance is handed to the adapter, so it is only ever cleared and
        /// refilled, never replaced.
        /// </summary>
        private IList<DtcData> mList = new List<DtcData>();
        private ListView listView;
        private DTCAdapter adapter;
        private MainActivity mActivity;
        private Context mContext;
        private View view;
        private Button btnClearDTC;
        private string packageName = "";

        public delegate void UIUpdateHandler();

        public UIUpdateHandler UpdateTimerValue;

        private bool isInited;

        /// <summary>
        /// True once OnCreateView has built the views and the adapter.
        /// </summary>
        public bool IsInited {
            get { return isInited; }
        }

        public override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            mActivity = (MainActivity)Activity;
            mContext = Activity;
            packageName = mActivity.ApplicationContext.PackageName;
        }

        public IList<DtcData> Value {
            get {
                return mList;
            }
            // The codes are copied at once and the list the adapter reads is refilled on the UI
            // thread. While mActivity is still null the list is refilled without a redraw and shown
            // when OnCreateView builds the adapter around it.
            set {
                List<DtcData> codes = new List<DtcData>(value);
                Action refill = () => {
                    mList.Clear();
                    foreach (DtcData dtcData in codes) {
                        mList.Add(dtcData);
                    }

                    if (adapter != null) {
                        adapter.NotifyDataSetChanged();
                    }
                };

                if (mActivity != null) {
                    mActivity.RunOnUiThread(refill);
                } else {
                    refill();
                }
            }
        }

        private static DtcData GenDtcData() {
            return new DtcData() {
                DtcHexNumber = 1,
                DtcName = "A",
                DtcCodeForDisplay = "B",
                ImgName = "c"
            };
        }

        /// <summary>
        /// Placeholder row shown right after a clear, until fresh codes arrive through Value.
        /// </summary>
        private DtcData GetNoDtcData() {
            return new DtcData() {
                DtcHexNumber = 0,
                DtcName = "No Trouble Code.",
                DtcCodeForDisplay = "No DTC"
            };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            InitView(inflater, container);
            SetComponentListener();
            adapter = new DTCAdapter(mContext, mList);
            listView.Adapter = adapter;

            adapter.NotifyDataSetChanged();
            isInited = true;
            return view;
        }

        private void InitView(LayoutInflater inflater, ViewGroup container) {
            view = inflater.Inflate(Resource.Layout.dtc_fragment, container, false);
            readinessUISwitcher = new ReadinessUISwitcher(mActivity, view);

            listView = (ListView)view.FindViewById(Resource.Id.dtc_lv);
            btnClearDTC = (Button)view.FindViewById(Resource.Id.dtc_btn_clearDTC);
        }

        private void SetComponentListener() {
            btnClearDTC.Click += BtnClearDTC_Click;
        }

        private void BtnClearDTC_Click(object sender, EventArgs e) {
            // 頭上兩個Sleep是為了不讓清除有Bug 下層在接收完一次,上層來查,這邊再清除,就有NoTroubleCode的Bug
            btnClearDTC.Enabled = false;
            mList.Clear();
            mList.Add(GetNoDtcData());
            StateMachine.Instance.SendMessage(StateMachineStatus.Communication_ClearDTC);
            Thread.Sleep(50);
            StateMachine.Instance.SendMessage(StateMachineStatus.READ_DTC);
            Thread.Sleep(50);
            adapter.NotifyDataSetChanged();

            // The wait runs on a background task; only the re-enable goes back to the UI thread.
            Task.Factory.StartNew(() => {
                Thread.Sleep(TimeSpan.FromSeconds(2));
                mActivity.RunOnUiThread(() => {
                    btnClearDTC.Enabled = true;
                });
            });
        }

        private Android.Graphics.Drawables.Drawable GetDtcImage(string str) {

            if (str == null || str.Equals("")) {
                return null;
            }

            // GetIdentifier returns 0 for an unknown name and GetDrawable then throws; the catch
            // turns that into null, as for a null or empty name.
            int resID = Resources.GetIdentifier(str, "drawable", packageName);

            try {
                return Resources.GetDrawable(resID);

            }
            catch (Exception e) {
                return null;
            }

        }

        /**
         * 從下面配給上面,由上面Fragment座處理
         * @param readinessId
         * @param value
         */
        public void UpdateReadinessStatus(int readinessId, float value) {
            // Readiness updates arriving before the view exists are dropped.
            if (readinessUISwitcher == null) {
                return;
            }

            readinessUISwitcher.SetImage(readinessId, value);
        }



    }
}
