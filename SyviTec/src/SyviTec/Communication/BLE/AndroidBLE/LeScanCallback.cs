/*
 * Collects Android Bluetooth LE scan results into a dictionary keyed by device address and
 * remembers the latest device. For each result, OnScanResult builds a one-line summary under a
 * lock and, when there is a text view, posts that summary to the UI thread. With a stopwatch, the
 * summary includes the time since the previous result.
 */
using Android.App;
using Android.Bluetooth;
using Android.Bluetooth.LE;
using Android.Util;
using Android.Widget;
using System.Collections.Generic;
using System.Diagnostics;
using Activity = Android.App.Activity;

namespace SyviTec.Communication.BLE.AndroidBLE
{
    public class LeScanCallback : ScanCallback
    {
        /// <summary>
        /// Static, so every instance of this callback locks on the same object, even though each
        /// instance has its own dictionary.
        /// </summary>
        private static readonly object LOCKER = new object();
        public delegate void ScanResultFunc(ScanCallbackType callbackType, ScanResult result);

        /// <summary>
        /// Each constructor points this at OnScanResult, so invoking it without a replacement
        /// records the result here.
        /// </summary>
        public ScanResultFunc ScanResult;
        protected BluetoothDevice mBluetoothDevice;
        private Stopwatch mScanTimer;
        private BluetoothAdapter mBluetoothAdapter;
        private Activity mActivity;
        private TextView mTextview;
        protected string devicesInfo;
        protected Dictionary<string, BluetoothDevice> mBluetoothDevices;

        public LeScanCallback()
        {
            devicesInfo = "";
            mBluetoothDevices = new Dictionary<string, BluetoothDevice>();
            ScanResult = OnScanResult;
        }

        /// <summary>
        /// Only this constructor sets mActivity and mTextview, and it sets them together, which the
        /// UI update in OnScanResult depends on.
        /// </summary>
        public LeScanCallback(Activity activity, TextView tvInfo)
        {
            devicesInfo = "";
            mBluetoothDevices = new Dictionary<string, BluetoothDevice>();
            mActivity = activity;
            mTextview = tvInfo;
            ScanResult = OnScanResult;
        }

        public LeScanCallback(Stopwatch scanTimer)
        {
            devicesInfo = "";
            mBluetoothDevices = new Dictionary<string, BluetoothDevice>();
            mScanTimer = scanTimer;
            ScanResult = OnScanResult;
        }

        /// <summary>
        /// Returns the live dictionary, which later scan results keep changing.
        /// </summary>
        public Dictionary<string, BluetoothDevice> GetDevices()
        {
            return mBluetoothDevices;
        }

        public BluetoothDevice GetBluetoothDevice()
        {
            return mBluetoothDevice;
        }

        public override void OnScanResult(ScanCallbackType callbackType, ScanResult result)
        {
            Log.Debug(BLEWrapper.CLASS_NAME, result.Device.Name ?? "");
            lock (LOCKER)
            {
                // Adds a new address, or overwrites the existing entry, so only the latest device
                // object is kept per address.
                if (!mBluetoothDevices.ContainsKey(result.Device.Address))
                {
                    mBluetoothDevices.Add(result.Device.Address, result.Device);
                }
                else
                {
                    mBluetoothDevices[result.Device.Address] = result.Device;
                }

                mBluetoothDevice = result.Device;

                if (mScanTimer != null)
                {
                    devicesInfo = $"CostTime: {mScanTimer.ElapsedMilliseconds}, " +
                                  $"Address : {result.Device.Address} , " +
                                  $"Name : {result.Device.Name} , " +
                                  $"Rssi : {result.Rssi}";
                }
                else
                {
                    devicesInfo = $"Address : {result.Device.Address} , " +
                                  $"Name : {result.Device.Name} , " +
                                  $"Rssi : {result.Rssi}";
                }

                if (mTextview != null)
                {
                    mActivity.RunOnUiThread(() =>
                    {
                        mTextview.Text = devicesInfo;
                    });
                }
            }
            Log.Debug(BLEWrapper.CLASS_NAME, devicesInfo);

            // Restarting makes each CostTime the gap since the previous result: results at 120 ms
            // and then 300 ms after the start log 120 and then 180.
            if (mScanTimer != null)
            {
                mScanTimer.Restart();
            }
        }
    }
}
