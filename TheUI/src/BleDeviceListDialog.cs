/*
 * Shows scanned BLE devices in a non-cancelable single-choice list dialog and connects to the one
 * the user confirms. Add stores each name-to-address pair, appends new names to the list and
 * updates the adapter and the title count. Show displays the dialog and keeps OK disabled until a
 * row is tapped. Pressing OK shows a toast, then on a background thread stops scanning, connects
 * to the stored address and asks StateMachine.UIModel to show a progress dialog. Clear resets the
 * map, the list and the count between scans.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Provider;
using SyviTec.Communication.BLE.AndroidBLE;
using System.Threading;
using Android.Graphics;
using TheUI;

/// <summary>
///  BLE device discovery dialog list class
/// </summary>
public class BleDeviceListDialog
{   
    // BLE device list
    private static List<string> _items = new List<string>();
    
    // Runnable that refreshes the device list
    private static Java.Lang.Runnable mUpdateGeneration =
        new Java.Lang.Runnable(() => { adapter.NotifyDataSetChanged(); });
        
    // Record Count of Scanned Devices
    private int bleMapCount = 0;
    
    private Activity mActivity;
    private Context mContext;
    
    // BLE device list adapter
    private static ArrayAdapter<string> adapter;
    
    private AlertDialog.Builder alertBuilder;
    
    private ListView listView;
    
    private AlertDialog alertDialog;
    
    // BLE device address list
    private Dictionary<String, String> bleMap = new Dictionary<string, string>(); 
    
    // AlertDialog.Builder Set the second parameter of the constructor
    private int[] alertDialogType = {
        1, 	// traditional theme
        2, // holo dark theme
        3, 	// holo light theme
        4, 	// device default dark theme
        5 	// device default light theme
    };
    
    BLEWrapper mBleWrapper;
    Button btnOK;

    /// <summary>
    /// Initializes a new instance of the <see cref="BleDeviceListDialog"/> class.
    /// </summary>
    /// <param name="activity">Activity.</param>
    /// <param name="bleWrapper">Ble wrapper.</param>
    public BleDeviceListDialog(Activity activity, BLEWrapper bleWrapper)
    {
        mActivity = activity;
        mContext = activity.ApplicationContext;
        mBleWrapper = bleWrapper;
        // Index 2 selects the value 3, the holo light theme in the table above.
        alertBuilder = new AlertDialog.Builder(mActivity, alertDialogType[2]);
        listView = new ListView(mActivity);

        if (listView != null)
        {
            listView.ItemClick += ListView_ItemClick;
        }

        adapter = new ArrayAdapter<string>(mActivity, Android.Resource.Layout.SimpleListItemSingleChoice, _items);
        alertBuilder.SetView(listView);
        listView.Adapter = adapter;
        alertBuilder.SetCancelable(false);
        // The OK handler is what starts the connection; the dialog has no other buttons and cannot
        // be cancelled.
        alertBuilder.SetPositiveButton(mContext.Resources.GetString(Resource.String.OK), new EventHandler<DialogClickEventArgs>(HandllerNotingButton));
        listView.ChoiceMode = ChoiceMode.Single;
        alertDialog = alertBuilder.Create();
        alertDialog.SetTitle(Resource.String.BLE_SCAN_DEVICES);
        bleMapCount = 0;
    }

    private void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
    {
        // Re-enables OK after the user picks a row, undoing the disabling done in Show.
        if ((btnOK != null) && (btnOK.Enabled == false))
        {
            btnOK.Enabled = true;
        }
    }
    
    /// <summary>
    /// Add the specified name and address.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="address">Address.</param>
    public void Add(String name, String address)
    {
        if(!bleMap.ContainsKey(name))
        {
            bleMap.Add(name, address);
        }
        else
        {
            bleMap[name] = address;
        }

        // The count only catches up when the map grows, so a repeated name returns here after its
        // address is updated. Example: with A and B added, Add("A", x) leaves Count 2 equal to
        // bleMapCount 2.
        if (bleMap.Count == bleMapCount)
        {
            return;
        }
        
        bleMapCount++;
        if (bleMapCount > 0)
        {
            // The title reads the device count followed by the BLE_DEVICE_COUNT text, e.g. "3"
            // plus that string.
            String info = bleMapCount + mContext.Resources.GetString(Resource.String.BLE_DEVICE_COUNT);
            SetTitle(info);
        }

        _items.Add(name);
        // Rebuilds the adapter's contents from _items so it shows the full current list.
        adapter.Clear();
        adapter.AddAll(_items);
        // Call the BaseAdapter method NotifyDataSetChanged again
        mActivity.RunOnUiThread(
             () => { adapter.NotifyDataSetChanged(); }
        );
    }

    /// <summary>
    /// Show this instance.
    /// </summary>
    public void Show()
    {   
        if (alertDialog.IsShowing == false)
        {
            alertDialog.Show();
        }      

        // The positive button exists only once the dialog has been shown, so it is fetched after
        // the first Show and kept; each Show enables it only while a row is chosen.
        if (btnOK == null)
        {
            btnOK = alertDialog.GetButton((int)DialogButtonType.Positive);
        } 

        if (btnOK != null)
        { 
            btnOK.Enabled = listView.CheckedItemPosition >= 0;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is showing.
    /// </summary>
    /// <value><c>true</c> if this instance is showing; otherwise, <c>false</c>.</value>
    public Boolean IsShowing
    {
        get
        {
            if (alertDialog == null)
            {
                return false;
            }
            return alertDialog.IsShowing;
        }
    }

    /// <summary>
    /// Clear this instance.
    /// </summary>
    public void Clear()
    { 
        bleMap.Clear();
        listView.ClearChoices();
        adapter.Clear();  
        _items.Clear();
        // Resetting the count keeps it matched with the emptied map, so the next Add counts from
        // one again.
        bleMapCount = 0;
    }

    void HandllerNotingButton(object sender, DialogClickEventArgs e)
    {
        String deviceName = listView.GetItemAtPosition(listView.CheckedItemPosition).ToString();

        if (listView.CheckedItemPosition >= 0)
        {
            String blinfo = mContext.Resources.GetString(Resource.String.BLE_CONNECTING_DEVICE) + deviceName;

            Toast toast = Toast.MakeText(mActivity, blinfo, ToastLength.Long);
            toast.Show();
            toast.Dispose();
        }
        
        listView.ClearChoices();
        if (mBleWrapper != null)
        {
            // The scan is stopped and the connection started off the UI thread. The address comes
            // from bleMap for the chosen name, as recorded by Add.
            new Thread(() =>
            {
                mBleWrapper.StopScanning();
                mBleWrapper.Connect(bleMap[deviceName]);
                StateMachine.UIModel.ShowProgressDialog();
            }).Start();
        }
    }
    
    public void SetTitle(String info)
    {
        // Posted to the UI thread so callers on scan threads can update the title.
        mActivity.RunOnUiThread(() =>
        {
            alertDialog.SetTitle(info);
        });
    }
}
