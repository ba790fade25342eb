/*
 * Holds app-wide constants: a flag allowing external storage read and write, and the default and
 * custom BLE scan durations.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Provider;
using SyviTec.Communication.BLE.AndroidBLE;
using Android.Graphics;


public class AppAttributes
{
    // Allow SD card read and SD card write
    public const bool EnableReadWriteExternalStorage = true;

    // Default BLE scan time
    public const int DefaultScanTimeout = 10000;

    // Custom BLE scan time
    public const int CustomScanTimeout = 2000;
}
