// Stand-in seam, not an Android API: the BLE peripheral that the Android stand-in's Bluetooth classes talk to.
// The device stand-in (stubs/VdiDevice) implements it; the host registers it in BlePeripherals.All.
using System.Collections.Generic;

namespace Android.Bluetooth
{
    // What the phone side hands to a peripheral when a GATT link opens.
    public interface IBleCentral
    {
        // The peripheral notifies (or indicates) a new value on a characteristic.
        void Notify(string characteristicUuid, byte[] value);
        // The peripheral went away (switched off, out of range).
        void Dropped();
    }

    public interface IBlePeripheral
    {
        string Name { get; }
        string Address { get; }
        // Switched on and advertising: a scan reports it, a connection may open.
        bool PoweredOn { get; }
        // False: the link never completes (the connection attempt hangs).
        bool AcceptsConnection { get; }
        int Rssi { get; }
        // GATT layout: service UUID -> characteristic UUIDs (lower-case 128-bit strings).
        IDictionary<string, string[]> Services { get; }
        void Connect(IBleCentral central);
        void Disconnect();
        // The central wrote a characteristic (write without response).
        void Write(string characteristicUuid, byte[] value);
        // The central read a characteristic; null when it has no value.
        byte[] Read(string characteristicUuid);
    }

    public static class BlePeripherals
    {
        public static readonly List<IBlePeripheral> All = new List<IBlePeripheral>();
    }
}
