// Stand-in for Android.Bluetooth.BluetoothGatt (Mono.Android): a GATT client on one device. The link goes to the
// IBlePeripheral with the device's address; every callback runs in order on this client's binder thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Android.Util;
using Java.Util;

namespace Android.Bluetooth
{
    public sealed class BluetoothGatt : Java.Lang.Object
    {
        private static readonly UUID CCCD_UUID = UUID.FromString("00002902-0000-1000-8000-00805f9b34fb");
        // HCI "connection timeout": what Android reports when the peer goes away.
        private static readonly GattStatus LINK_LOST = (GattStatus)8;
        private static readonly List<BluetoothGatt> openClients = new List<BluetoothGatt>();
        private static int clientCount;

        private readonly object gate = new object();
        private readonly BluetoothGattCallback callback;
        private readonly BlockingCollection<Action> binder = new BlockingCollection<Action>();
        // Characteristic UUIDs (as handles) enabled here / subscribed on the peripheral.
        private readonly HashSet<UUID> registered = new HashSet<UUID>();
        private readonly HashSet<UUID> subscribed = new HashSet<UUID>();
        private List<BluetoothGattService> services = new List<BluetoothGattService>();
        private Link link;
        private volatile bool closed;

        internal BluetoothGatt(BluetoothDevice device, BluetoothGattCallback callback)
        {
            Device = device;
            this.callback = callback;
            Thread thread = new Thread(() =>
            {
                foreach (Action job in binder.GetConsumingEnumerable())
                {
                    try
                    {
                        job();
                    }
                    catch (Exception e)
                    {
                        Log.Error("Binder", "Caught an exception from the GATT callback: " + e);
                    }
                }
            });
            thread.IsBackground = true;
            thread.Name = "Binder:gatt-" + Interlocked.Increment(ref clientCount);
            thread.Start();
            lock (openClients)
            {
                openClients.Add(this);
            }
        }

        public BluetoothDevice Device { get; private set; }

        // The services found by the last discovery.
        public IList<BluetoothGattService> Services
        {
            get
            {
                lock (gate)
                {
                    return services;
                }
            }
        }

        private void OnBinder(Action job)
        {
            try
            {
                binder.Add(job);
            }
            catch (InvalidOperationException)
            {
                // closed
            }
        }

        private Link CurrentLink
        {
            get
            {
                lock (gate)
                {
                    return link;
                }
            }
        }

        internal static bool IsConnected(string address)
        {
            lock (openClients)
            {
                foreach (BluetoothGatt g in openClients)
                {
                    if (g.Device.Address == address && g.CurrentLink != null)
                        return true;
                }
            }
            return false;
        }

        // One connection attempt: it completes when the peripheral is there, switched on and accepts; otherwise
        // nothing happens.
        public bool Connect()
        {
            if (closed)
                return false;
            OnBinder(() =>
            {
                IBlePeripheral peripheral = BluetoothAdapter.FindPeripheral(Device.Address);
                if (closed || !BluetoothAdapter.DefaultAdapter.IsEnabled || peripheral == null
                    || !peripheral.PoweredOn || !peripheral.AcceptsConnection)
                    return;
                Link opened = new Link(this, peripheral);
                lock (gate)
                {
                    if (link != null)
                        return;
                    link = opened;
                    subscribed.Clear();
                }
                peripheral.Connect(opened);
                if (!closed)
                    callback.OnConnectionStateChange(this, GattStatus.Success, ProfileState.Connected);
            });
            return true;
        }

        private Link TakeLink()
        {
            lock (gate)
            {
                Link l = link;
                link = null;
                return l;
            }
        }

        public void Disconnect()
        {
            Link l = TakeLink();
            if (l == null)
                return;
            OnBinder(() =>
            {
                l.Peripheral.Disconnect();
                if (!closed)
                    callback.OnConnectionStateChange(this, GattStatus.Success, ProfileState.Disconnected);
            });
        }

        // Ends this client: no more callbacks; an open link is closed.
        public void Close()
        {
            closed = true;
            Link l = TakeLink();
            if (l != null)
                OnBinder(() => l.Peripheral.Disconnect());
            binder.CompleteAdding();
            lock (openClients)
            {
                openClients.Remove(this);
            }
        }

        // The hidden refresh(), called by reflection under its Java name: clears the stack's service cache. Discovery here
        // always reads the peripheral afresh, so there is no cache to clear.
        private bool refresh()
        {
            return !closed;
        }

        // Builds the services from the peripheral's layout (each characteristic with a 0x2902 descriptor), then
        // OnServicesDiscovered.
        public bool DiscoverServices()
        {
            Link l = CurrentLink;
            if (l == null)
                return false;
            OnBinder(() =>
            {
                List<BluetoothGattService> found = new List<BluetoothGattService>();
                foreach (KeyValuePair<string, string[]> entry in l.Peripheral.Services)
                {
                    BluetoothGattService service = new BluetoothGattService(UUID.FromString(entry.Key));
                    foreach (string chUuid in entry.Value)
                    {
                        BluetoothGattCharacteristic ch = new BluetoothGattCharacteristic(UUID.FromString(chUuid), service);
                        ch.Descriptors.Add(new BluetoothGattDescriptor(CCCD_UUID, ch));
                        service.Characteristics.Add(ch);
                    }
                    found.Add(service);
                }
                lock (gate)
                {
                    services = found;
                }
                if (!closed)
                    callback.OnServicesDiscovered(this, GattStatus.Success);
            });
            return true;
        }

        private BluetoothGattCharacteristic FindCharacteristic(string uuid)
        {
            UUID wanted = UUID.FromString(uuid);
            foreach (BluetoothGattService service in Services)
            {
                BluetoothGattCharacteristic ch = service.GetCharacteristic(wanted);
                if (ch != null)
                    return ch;
            }
            return null;
        }

        // Sends the characteristic's value to the peripheral, then OnCharacteristicWrite(Success).
        public bool WriteCharacteristic(BluetoothGattCharacteristic characteristic)
        {
            // Android returns false here when the characteristic has neither the write nor the
            // write-without-response property, and it sends a write request or a write command
            // according to WriteType; this stub checks no properties, ignores WriteType and always
            // reports Success.
            Link l = CurrentLink;
            byte[] value = characteristic.GetValue();
            if (l == null || value == null)
                return false;
            value = (byte[])value.Clone();
            // Android returns false while another GATT operation on the client is still pending;
            // here every request is queued on the binder thread and runs in turn.
            OnBinder(() =>
            {
                if (CurrentLink != l)
                    return;
                l.Peripheral.Write(characteristic.Uuid.ToString(), value);
                if (!closed)
                    callback.OnCharacteristicWrite(this, characteristic, GattStatus.Success);
            });
            return true;
        }

        // Reads from the peripheral: the value is set, then OnCharacteristicRead (ReadNotPermitted when it has none).
        public bool ReadCharacteristic(BluetoothGattCharacteristic characteristic)
        {
            // Android returns false here when the characteristic lacks the read property; this
            // stub checks no properties, which stay zero here.
            Link l = CurrentLink;
            if (l == null)
                return false;
            OnBinder(() =>
            {
                if (CurrentLink != l)
                    return;
                byte[] value = l.Peripheral.Read(characteristic.Uuid.ToString());
                if (value != null)
                    characteristic.SetValue((byte[])value.Clone());
                if (!closed)
                    callback.OnCharacteristicRead(this, characteristic, value != null ? GattStatus.Success : GattStatus.ReadNotPermitted);
            });
            return true;
        }

        // Writing 01 00 or 02 00 to a 0x2902 descriptor subscribes to the characteristic's notifications
        // (00 00 unsubscribes); then OnDescriptorWrite(Success).
        public bool WriteDescriptor(BluetoothGattDescriptor descriptor)
        {
            Link l = CurrentLink;
            byte[] value = descriptor.GetValue();
            if (l == null || value == null)
                return false;
            value = (byte[])value.Clone();
            OnBinder(() =>
            {
                if (CurrentLink != l)
                    return;
                if (descriptor.Uuid.Equals(CCCD_UUID))
                {
                    lock (gate)
                    {
                        if (value.Length > 0 && (value[0] & 0x03) != 0)
                            subscribed.Add(descriptor.Characteristic.Uuid);
                        else
                            subscribed.Remove(descriptor.Characteristic.Uuid);
                    }
                }
                if (!closed)
                    callback.OnDescriptorWrite(this, descriptor, GattStatus.Success);
            });
            return true;
        }

        // Local side of notifications: the app receives a characteristic's notifications only while it is enabled here
        // and subscribed on the peripheral (0x2902) when the peripheral sends.
        public bool SetCharacteristicNotification(BluetoothGattCharacteristic characteristic, bool enable)
        {
            if (closed)
                return false;
            lock (gate)
            {
                if (enable)
                    registered.Add(characteristic.Uuid);
                else
                    registered.Remove(characteristic.Uuid);
            }
            return true;
        }

        public bool ReadRemoteRssi()
        {
            Link l = CurrentLink;
            if (l == null)
                return false;
            OnBinder(() =>
            {
                if (!closed)
                    callback.OnReadRemoteRssi(this, l.Peripheral.Rssi, GattStatus.Success);
            });
            return true;
        }

        private void Notified(Link from, string characteristicUuid, byte[] value)
        {
            if (CurrentLink != from || value == null)
                return;
            BluetoothGattCharacteristic ch = FindCharacteristic(characteristicUuid);
            lock (gate)
            {
                // The peripheral sends only what the app has subscribed to.
                if (ch == null || !subscribed.Contains(ch.Uuid))
                    return;
            }
            value = (byte[])value.Clone();
            OnBinder(() =>
            {
                lock (gate)
                {
                    if (!registered.Contains(ch.Uuid))
                        return;
                }
                ch.SetValue(value);
                if (!closed)
                    callback.OnCharacteristicChanged(this, ch);
            });
        }

        private void Lost(Link from, bool tellPeripheral)
        {
            lock (gate)
            {
                if (link != from)
                    return;
                link = null;
            }
            OnBinder(() =>
            {
                if (tellPeripheral)
                    from.Peripheral.Disconnect();
                if (!closed)
                    callback.OnConnectionStateChange(this, LINK_LOST, ProfileState.Disconnected);
            });
        }

        // Bluetooth switched off: every open link is lost.
        internal static void AdapterOff()
        {
            List<BluetoothGatt> clients;
            lock (openClients)
            {
                clients = new List<BluetoothGatt>(openClients);
            }
            foreach (BluetoothGatt g in clients)
            {
                Link l = g.CurrentLink;
                if (l != null)
                    g.Lost(l, true);
            }
        }

        // The phone side of one open link, handed to the peripheral.
        private sealed class Link : IBleCentral
        {
            private readonly BluetoothGatt gatt;

            internal Link(BluetoothGatt gatt, IBlePeripheral peripheral)
            {
                this.gatt = gatt;
                Peripheral = peripheral;
            }

            internal IBlePeripheral Peripheral { get; private set; }

            public void Notify(string characteristicUuid, byte[] value)
            {
                gatt.Notified(this, characteristicUuid, value);
            }

            public void Dropped()
            {
                gatt.Lost(this, false);
            }
        }
    }
}
