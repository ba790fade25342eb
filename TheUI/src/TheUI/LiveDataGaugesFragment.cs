/*
 * Dialog that lists the data items available for the gauge and applies the tapped one to the
 * live-data page. OnCreate takes the list from the data model and the starting index from the
 * arguments, and a tap records its position. OK simply closes when that index equals the page's
 * current one. Otherwise it restarts live-data communication and passes the chosen item to
 * LiveDataFragment.ChangeGaugeByChoice.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Java.Util;
using Android.OS;
using Android.Views;
using Android.Widget;

using CaldaRel;

namespace TheUI
{
    public class LiveDataGaugesFragment : DialogFragment
    {
        private LiveDataGaugesAdapter adapter;

        private ListView listView;
        private Button btnOK;
        private IList<CaldaRel.Data.DmData> datas;

        private Context context;
        private MainActivity activity;

        private int indexOfGauge;

        private string gaugeName = "Engine revolution speed";

        private bool isChangeGauged;

        /// <summary>
        /// Stores the starting gauge index under "indexOfGauge", and OnCreate reads it back from
        /// the arguments.
        /// </summary>
        public static LiveDataGaugesFragment NewInstance(int isChangeGauged)
        {
            LiveDataGaugesFragment pF = new LiveDataGaugesFragment();
            Bundle argument = new Bundle();
            argument.PutInt("indexOfGauge", isChangeGauged);
            pF.Arguments = argument;

            return pF;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.context = this.Activity;
            this.activity = (MainActivity)this.Activity;

            datas = new List<CaldaRel.Data.DmData>();
            // With no items the adapter stays null and the list shows nothing.
            datas = StateMachine.DataModel.CurrentLvDatasForGauge;
            if (datas != null && datas.Count > 0)
            {
                this.adapter = new LiveDataGaugesAdapter(this.context, datas);
            }
            this.isChangeGauged = false;
            var bundle = Arguments;
            indexOfGauge = bundle.GetInt("indexOfGauge");
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            View view = inflater.Inflate(Resource.Layout.LiveDataGaugesChangeDialog, container, false);

            #region findViewById
            /*dialog button*/
            btnOK = (Button)view.FindViewById(Resource.Id.btnOK);
            listView = (ListView)view.FindViewById(Resource.Id.listViewGauges);

            #endregion
            listView.Adapter = adapter;
            // Only records the tapped position; nothing is applied until OK is pressed.
            listView.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) => {

                this.indexOfGauge = e.Position;
                
            };
            btnOK.Click += (object sender, EventArgs e) => {

                // For an unchanged choice nothing is sent to the state machine.
                if (LiveDataFragment.Instance.indexOfGauge == indexOfGauge)
                {
                    Dismiss();
                }
                else
                {
                    // 通知statemachine live data 状态机正在活跃，需要停止之前的message，防止发送数据产生冲千
                    StateMachine.Instance.SendMessage(StateMachineStatus.StopCyclicSearch);

                    // start live data communicaiong
                    StateMachine.Instance.SendMessage(StateMachineStatus.Communication_LV);
                    
                    // Stop is sent before the restart so the earlier cyclic messages end first.
                    // The index is a list position and must lie within datas.
                    LiveDataFragment.Instance.ChangeGaugeByChoice(this.datas.ElementAt(indexOfGauge), indexOfGauge);
                }
                Console.WriteLine("ppp"+indexOfGauge);
                Dismiss();
            };
            return view;
        }

        public interface OkButtonClickCallBack
        {
            void ChangeGaugeByChoice(CaldaRel.Data.DmData gaugeProperty, int indexOfGauge);
        }
    }
}
