// Stand-in for Android.Bluetooth.BluetoothGattCharacteristic (Mono.Android): a characteristic with its cached value.
using System.Collections.Generic;
using Java.Util;

namespace Android.Bluetooth
{
    public class BluetoothGattCharacteristic : Java.Lang.Object
    {
        private readonly List<BluetoothGattDescriptor> descriptors = new List<BluetoothGattDescriptor>();
        private volatile byte[] value;

        internal BluetoothGattCharacteristic(UUID uuid, BluetoothGattService service)
        {
            Uuid = uuid;
            Service = service;
            WriteType = GattWriteType.Default;
        }

        public UUID Uuid { get; private set; }

        public BluetoothGattService Service { get; private set; }

        /// <summary>
        /// Always zero in this stub; on Android it holds the properties the peripheral declares for
        /// the characteristic, such as read, write or notify.
        /// </summary>
        public GattProperty Properties { get; private set; }

        public GattPermission Permissions { get; private set; }

        public GattWriteType WriteType { get; set; }

        internal List<BluetoothGattDescriptor> Descriptors
        {
            get { return descriptors; }
        }

        public BluetoothGattDescriptor GetDescriptor(UUID uuid)
        {
            foreach (BluetoothGattDescriptor d in descriptors)
            {
                if (d.Uuid.Equals(uuid))
                    return d;
            }
            return null;
        }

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
