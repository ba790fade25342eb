// Stand-in for Android.Bluetooth.LE.BluetoothLeScanner, ScanCallback, ScanResult and ScanCallbackType (Mono.Android).
// The project scans through BluetoothAdapter.StartLeScan; these types are only named.
namespace Android.Bluetooth.LE
{
    public sealed class BluetoothLeScanner : Java.Lang.Object
    {
        internal BluetoothLeScanner()
        {
        }
    }

    public enum ScanCallbackType
    {
        AllMatches = 1
    }

    public sealed class ScanResult : Java.Lang.Object
    {
        public BluetoothDevice Device { get; private set; }

        public int Rssi { get; private set; }
    }

    public abstract class ScanCallback : Java.Lang.Object
    {
        public virtual void OnScanResult(ScanCallbackType callbackType, ScanResult result)
        {
        }
    }
}
