// Stand-in for the Android.Bluetooth status and type enums (Mono.Android), with Android's values.
using System;

namespace Android.Bluetooth
{
    public enum GattStatus
    {
        Success = 0,
        ReadNotPermitted = 2,
        // 8 is also the HCI "connection timeout" status, which Android passes on when a link is lost.
        InsufficientAuthorization = 8,
        Failure = 257
    }

    public enum ProfileState
    {
        Disconnected = 0,
        Connecting = 1,
        Connected = 2,
        Disconnecting = 3
    }

    public enum ProfileType
    {
        Gatt = 7
    }

    public enum GattWriteType
    {
        NoResponse = 1,
        Default = 2
    }

    [Flags]
    public enum GattProperty
    {
    }

    [Flags]
    public enum GattPermission
    {
    }
}
