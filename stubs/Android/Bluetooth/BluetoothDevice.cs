// Stand-in for Android.Bluetooth.BluetoothDevice (Mono.Android): a remote device, known by its address.
using Android.Content;

namespace Android.Bluetooth
{
    public sealed class BluetoothDevice : Java.Lang.Object
    {
        internal BluetoothDevice(string address, string name)
        {
            Address = address;
            Name = name;
        }

        public string Address { get; private set; }

        // The advertised name; null when the device has not been seen.
        public string Name { get; private set; }

        // Opens a GATT client and starts connecting; null while Bluetooth is off.
        public BluetoothGatt ConnectGatt(Context context, bool autoConnect, BluetoothGattCallback callback)
        {
            if (!BluetoothAdapter.DefaultAdapter.IsEnabled)
                return null;
            BluetoothGatt gatt = new BluetoothGatt(this, callback);
            gatt.Connect();
            return gatt;
        }
    }
}
