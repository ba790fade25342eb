// Stand-in for Android.Bluetooth.BluetoothManager (Mono.Android): GetSystemService(Context.BluetoothService).
namespace Android.Bluetooth
{
    public sealed class BluetoothManager : Java.Lang.Object
    {
        public BluetoothAdapter Adapter
        {
            get { return BluetoothAdapter.DefaultAdapter; }
        }

        // Connected while one of the app's open GATT clients holds a link to that device.
        public ProfileState GetConnectionState(BluetoothDevice device, ProfileType profile)
        {
            return BluetoothGatt.IsConnected(device.Address) ? ProfileState.Connected : ProfileState.Disconnected;
        }
    }
}
