/*
 * Checks whether the GPS location provider is switched on. If it is not, it shows an alert dialog
 * that the user cannot dismiss without choosing. Yes opens the system location settings page, and
 * No kills the app's process. The dialog is built once during construction, in English unless the
 * language is exactly "zh-TW" or "zh-CN". GpsStatusCheck is the usual entry point. Showing and
 * closing the dialog are both posted to the activity's UI thread.
 */
using System;

using Android.App;
using Android.Content;
using Android.Locations;

namespace  ZalteVio.SyviTec.Utils
{
    public class BLEGPSChecker
    {
        Activity mActivity;
        Context mContext;
        string mAppLang;
        AlertDialog gpsAlertDialog;
        /// <summary>
        /// Any value other than -1 is passed to SetIcon as a drawable resource ID.
        /// </summary>
        int alertIconResId = -1; // alert Icon, default is -1 for no Icon

        string GPSAlertDialogTitle = "GPS Not Working";
        string GPSAlertDialogMessage = "Your GPS seems to be disabled, do you want to enable it?\r\n\r\nPress \"Yes\" to GPS Setting page.\r\nPress \"No\" to Exit App.";
        string GPSAlertDialogPosButtonText = "Yes";
        string GPSAlertDialogNegButtonText = "No";

        public BLEGPSChecker(Activity activity, string appLanguage = null)
        {
            if (activity == null)
            {
                throw new Exception("The activity argument is null in the GPSChecker.");
            }
            mActivity = activity;
            mContext = mActivity.ApplicationContext;

            mAppLang = appLanguage;

            // The language is applied only here, while the dialog is built. Changing the language
            // later would not change the dialog's text.
            InitGpsAlertDialog();
        }

        /// <summary>
        /// constructor with a msg icon, 傳入的activity必須為myicmapp的main activity
        /// </summary>
        /// <param name="activity"></param>        
        /// <param name="resIconId"></param>	
        public BLEGPSChecker(Activity activity, int resIconId, string appLanguage = null)
        {
            if (activity == null)
            {
                throw new Exception("The activity argument is null in the GPSChecker.");
            }

            // The icon has to be set before InitGpsAlertDialog, because the icon is applied only
            // while the dialog is being built.
            alertIconResId = resIconId;

            mAppLang = appLanguage;

            mActivity = activity;
            InitGpsAlertDialog();
        }

        public bool CheckVersion()
        {
            if (IsAndroidVersion21orAbove())
                return true;
            else
                return false;
        }

        // helper
        private bool IsAndroidVersion21orAbove()
        {
            // API level 21 and above pass. CheckVersion only reports this result and does nothing
            // else with it.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 21) 
			{
				return true;
			} 
			else 
			{
				return false;
			}
        }

        private void CheckAndSwitchUI_I18NText()
        {
            // The match is exact and case-sensitive, so "zh-tw", "zh" or a null language keep the
            // English text.
            if (mAppLang == "zh-TW")
            {
                GPSAlertDialogTitle = "GPS 未作用";
                GPSAlertDialogMessage = "您的GPS開關關閉，是否要開啟 ?\r\n\r\n按下 \"是\" 到設定頁面.\r\n按下 \"否\" 離開程式.";
                GPSAlertDialogPosButtonText = "是";
                GPSAlertDialogNegButtonText = "否";                
            }
            else if (mAppLang == "zh-CN")
            {
                GPSAlertDialogTitle = "GPS 未作用";
                GPSAlertDialogMessage = "您的GPS开关关闭，是否要开启 ?\r\n\r\n按下 \"是\" 到设定页面.\r\n按下 \"否\" 离开程序.";
                GPSAlertDialogPosButtonText = "是";
                GPSAlertDialogNegButtonText = "否";
            }
        }

        // helper
        private void InitGpsAlertDialog()
        {
            if (mActivity == null)
                return;
            
            CheckAndSwitchUI_I18NText();

            // The null check means the dialog is created only once for each instance.
            if (gpsAlertDialog == null && mActivity != null)
            {
                gpsAlertDialog = new AlertDialog.Builder(mActivity).Create(); // mActivity為MyLorbefenApp的Activity
                gpsAlertDialog.SetTitle(GPSAlertDialogTitle);
                gpsAlertDialog.SetMessage(GPSAlertDialogMessage);
                if (alertIconResId != -1)
                {
                    gpsAlertDialog.SetIcon(alertIconResId);
                }
                // With both outside-touch and back-button cancelling turned off, the dialog closes
                // only through one of its two buttons.
                gpsAlertDialog.SetCanceledOnTouchOutside(false);
                gpsAlertDialog.SetCancelable(false);                                
                gpsAlertDialog.SetButton(GPSAlertDialogPosButtonText, (s, args) =>
                    {                        
                        gpsAlertDialog.Dismiss();
                        // Opens the system screen where the user can switch on location services.
                        mActivity.StartActivity(new Intent(Android.Provider.Settings.ActionLocationSourceSettings));
                    });
                gpsAlertDialog.SetButton2(GPSAlertDialogNegButtonText, (s, args) =>
                    {                        
                        gpsAlertDialog.Dismiss();
                        // Choosing No ends the app immediately instead of only closing the dialog.
                        CloseApp();
                    });
            }
        }

        /// <summary>
        /// show alert dialog, 傳入的activity必需為myicmapp的main activity
        /// </summary>
        public void ShowGpsAlertDialog()
        {
            if (mActivity == null)
                return;
            
            if (gpsAlertDialog == null || mActivity == null)
                return;
            
            // Checking IsShowing first prevents the same dialog from being shown again while it is
            // already on screen.
            if(gpsAlertDialog.IsShowing == false)
                mActivity.RunOnUiThread(() => {
                    gpsAlertDialog.Show();
                });
        }        

        /// <summary>
        /// close alert dialog
        /// </summary>
        public void CloseGpsAlertDialog()
        {
            if (mActivity == null)
                return;
            
            if (gpsAlertDialog == null || mActivity == null)
                return;
            
            // The dialog is dismissed only if it is currently on screen.
            if(gpsAlertDialog.IsShowing)
                mActivity.RunOnUiThread(() => {
                    gpsAlertDialog.Dismiss();
                });
        }

        /// <summary>
        /// check the alert dialog is show?
        /// </summary>
        /// <returns></returns>
        public bool IsGpsAlertDialogShow()
        {
            if (mActivity == null)
                return false;
            
            if (gpsAlertDialog == null)
                return false;

            // Returns false when there is no activity or no dialog.
            return gpsAlertDialog.IsShowing;
        }

        /// <summary>
        /// check the GPS is enable
        /// </summary>
        /// <returns></returns>
        public bool IsGpsEnable()
        {
            if (mActivity == null)
                return false;
            
            LocationManager lm = (LocationManager)mActivity.GetSystemService(Context.LocationService);
            // Only the "gps" provider is checked, so having network-based location switched on
            // does not count as enabled.
            bool gpsProvider = lm.IsProviderEnabled("gps");
            
            return gpsProvider;
        }

        /// <summary>
        /// check the GPS status
        /// </summary>
        public void GpsStatusCheck()
        {
            if (mActivity == null)
                return;
            
            // Does nothing when GPS is already on. Otherwise it shows the dialog.
            if (IsGpsEnable() == false)
            {
                ShowGpsAlertDialog();
            }
        }

        /// <summary>
        /// force close the application
        /// </summary>
        public void CloseApp()
        {
            // Kills the app's own process and then calls exit with status 10.
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
            Java.Lang.JavaSystem.Exit(10);                                                        
        }
        
    }
}
