// Stand-in for Android.Bluetooth.BluetoothGattDescriptor (Mono.Android): a characteristic's descriptor (here the 0x2902 CCCD).
using Java.Util;

namespace Android.Bluetooth
{
    public class BluetoothGattDescriptor : Java.Lang.Object
    {
        private volatile byte[] value;

        internal BluetoothGattDescriptor(UUID uuid, BluetoothGattCharacteristic characteristic)
        {
            Uuid = uuid;
            Characteristic = characteristic;
        }

        public UUID Uuid { get; private set; }

        public BluetoothGattCharacteristic Characteristic { get; private set; }

        public byte[] GetValue()
        {
            return value;
        }

        public bool SetValue(byte[] value)
        {
            this.value = value;
            return true;
        }
    }
}
