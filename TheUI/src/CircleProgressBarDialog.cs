/*
 * Shows a non-cancelable dialog holding a round progress bar and a text label, inflated from a
 * layout. SetMax, SetValue, SetPercent and SetTitle post their work to the UI thread, so other
 * threads can call them. Each value update clamps progress to the maximum, writes an "n/max" or
 * percentage label, then calls SelfClose. SelfClose schedules a dismissal delayMillis after
 * progress reaches the maximum; SetDelayTime(0) turns this off.
 */
using System;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using SyviTec.Communication.BLE.AndroidBLE;
using TheUI;

class CircleProgressBarDialog
{
    Activity mActivity;
    AlertDialog.Builder alertBuilder;
    AlertDialog alertDialog;
    TextView tv;
    ProgressBar pBar;
    /// <summary>
    /// Created without a looper argument, so it posts to the looper of the thread that constructed
    /// this object.
    /// </summary>
    Handler handler = new Handler();

    // Default delay millisecond
    int delayMillis = 1000;

    // AlertDialog.Builder Set the second parameter of the constructor
    private int[] alertDialogType = {
        1, 	// traditional theme
        2, // holo dark theme
        3, 	// holo light theme
        4, 	// device default dark theme
        5 	// device default light theme
    };

    public CircleProgressBarDialog(Activity activity)
    {
        mActivity = activity;
        View ly_pg = LayoutInflater.From(mActivity).Inflate(Resource.Layout.progress_bar_notitle, null);
        alertBuilder = new AlertDialog.Builder(mActivity, Resource.Style.MyDialog);
        alertBuilder.SetView(ly_pg);
        tv = ly_pg.FindViewById<TextView>(Resource.Id.loading_text);
        pBar = ly_pg.FindViewById<ProgressBar>(Resource.Id.loading_progress);
        alertBuilder.SetCancelable(false);
        alertDialog = alertBuilder.Create();
        // A maximum of 1 means a single SetValue(1) completes the bar and triggers self-closing.
        SetMax(1);
    }

    public void SetMax(int value)
    {
        mActivity.RunOnUiThread(()=>
        {
            pBar.Max = value;
            // Fills the secondary track to the maximum, so it always spans the whole bar.
            pBar.SecondaryProgress = pBar.Max;
        });
    }

    public void SetValue(int value)
    {
        mActivity.RunOnUiThread(()=>
        {
            // Values above the maximum are capped: SetValue(7) with Max 5 shows "5/5".
            pBar.Progress = value <= pBar.Max ? value : pBar.Max;
            tv.Text = "" + pBar.Progress + "/" + pBar.Max;
            SelfClose();
        });
    }

    public void SetPercent(int value)
    {
        mActivity.RunOnUiThread(()=>
        {
            pBar.Progress = value <= pBar.Max ? value : pBar.Max;
            // Progress 3 of Max 8 gives 37.5, shown as "37.50%"; the 00 pattern pads to two
            // digits, so 5% becomes "05.00%".
            tv.Text = string.Format("{0:00.00}%", pBar.Progress * 100.0 / pBar.Max);
            SelfClose();
        });
    }

    public void Show()
    {
        if (alertDialog.IsShowing == false)
        {
            mActivity.RunOnUiThread(()=>{
                alertDialog.Show();
            });
        }
    }

    public void Dismiss()
    {
        // Runs on the calling thread rather than being posted to the UI thread.
        alertDialog.Dismiss();
    }

    public void SetDelayTime(int ms)
    {
        delayMillis = ms;
    }

    private void SelfClose()
    {
        if (delayMillis == 0)
        {
            return;
        }
        // Progress is already clamped, so it can only equal the maximum here.
        if (pBar.Progress >= pBar.Max)
        {
            handler.PostDelayed(() =>
            {
                alertDialog.Dismiss();

            }, delayMillis);
        }
    }

    public void SetTitle(String info)
    {
        mActivity.RunOnUiThread(() =>
        {
            alertDialog.SetTitle(info);
        });
    }
}
