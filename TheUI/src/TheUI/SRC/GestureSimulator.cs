/*
 * Stands in for the hand-gesture sensor while testing: every interval it turns the gesture value
 * the data model reports from "right" to "none" and back, so StateMachine's gesture page switching
 * steps one page to the right every second interval.
 */
using System.Timers;
using Android.App;
using CaldaRel;

namespace TheUI.SRC
{
    public class GestureSimulator
    {
        private Activity mActivity;

        private Timer timer;

        public GestureSimulator(Activity activity, long intervalInMillisec = 6000)
        {
            mActivity = activity;
            timer = new Timer(intervalInMillisec);
            timer.Elapsed += Timer_Elapsed;
        }

        public void Start()
        {
            timer.Start();
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (StateMachine.DataModel == null)
            {
                return;
            }

            if (StateMachine.DataModel.VdiUnpacker.GesturePosValue == GesturePos.RIGHT)
            {
                StateMachine.DataModel.VdiUnpacker.GesturePosValue = GesturePos.NONE;
            }
            else
            {
                StateMachine.DataModel.VdiUnpacker.GesturePosValue = GesturePos.RIGHT;
            }
        }
    }
}
