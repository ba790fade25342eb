// Stand-in for Android.Bluetooth.BluetoothAdapter (Mono.Android): the phone's Bluetooth radio. Its switch is host state
// (AndroidHostRuntime.BluetoothEnabled); a scan reports the powered-on peripherals of BlePeripherals.All.
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Android.Bluetooth.LE;
using Android.Util;

namespace Android.Bluetooth
{
    public sealed class BluetoothAdapter : Java.Lang.Object
    {
        public const string ActionRequestEnable = "android.bluetooth.adapter.action.REQUEST_ENABLE";

        // Peripherals are advertised again this often while a scan runs.
        private const int ADVERTISING_INTERVAL_MS = 500;

        public interface ILeScanCallback
        {
            void OnLeScan(BluetoothDevice device, int rssi, byte[] scanRecord);
        }

        internal static readonly BluetoothAdapter DefaultAdapter = new BluetoothAdapter();

        private readonly object gate = new object();
        private readonly Dictionary<ILeScanCallback, ManualResetEventSlim> scans = new Dictionary<ILeScanCallback, ManualResetEventSlim>();
        private readonly BluetoothLeScanner scanner = new BluetoothLeScanner();
        private volatile bool enabled = true;

        private BluetoothAdapter()
        {
        }

        public bool IsEnabled
        {
            get { return enabled; }
        }

        public BluetoothLeScanner BluetoothLeScanner
        {
            get { return enabled ? scanner : null; }
        }

        /// <summary>
        /// Turns the radio on at once in this stub, whereas Android's Enable only starts the switch
        /// and IsEnabled turns true later.
        /// </summary>
        public bool Enable()
        {
            enabled = true;
            return true;
        }

        // Switching off ends the scans and drops every open GATT link.
        public bool Disable()
        {
            // Takes effect at once in this stub, whereas Android's Disable only starts turning the
            // radio off.
            enabled = false;
            lock (gate)
            {
                foreach (ManualResetEventSlim stop in scans.Values)
                    stop.Set();
                scans.Clear();
            }
            BluetoothGatt.AdapterOff();
            return true;
        }

        internal static IBlePeripheral[] Peripherals()
        {
            lock (BlePeripherals.All)
            {
                return BlePeripherals.All.ToArray();
            }
        }

        internal static IBlePeripheral FindPeripheral(string address)
        {
            foreach (IBlePeripheral p in Peripherals())
            {
                if (p.Address == address)
                    return p;
            }
            return null;
        }

        public BluetoothDevice GetRemoteDevice(string address)
        {
            // Any string is accepted here, whereas Android's GetRemoteDevice throws for an address
            // not in the upper-case colon-separated six-byte form.
            IBlePeripheral p = FindPeripheral(address);
            return new BluetoothDevice(address, p == null ? null : p.Name);
        }

        // Reports each powered-on peripheral to the callback on a binder thread, again every advertising interval,
        // until StopLeScan. False while Bluetooth is off.
        public bool StartLeScan(ILeScanCallback callback)
        {
            if (!enabled)
                return false;
            ManualResetEventSlim stop = new ManualResetEventSlim(false);
            lock (gate)
            {
                if (scans.ContainsKey(callback))
                    return true;
                scans.Add(callback, stop);
            }
            Thread thread = new Thread(() =>
            {
                while (!stop.IsSet && enabled)
                {
                    foreach (IBlePeripheral p in Peripherals())
                    {
                        if (stop.IsSet)
                            break;
                        if (!p.PoweredOn)
                            continue;
                        try
                        {
                            callback.OnLeScan(new BluetoothDevice(p.Address, p.Name), p.Rssi, AdvertisingData(p.Name));
                        }
                        catch (System.Exception e)
                        {
                            Log.Error("Binder", "Caught an exception from the scan callback: " + e);
                        }
                    }
                    stop.Wait(ADVERTISING_INTERVAL_MS);
                }
            });
            thread.IsBackground = true;
            thread.Name = "Binder:scan";
            thread.Start();
            return true;
        }

        public void StopLeScan(ILeScanCallback callback)
        {
            lock (gate)
            {
                ManualResetEventSlim stop;
                if (scans.TryGetValue(callback, out stop))
                {
                    stop.Set();
                    scans.Remove(callback);
                }
            }
        }

        // The advertising payload: flags (LE general discoverable, no BR/EDR) and the complete local name.
        private static byte[] AdvertisingData(string name)
        {
            byte[] nameBytes = Encoding.UTF8.GetBytes(name ?? "");
            List<byte> data = new List<byte> { 0x02, 0x01, 0x06, (byte)(nameBytes.Length + 1), 0x09 };
            data.AddRange(nameBytes);
            return data.ToArray();
        }
    }
}
