// Stand-in for Android.Bluetooth.BluetoothGattService (Mono.Android): a discovered service and its characteristics.
using System.Collections.Generic;
using Java.Util;

namespace Android.Bluetooth
{
    public class BluetoothGattService : Java.Lang.Object
    {
        private readonly List<BluetoothGattCharacteristic> characteristics = new List<BluetoothGattCharacteristic>();

        internal BluetoothGattService(UUID uuid)
        {
            Uuid = uuid;
        }

        public UUID Uuid { get; private set; }

        public IList<BluetoothGattCharacteristic> Characteristics
        {
            get { return characteristics; }
        }

        // The first characteristic of this service with that UUID, or null.
        public BluetoothGattCharacteristic GetCharacteristic(UUID uuid)
        {
            foreach (BluetoothGattCharacteristic ch in characteristics)
            {
                if (ch.Uuid.Equals(uuid))
                    return ch;
            }
            return null;
        }
    }
}
