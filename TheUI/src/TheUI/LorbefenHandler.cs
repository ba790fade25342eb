/*
 * Shows a short toast on the stored context when a message's What code matches one of the two
 * fragment-change values. Every other code, including the MCU, thread and BLE ones, arrives here
 * and is ignored.
 */
using Android.OS;
using Android.Widget;
using Android.Content;
using CommonLib;

namespace TheUI
{
    public class LorbefenHandler : Handler
    {
        /// <summary>
        /// Members without an explicit value count on from the previous one, so MSG2 and MSG3 are 3
        /// and 4, MSG_CHANGE_FRAGMENT_LOG is 102 and MSG_CREATE_COMM_THREAD is 202.
        /// </summary>
        public enum LorbefenMessage
        {
            // Keep same value as MCU CaldaRel.
            MSG1 = 2,
            MSG2,
            MSG3,

            // Keep same value as before code.
            MSG_CHANGE_FRAGMENT_HOME = 101,
            MSG_CHANGE_FRAGMENT_LOG,

            // Add for Android
            MSG_CREATE_UI_THREAD = 201,
            MSG_CREATE_COMM_THREAD,
            MSG_BLE_INIT = 301
        };

        private Context mContext;

        public LorbefenHandler(Context context)
        {
            mContext = context;
        }

        public override void HandleMessage(Message message)
        {
            // Any int casts to the enum, so a code with no matching case falls through the switch
            // and does nothing.
            switch ((LorbefenMessage)message.What)
            {
                case LorbefenMessage.MSG_CHANGE_FRAGMENT_HOME:
                    Toast.MakeText(mContext, "HOME Pressed.", ToastLength.Short).Show();
                    break;
                case LorbefenMessage.MSG_CHANGE_FRAGMENT_LOG:
                    Toast.MakeText(mContext, "LOG Pressed.", ToastLength.Short).Show();
                    break;
            }
        }
    }
}
