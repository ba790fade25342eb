/*
 * Subclasses the Android GATT callback, and each override (characteristic changed, read and write,
 * RSSI read, service discovery and connection state change) passes its arguments unchanged to the
 * base implementation. None of these events produces any effect of its own in this class yet.
 */
using Android.Bluetooth;
using Android.Runtime;

namespace SyviTec.Communication.BLE.AndroidBLE
{
    /// <summary>
    /// Handling for an event belongs in the matching override, where the base call currently makes
    /// up the whole body.
    /// </summary>
    class BGattCallback : BluetoothGattCallback
    {
        public override void OnCharacteristicChanged (BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
        {
            base.OnCharacteristicChanged (gatt, characteristic);
        }

        public override void OnCharacteristicRead (BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, [GeneratedEnum] GattStatus status)
        {
            base.OnCharacteristicRead (gatt, characteristic, status);
        }

        public override void OnCharacteristicWrite (BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, [GeneratedEnum] GattStatus status)
        {
            base.OnCharacteristicWrite (gatt, characteristic, status);
        }

        public override void OnReadRemoteRssi (BluetoothGatt gatt, int rssi, [GeneratedEnum] GattStatus status)
        {
            base.OnReadRemoteRssi (gatt, rssi, status);
        }

        public override void OnServicesDiscovered (BluetoothGatt gatt, [GeneratedEnum] GattStatus status)
        {
            base.OnServicesDiscovered (gatt, status);
        }

        public override void OnConnectionStateChange (BluetoothGatt gatt, [GeneratedEnum] GattStatus status, [GeneratedEnum] ProfileState newState)
        {
            base.OnConnectionStateChange (gatt, status, newState);
        }
    }
}
