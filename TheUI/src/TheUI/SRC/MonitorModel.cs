/*
 * Base of StateMachine and UIModel. Start runs a worker thread that calls SettingPreCondition once
 * and then DoSomething over and over with a short pause. In UI mode each DoSomething runs on the
 * activity's UI thread and the worker waits until it has finished.
 */
using System.Threading;
using Android.App;

namespace TheUI.SRC
{
    public class MonitorModel
    {
        /// <summary>
        /// The same pause as CommunicationModel's own loop.
        /// </summary>
        private const int LoopPauseInMillisec = 20;

        private Activity monitorActivity;

        private Thread monitorThread;

        /// <summary>
        /// When true, DoSomething runs on the UI thread (it touches views).
        /// </summary>
        public bool IsUIMode { get; set; }

        public MonitorModel(Activity activity)
        {
            monitorActivity = activity;
        }

        public virtual void SettingPreCondition()
        {
        }

        public virtual void DoSomething()
        {
        }

        public void Start()
        {
            monitorThread = new Thread(Monitor) { IsBackground = true };
            monitorThread.Start();
        }

        private void Monitor()
        {
            SettingPreCondition();

            while (true)
            {
                if (IsUIMode)
                {
                    using (ManualResetEventSlim done = new ManualResetEventSlim(false))
                    {
                        monitorActivity.RunOnUiThread(() =>
                        {
                            try
                            {
                                DoSomething();
                            }
                            finally
                            {
                                done.Set();
                            }
                        });
                        done.Wait();
                    }
                }
                else
                {
                    DoSomething();
                }

                Thread.Sleep(LoopPauseInMillisec);
            }
        }
    }
}
