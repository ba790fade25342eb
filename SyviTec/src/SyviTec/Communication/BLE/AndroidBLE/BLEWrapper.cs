/*
 * Wraps Android BLE for one activity: it scans for a peripheral whose advertised name contains a
 * configured string, connects a GATT client and discovers services, then exchanges commands over a
 * write and a notify characteristic that Setting picks for each protocol. The instance is its own
 * GATT and scan callback, so platform events fill shared state (the selected device, the gatt,
 * per-protocol reply slots, block lists and flags). Blocking and task-based senders poll that
 * state in 1 ms steps until a reply arrives or a timeout passes. The expected order is Init, scan,
 * Connect, wait for the connected callback after discovery, Setting, then a send, and each send
 * clears its protocol's reply slot before writing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Android.App;
using Android.Bluetooth;
using Android.Bluetooth.LE;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using CommonLib.CaldaRel.Data;
using CommonLib.CaldaRel.Log;
using CaldaRel;
using Java.Text;
using Java.Util;
using Activity = Android.App.Activity;
using Environment = System.Environment;
using InterruptedException = Java.Lang.InterruptedException;
using Timer = System.Timers.Timer;

namespace SyviTec.Communication.BLE.AndroidBLE
{
    /// <summary>
    /// This class provides basic Bluetooth functions under Android OS. 
    /// You could easy use it to acquire nearby device, connect or disconnect device, 
    /// and so on.
    /// </summary>
    public class BLEWrapper : BluetoothGattCallback, BluetoothAdapter.ILeScanCallback
    {
        /// <summary>
        /// Tag used for every Android log call in this class.
        /// </summary>
        public static readonly string CLASS_NAME = "BLEWrapper";

        /// <summary>
        /// Counts the lines buffered in sb since the last flush. It is static, so all instances
        /// share one count and one buffer. SaveLog resets it to zero when it reaches DEBUG_COUNT,
        /// and SetLogCount can move it.
        /// </summary>
        private static long logCount = 0;
        //因應超過200KB卡住問題
        private static readonly bool DEBUG = true;
        /// <summary>
        /// SaveLog flushes the shared buffer to a file once this many lines have been counted. With
        /// 1000, the call that finds logCount at 1000 starts the write.
        /// </summary>
        private static readonly int DEBUG_COUNT = 1000;

        /// <summary>
        /// Static lock shared by all instances. It guards the static sb buffer in SaveLog and the
        /// device map updates in OnLeScan.
        /// </summary>
        protected static readonly object LOCKER = new object();

        protected static readonly Handler handler = new Handler();

        /// <summary>
        /// Static stopwatch. StartScanning starts it, each OnLeScan result resets and restarts it,
        /// and StopScanning stops it. After a scan it therefore holds the time since the last
        /// result rather than the length of the whole scan.
        /// </summary>
        protected static readonly Stopwatch scanTimer = new Stopwatch();

        /// <summary>
        /// Request code that ShowEnableBTDialog passes to StartActivityForResult, so the activity's
        /// result handler can recognise the Bluetooth enable prompt.
        /// </summary>
        protected static readonly int ENABLE_BT_REQUEST_ID = 1;

        /// <summary>
        /// Static, so the activity of the most recently constructed instance is used by every
        /// instance. It serves UI-thread posts, toasts, system services and ConnectGatt.
        /// </summary>
        private static Android.App.Activity mParent = null;

        /// <summary>
        /// Static optional status view. Every write to it is null-checked and posted to the UI
        /// thread.
        /// </summary>
        private static TextView tv = null;

        /// <summary>
        /// Settings for the DM monitor thread, read with the keys timeOut, notifyFalse, notifyTrue
        /// and writeData. Each key must be present, since the dictionary indexer throws on a
        /// missing key. It stays null with the two-argument constructor, which starts no monitor.
        /// </summary>
        private Dictionary<string, int> bleSettingValue;

        /// <summary>
        /// Static stopwatch measuring the time since the last live-data notification. ReadDataAwait
        /// starts it when the first DATA_MONITOR reply arrives, and each DM_RECV notification
        /// restarts it. A notification after the command FF FF stops it. DmMonitorFunction compares
        /// it against the timeOut setting.
        /// </summary>
        private static Stopwatch dmMonitorStopwatch = new Stopwatch();

        /// <summary>
        /// Pause in milliseconds that Connect() sleeps on the calling thread before ConnectGatt.
        /// </summary>
        private static int START_GATT_DELAY = 500; // 500ms

        /// <summary>
        /// Starting value in milliseconds for the write, read and descriptor-write timeouts.
        /// OnServicesDiscovered may raise only the write timeout above it.
        /// </summary>
        private static readonly long defaultTimeoutMillisec = 300;

        // BLE Manager
        protected BluetoothManager mBluetoothManager = null;

        // BLE Adapter
        protected BluetoothAdapter mBluetoothAdapter = null;

        // BLE BluetoothLeScanner
        protected BluetoothLeScanner mBluetoothLeScanner = null;

        // BLE BluetoothDevice
        protected BluetoothDevice mBluetoothDevice = null;

        // BLE BluetoothGatt
        protected BluetoothGatt mBluetoothGatt = null;

        // BLE BluetoothGattService
        protected BluetoothGattService mBluetoothSelectedService = null;

        // BLE service list
        protected List<BluetoothGattService> mBluetoothGattServices = null;

        // BLE Device list
        protected Dictionary<string, BluetoothDevice> mBluetoothDevices = new Dictionary<string, BluetoothDevice>();

        // Selected BLE Protocol Type
        protected ProtocolType mProtocolType = ProtocolType.DATA_MONITOR_ITEM;

        // BluetoothGatt connection status
        protected volatile bool mConnected = false;

        // BLE device info
        private string mDeviceName;
        private string mDeviceAddress;
        private string mDeviceRSSI;

        /// <summary>
        /// Static text buffer of log lines. SaveLog fills it and it is emptied after each flush,
        /// always under LOCKER.
        /// </summary>
        protected static StringBuilder sb = new StringBuilder();
        /// <summary>
        /// Two-byte values that SetNotifyCh writes to the notification descriptor. Enabling writes
        /// 01 00; disabling writes two zero bytes.
        /// </summary>
        protected readonly byte[] notifyEnableVal = new byte[] { 0x01, 0x00 };
        protected readonly byte[] notifyDisableVal = new byte[] { 0x00, 0x00 };
        /// <summary>
        /// Values that SetIndicateCh writes to the same descriptor; its disable value equals the
        /// notify disable value.
        /// </summary>
        protected readonly byte[] indicateEnableVal = new byte[] { 0x02, 0x00 };
        protected readonly byte[] indicateDisableVal = new byte[] { 0x00, 0x00 };

        /// <summary>
        /// Emptied at the start of each scan.
        /// </summary>
        protected string devicesInfo = "";

        //DateFormat for Timestamp
        protected readonly SimpleDateFormat dateFormat = new SimpleDateFormat("yyyy-MM-dd HH:mm:ss.SSS");

        /// <summary>
        /// Guards the reply slots (raw values, counts and block lists). OnCharacteristicChanged
        /// holds it for its whole body, and the polling loops in SendAndReadData and ReadDataAwait
        /// take it for each check.
        /// </summary>
        protected readonly object BLE_OP_LOCKER = new object();
        /// <summary>
        /// Held by OnCharacteristicRead while it decodes gesture and device-information reads.
        /// </summary>
        protected readonly object BLE_READ_CH_LOCKER = new object();

        // Timestamp Record for BLE connection stage.
        private readonly BleTimestampLogRecord timestampRecord = new BleTimestampLogRecord();

        /// <summary>
        /// Application context taken from the activity in the constructors;
        /// ShowConnectionStateToast builds its Toast with it.
        /// </summary>
        private Android.Content.Context mContext = null;
        /// <summary>
        /// Handler bound to the main looper of the application context.
        /// </summary>
        private Handler mHandler = null;

        // the counter of BLE connection error.
        private int _mConnectionErrorCounter = 0;
        /// <summary>
        /// Counts consecutive error events in OnConnectionStateChange. A good event resets it to
        /// zero, and reaching ErrorConnectionMaxTimes also resets it.
        /// </summary>
        private int mConnectionErrorCounter
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _mConnectionErrorCounter; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _mConnectionErrorCounter = value; }
        }
        /// <summary>
        /// Number of consecutive error events that OnConnectionStateChange answers only with a
        /// reconnect attempt; the event that reaches this count runs the normal state handling.
        /// </summary>
        private readonly int ErrorConnectionMaxTimes = 3; //連續判斷幾次會斷線

        /// <summary>
        /// How long BeginScanningForDevices lets a scan run before stopping it; SetScanTimeout
        /// changes it.
        /// </summary>
        private int scanTimeoutInMillisec = 10000; // 10sec

        //Platform Unpacker for LvData
        private CaldaRel.Data.Unpacker.BleVdiDataUnpacker lvUnpacker;

        //Platform Unpacker for Dtc
        private CaldaRel.Data.Unpacker.IDataUnpacker dtcUnpacker;

        //Value Area for IPERW
        private RALVAZAReadWriteMemoryValue ralvazaReadWriteMemoryValue;
        //Value Area for BleDeviceInfo
        private BleDeviceInfo bleDeviceInfo;

        //cal Callback function
        /// <summary>
        /// BLE Connected Callback .
        /// </summary>
        public CustomFunc BLEConnectedAction = null;

        /// <summary>
        /// BLE Disconneted Callback .
        /// </summary>
        public CustomFunc BLEDisconnectedAction = null;

        /// <summary>
        /// BLE Discovered Service Callback .
        /// </summary>
        public CustomFunc BLEDiscoveredServiceAction = null;

        /// <summary>
        /// BLE Discovered Device Callback .
        /// </summary>
        public DiscoveredDeviceCustomFunc BLEDiscoveredDeviceAction = null;

        /// <summary>
        /// BLE Scan Failed Callback .
        /// </summary>
        public CustomFunc BLEScanFailedAction = null;

        /// <summary>
        /// BLE GetLogRawValue Callback .
        /// </summary>
        public GetLogRawValueFunc BLEGetLogRawValueAction = null;

        /// <summary>
        /// BLE GetLvData Callback .
        /// </summary>
        public GetLvDataFunc GetLvDataAction = null;

        /// <summary>
        /// BLE Connection overtime Callback.
        /// </summary>
        public CustomFunc BLEConnectOverTime = null;

        /// <summary>
        /// BLE Check ECU Exist Status  Callback.
        /// </summary>
        public EcuExistCheckFunc BLECheckEcuExistStatus = null;

        // BLE CHARACTERISTICS
        private BluetoothGattCharacteristic FirmwareRevisionCh = null;
        private BluetoothGattCharacteristic SoftwareRevisionCh = null;
        private BluetoothGattCharacteristic SerialNumberCh = null;

        // BLE DEVICE INFO
        private string FirmwareRevisionStr = null;
        private string SoftwareRevisionStr = null;
        private string SerialNumberStr = null;
        /// <summary>
        /// Holds -1 until a firmware revision string is parsed. OnCharacteristicRead parses only
        /// while it is 0 or less, so the first positive number stays until
        /// InitGattDeviceInfoServiceCharacteristics resets it on disconnect. The DTC unpacker
        /// receives it.
        /// </summary>
        private int firmwareRevisionNum = -1;

        // Absorber settings
        private AbsorberSetting mFrontAbsorberComfortableSetting;
        private AbsorberSetting mFrontAbsorberNormalSetting;
        private AbsorberSetting mFrontAbsorberSportSetting;
        private AbsorberSetting mRearAbsorberComfortableSetting;
        private AbsorberSetting mRearAbsorberNormalSetting;
        private AbsorberSetting mRearAbsorberSportSetting;

        // Scanning state
        public bool IsScanning;
        private LeScanCallback mDeviceFoundCallback;

        /// <summary>
        /// Static connection watchdog shared by all instances. Connect creates it once, sets 60
        /// seconds and starts it, and OnServicesDiscovered stops it. Its Elapsed handler stops it,
        /// clears the field and raises BLEConnectOverTime.
        /// </summary>
        private static Timer connectTimer;

        /// <summary>
        /// Set once the enable prompt is shown and never cleared, so ShowEnableBTDialog prompts at
        /// most once per instance.
        /// </summary>
        private bool IsAlreadyShowEnableBTDialog;

        // Received raw values
        private byte[] mReadRawValue;
        /// <summary>
        /// Copy of the most recent notification value from any characteristic. Only the private
        /// string-based SendAndReadData matches replies against it.
        /// </summary>
        private byte[] mReadSettingRawValue;
        private byte[] mReadLvIdRawValue;
        private byte[] mReadLvDataRawValue;
        private byte[] mReadInfoValue;
        private byte[] mReadLogValue;
        private byte[] mReadRWMemoryValue;
        private byte[] mReadDTCValue;
        private byte[] mReadGestureValue;
        private bool mReadHardWareValue;
        /// <summary>
        /// Number of DTC blocks announced by the last one-byte DTC reply. The DTC transfer ends
        /// when the last one-byte request equals it.
        /// </summary>
        private int mDTCBlocks;
        /// <summary>
        /// Number of log blocks announced by the last two-byte log reply. It is reset to 0 once the
        /// last block is stored.
        /// </summary>
        private int mLogBlocks;
        /// <summary>
        /// Item count taken from the first byte of a DM item reply.
        /// </summary>
        private int mLvIdCount;
        /// <summary>
        /// Null until a setting reply arrives, then true when its first byte is 1 and false
        /// otherwise. InitSettingValue clears it back to null.
        /// </summary>
        private bool? mSettingResult;
        private GesturePos mGesturePos;
        private bool mRWMemoryIsOK;
        private float mRWMemoryResultValue;
        private bool isLogOperationOk;
        /// <summary>
        /// Set when the platform accepts DiscoverServices and cleared in OnServicesDiscovered on
        /// success. While it is set, StartServicesDiscovery does nothing.
        /// </summary>
        private bool IsDiscoverService;

        /// <summary>
        /// Characteristic used by every write path. Setting replaces it for the chosen protocol.
        /// WriteTestPresentCharacteristic points it at the test present characteristic, so later
        /// writes go there until Setting runs again.
        /// </summary>
        protected BluetoothGattCharacteristic writeCh;
        /// <summary>
        /// Characteristic whose notifications SetNotifyCh switches on or off.
        /// </summary>
        protected BluetoothGattCharacteristic notifyCh;
        /// <summary>
        /// True after a setup has enabled notifications. The string-based WriteData overloads run
        /// setup only while it is false.
        /// </summary>
        protected bool isSendAndReadDataInit;
        protected bool readOk;

        private BluetoothGattService customService;
        private BluetoothGattCharacteristic readGestureCh;
        private BluetoothGattCharacteristic writeTestPresentCh;

        /// <summary>
        /// Last command sent by a send-and-read method. The notification handler copies it to work
        /// out block indexes, stopwatch handling and which memory field a reply belongs to.
        /// </summary>
        private byte[] mCurrentCmd;
        /// <summary>
        /// Set by OnDescriptorWrite for any descriptor write. The UUID-based setup clears it and
        /// then waits for it after enabling notifications.
        /// </summary>
        private bool IsDescriptorWriteOk;
        private int recvLen;
        /// <summary>
        /// Set by OnCharacteristicWrite on success and cleared by WriteDataAwait before each write.
        /// WriteDataAwait returns 1 only after seeing it set.
        /// </summary>
        private bool isWriteOk;
        private bool isReadOk;
        private bool isDtcOperationOk;
        /// <summary>
        /// Last value reported by OnReadRemoteRssi; 0 before any read.
        /// </summary>
        private int _Rssi;
        private bool isCanConnect;

        /// <summary>
        /// Command the DM monitor sends when its writeData setting is 1. A result above 0 is logged
        /// and toasted as a successful write.
        /// </summary>
        private readonly byte[] testRpmCmd = new byte[] { 0x00, 0x02 };
        /// <summary>
        /// Address-to-value results that SetRWMemoryValues fills with TryAdd, so a repeated address
        /// keeps its first value until InitRWMemoryValue clears the map.
        /// </summary>
        private ConcurrentDictionary<int, float> mRWMemoryResultValues = new ConcurrentDictionary<int, float>();
        /// <summary>
        /// Log data blocks in arrival order. They are cleared when a transfer starts at index 0 and
        /// joined by LogRawValues.
        /// </summary>
        private List<byte[]> storedLogValues = new List<byte[]>();
        /// <summary>
        /// Payload written by WriteTestPresentCharacteristic.
        /// </summary>
        private byte[] CustomTestPresentCmd = new byte[] { 0x01 };
        /// <summary>
        /// Notification state per notify characteristic, keyed by UUID string. The UUID-based setup
        /// skips the descriptor write for a key that is already true, and a disconnect sets every
        /// key back to false.
        /// </summary>
        private ConcurrentDictionary<string, bool> notificationEnabledList = new ConcurrentDictionary<string, bool>();

        // Timeouts
        private long initTimeout = 200;
        /// <summary>
        /// Starts at defaultTimeoutMillisec and only grows. OnServicesDiscovered raises it to twice
        /// the measured discovery time when that is larger.
        /// </summary>
        private long writeTimeoutMillisec = defaultTimeoutMillisec;
        private long readTimeoutMillisec = defaultTimeoutMillisec;
        private long DescriptorWriteTimeoutMilliSec = defaultTimeoutMillisec;
        /// <summary>
        /// Milliseconds WriteDataByTestPresent keeps retrying before it gives up with -100.
        /// </summary>
        private long writeTestPresentTimeout = 1000;

        /// <summary>
        /// DTC data blocks in arrival order. They are cleared when a transfer starts and passed
        /// whole to the DTC unpacker at its end.
        /// </summary>
        private List<byte[]> dtcs = new List<byte[]>();

        /// <summary>
        /// Firmware versino Number .
        /// </summary>
        public int FirmwareRevisionNum { get { return firmwareRevisionNum; } }

        /// <summary>
        /// Selects the decoder for a memory read reply in SetRWMemoryValue; the notification
        /// handler always passes RALVAZA.
        /// </summary>
        private enum ProjectType
        {
            RALVAZA,
            MelsaZo,
        }

        //BLE Command Protocol Information
        public CommandProtocol CommandProtocol;

        /// <summary>
        /// Serial device GATT CalInfo Service and Characteristics process
        /// </summary>
        private void InitGattDeviceInfoServiceCharacteristics()
        {
            // Called on disconnect to forget the firmware and software characteristics and all
            // three strings, and to mark the firmware number unread. SerialNumberCh keeps its
            // object, and GetSupportedServices only fills characteristic fields that are null.
            FirmwareRevisionCh = null;
            SoftwareRevisionCh = null;
            FirmwareRevisionStr = null;
            SoftwareRevisionStr = null;
            SerialNumberStr = null;
            firmwareRevisionNum = -1;
        }

        /// <summary>
        /// Extracts bits 32 to 47 of the UUID's high 64 bits, where a 16-bit assigned number sits
        /// in a UUID built on the Bluetooth base UUID. For 0000abcd-0000-1000-8000-00805f9b34fb the
        /// high bits are 0x0000ABCD00001000. The mask keeps 0x0000ABCD00000000 and the shift gives
        /// 0xABCD. For any other UUID it returns whatever those 16 bits hold.
        /// </summary>
        private int GetBleUuidAssignNumber(UUID uuid)
        {
            int ret = (int)((uuid.MostSignificantBits & 0x0000FFFF00000000L) >> 32);
            return ret;
        }

        /// <summary>
        /// Read SerialNumber from Gatt Characteristic
        /// </summary>
        public void ReadSerialNumber()
        {
            // Only queues a read; the value arrives later in OnCharacteristicRead, which stores it
            // in SerialNumberStr and in the bound BleDeviceInfo. It does nothing before
            // GetSupportedServices has found the characteristic or after the gatt is cleared.
            if (SerialNumberCh == null || mBluetoothGatt == null)
            {
                return;
            }
            else
            {
                mBluetoothGatt.ReadCharacteristic(SerialNumberCh);
            }
        }

        /// <summary>
        /// Read FirmwareRevision from Gatt Characteristic
        /// </summary>
        public void ReadFirmwareRevision()
        {
            // Queues the read only. OnCharacteristicRead stores the string and parses the firmware
            // number from it.
            if (FirmwareRevisionCh == null || mBluetoothGatt == null)
            {
                return;
            }
            else
            {
                mBluetoothGatt.ReadCharacteristic(FirmwareRevisionCh);
            }
        }

        /// <summary>
        /// Read SoftwareRevision from Gatt Characteristic
        /// </summary>
        public void ReadSoftwareRevision()
        {
            // Queues the read only. OnCharacteristicRead splits the returned string into software
            // and database revisions.
            if (SoftwareRevisionCh == null || mBluetoothGatt == null)
            {
                return;
            }
            else
            {
                mBluetoothGatt.ReadCharacteristic(SoftwareRevisionCh);
            }
        }

        /// <summary>
        /// Initialize BLE Wrapper.
        /// </summary>
        /// <param name="parent"> Main Activity Pointer </param>
        /// <param name="deviceName"> Device Name </param>
        public BLEWrapper(Activity parent, string deviceName)
        {
            // The activity goes into a static field, replacing the one any other instance uses.
            // Init needs it set first. InitNotificationEnabledList creates CommandProtocol before
            // reading its read UUID.
            mParent = parent;
            mContext = mParent.ApplicationContext;
            mHandler = new Handler(mContext.MainLooper);
            mDeviceName = deviceName;
            // Do Init JOB.
            Init();
            InitNotificationEnabledList();
        }

        /// <summary>
        /// Initialize BLE Wrapper.
        /// </summary>
        /// <param name="parent"> Main Activity Pointer </param>
        /// <param name="deviceName"> Device Name </param>
        public BLEWrapper(Activity parent, string deviceName, Dictionary<string, int> bleSettingValue)
        {
            // Same setup as the two-argument constructor. Then the settings are kept, and a thread
            // starts DmMonitorFunction, which loops until bleSettingValue is null; this field is
            // assigned only here.
            mParent = parent;
            mContext = mParent.ApplicationContext;
            mHandler = new Handler(mContext.MainLooper);
            mDeviceName = deviceName;
            // Do Init JOB.
            Init();
            InitNotificationEnabledList();
            this.bleSettingValue = bleSettingValue;
            //DM Monitor Thread Handle
            new Thread(() => { DmMonitorFunction(); }).Start();
        }

        /// <summary>
        /// Polls every millisecond. While the shared stopwatch is stopped its elapsed time does not
        /// grow, so the first check fires only after ReadDataAwait has started it. When the time
        /// since the last live-data notification passes timeOut, the enabled steps run in order:
        /// notifications off, notifications on, then the probe write with a toast of its result.
        /// The stopwatch is then restarted, so while no notification arrives the recovery repeats
        /// every timeOut milliseconds.
        /// </summary>
        private void DmMonitorFunction()
        {
            while (true)
            {
                if (bleSettingValue == null)
                {
                    break;
                }

                // timeOut is in milliseconds and is compared against the shared stopwatch; a
                // missing key throws here.
                if (dmMonitorStopwatch.ElapsedMilliseconds > bleSettingValue["timeOut"])
                {
                    Android.Util.Log.Debug(CLASS_NAME, "############ DmMonitor Warning ! Dm Receive Timeout. {0}", dmMonitorStopwatch.ElapsedMilliseconds);
                    if (IsConnected)
                    {
                        Android.Util.Log.Debug(CLASS_NAME, "############ DmMonitor Warning ! Is Connected.");
                        // SetNotifyCh(bool) acts on the current notifyCh, so these toggles target
                        // whichever characteristic the last setup chose.
                        if (bleSettingValue["notifyFalse"] == 1)
                        {
                            if (SetNotifyCh(false))
                            {
                                Android.Util.Log.Debug(CLASS_NAME, "############ DmMonitor Warning ! SetNotifyCh Close Ok.");
                            }
                            else
                            {
                                Android.Util.Log.Debug(CLASS_NAME, "############ DmMonitor Warning ! SetNotifyCh Close Failed.");
                            }
                        }
                        if (bleSettingValue["notifyTrue"] == 1)
                        {
                            if (SetNotifyCh(true))
                            {
                                Android.Util.Log.Debug(CLASS_NAME, "############ DmMonitor Warning ! SetNotifyCh Open Ok.");
                            }
                            else
                            {
                                Android.Util.Log.Debug(CLASS_NAME, "############ DmMonitor Warning ! SetNotifyCh Open Failed.");
                            }
                        }
                        if (bleSettingValue["writeData"] == 1)
                        {
                            // Blocks this thread on the task result. WriteDataAsync returns 1 once
                            // the write is acknowledged and -100 on timeout. It writes to the
                            // current writeCh, which must already be set.
                            if (WriteDataAsync(testRpmCmd).Result > 0)
                            {
                                Android.Util.Log.Debug(CLASS_NAME, "############ DmMonitor Warning ! Write Succeeded.");
                                if (mParent != null)
                                {
                                    mParent.RunOnUiThread(() =>
                                    {
                                        Toast.MakeText(mParent.ApplicationContext, "BLE - Write Succeeded.  time : " + dmMonitorStopwatch.ElapsedMilliseconds + " ms", ToastLength.Short).Show();
                                    });
                                }

                            }
                            else
                            {
                                Android.Util.Log.Debug(CLASS_NAME, "############ DmMonitor Warning ! Write Failed.");
                                if (mParent != null)
                                {
                                    mParent.RunOnUiThread(() =>
                                    {
                                        Toast.MakeText(mParent.ApplicationContext, "BLE - Write Failed (signal weak) . time : " + dmMonitorStopwatch.ElapsedMilliseconds + " ms", ToastLength.Short).Show();
                                    });
                                }
                            }
                        }
                    }
                    else
                    {
                        Android.Util.Log.Debug(CLASS_NAME, "############ DmMonitor Warning ! Not Connected.");
                    }
                    // Restart begins again from zero even if the stopwatch was stopped, so the
                    // next check waits a full timeOut.
                    dmMonitorStopwatch.Restart();
                }
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Bind Device name
        /// </summary>
        /// <param name="deviceName"> Device Name </param>
        public void BindDeviceName(string deviceName)
        {
            // A null name is ignored, so OnLeScan never matches against null. The name is matched
            // as a substring of advertised names.
            if (deviceName == null)
            {
                return;
            }
            mDeviceName = deviceName;
        }

        #region BIND Data Set Area

        /// <summary>
        /// Bind Info Text Area
        /// </summary>
        /// <param name="tvInfo"> Information TextView Pointer </param>
        public void BindInfoTextView(TextView tvInfo)
        {
            // Stored in a static field, so every instance writes status and service text to the
            // same view.
            tv = tvInfo;
        }

        /// <summary>
        /// Bind LV Data Value Unpacker
        /// </summary>
        /// <param name="unpacker"> LV Data unpacker </param>
        public void BindLVUnpacker(CaldaRel.Data.Unpacker.BleVdiDataUnpacker unpacker)
        {
            // The notification handler feeds DM item blocks, live data, gesture position and
            // hardware status to this unpacker. The DATA_MONITOR send paths call its Setting with
            // each command. All of those paths need it bound.
            lvUnpacker = unpacker;
        }

        /// <summary>
        /// Bind DTC Value Unpacker
        /// </summary>
        /// <param name="unpacker"> DTC unpacker </param>
        public void BindDtcUnpacker(CaldaRel.Data.Unpacker.IDataUnpacker unpacker)
        {
            // While no DTC unpacker is bound, DTC data blocks are neither stored nor unpacked.
            dtcUnpacker = unpacker;
        }

        /// <summary>
        /// Bind IPERW Value object
        /// </summary>
        /// <param name="value"> IPERW Value object </param>
        public void BindRALVAZAReadWriteMemoryValue(RALVAZAReadWriteMemoryValue value)
        {
            // Receives the success flag of one-byte memory replies and the values decoded by
            // SetRWMemoryValueForRALVAZA.
            ralvazaReadWriteMemoryValue = value;
        }

        /// <summary>
        /// Bind BleDeviceInfo Value object
        /// </summary>
        /// <param name="value"> BleDeviceInfo Value object </param>
        public void BindBleDeviceInfo(BleDeviceInfo value)
        {
            // Gets the device name after discovery, and the serial, firmware and software strings
            // as their reads complete.
            bleDeviceInfo = value;
        }

        /// <summary>
        /// Bind AbsorberSetting Value object
        /// </summary>
        /// <param name="FrontAbsorberComfortableSetting"></param>
        /// <param name="FrontAbsorberNormalSetting"></param>
        /// <param name="FrontAbsorberSportSetting"></param>
        /// <param name="RearAbsorberComfortableSetting"></param>
        /// <param name="RearAbsorberNormalSetting"></param>
        /// <param name="RearAbsorberSportSetting"></param>
        public void BindAbsorberSettings(AbsorberSetting FrontAbsorberComfortableSetting,
            AbsorberSetting FrontAbsorberNormalSetting,
            AbsorberSetting FrontAbsorberSportSetting,
            AbsorberSetting RearAbsorberComfortableSetting,
            AbsorberSetting RearAbsorberNormalSetting,
            AbsorberSetting RearAbsorberSportSetting)
        {
            // All six must be bound before SetRWMemoryValueForMelsazo writes any value; if one is
            // null it ignores the reply.
            mFrontAbsorberComfortableSetting = FrontAbsorberComfortableSetting;
            mFrontAbsorberNormalSetting = FrontAbsorberNormalSetting;
            mFrontAbsorberSportSetting = FrontAbsorberSportSetting;
            mRearAbsorberComfortableSetting = RearAbsorberComfortableSetting;
            mRearAbsorberNormalSetting = RearAbsorberNormalSetting;
            mRearAbsorberSportSetting = RearAbsorberSportSetting;
        }

        #endregion

        #region Adapter and Manager and Pairing Process

        /// <summary>
        /// Initialize BluetoothManager and BluetoothAdapter.
        /// </summary>
        public bool Init()
        {
            // Needs the activity from the constructor. It clears the device map and drops the
            // adapter, device and gatt references without closing the gatt; the manager is kept
            // once found. Returns false when the platform has no Bluetooth manager or adapter.
            if (mParent == null)
                return false;

            mBluetoothDevices.Clear();

            mBluetoothAdapter = null;
            mBluetoothDevice = null;
            mBluetoothGatt = null;

            if (mBluetoothManager == null)
            {
                mBluetoothManager = (BluetoothManager)mParent.GetSystemService(Context.BluetoothService);
                if (mBluetoothManager == null)
                {
                    // Device does not support Bluetooth.
                    return false;
                }
            }

            if (mBluetoothAdapter == null)
            {
                mBluetoothAdapter = mBluetoothManager.Adapter;
            }

            if (mBluetoothAdapter == null)
            {
                // Device does not support Bluetooth.
                return false;            
            }

            if (mBluetoothAdapter == null)
            {
                mBluetoothLeScanner = mBluetoothAdapter.BluetoothLeScanner;
            }
            return true;
        }

        /// <summary>
        /// Initialize BluetoothManager and BluetoothAdapter Await.
        /// </summary>
        public async Task<bool> InitAsync()
        {
            // Same reset as Init, then scans on a pool thread. Returns whether a matching device
            // was selected within initTimeout.
            if (mParent == null)
                return false;

            mBluetoothDevices.Clear();

            mBluetoothAdapter = null;
            mBluetoothDevice = null;
            mBluetoothGatt = null;

            if (mBluetoothManager == null)
            {
                mBluetoothManager = (BluetoothManager)mParent.GetSystemService(Context.BluetoothService);
                if (mBluetoothManager == null)
                {
                    // Device does not support Bluetooth.
                    return false;
                }
            }

            if (mBluetoothAdapter == null)
            {
                mBluetoothAdapter = mBluetoothManager.Adapter;
            }

            if (mBluetoothAdapter == null)
            {
                // Device does not support Bluetooth.
                return false;
            }

            if (mBluetoothAdapter == null)
            {
                mBluetoothLeScanner = mBluetoothAdapter.BluetoothLeScanner;
            }

            // GetPeripheralAwait blocks while it polls, so it runs through Task.Run to keep the
            // caller's thread free.
            return await Task.Run(() => GetPeripheralAwait());
        }

        /// <summary>
        /// Scanning for Peripherals device.
        /// </summary>
        public bool GetPeripheralAwait()
        {
            // BeginScanningForDevices returns at its first await, so the scan keeps running after
            // this method returns. StartScanning clears mBluetoothDevice synchronously, so only a
            // result from this scan ends the wait; if a scan was already running, nothing is
            // cleared and an earlier selection counts at once. With initTimeout at 200 ms, a
            // device found at 150 ms gives true, and one found later gives false while the scan
            // goes on.
            BeginScanningForDevices();
            bool scanStatus = false;
            long now = Environment.TickCount;
            while (true)
            {
                if (mBluetoothDevice != null)
                {
                    scanStatus = true;
                    break;
                }
                // Environment.TickCount counts milliseconds.
                if (Environment.TickCount - now > initTimeout)
                    break;
                Thread.Sleep(1);
            }
            return scanStatus;
        }

        /// <summary>
        /// Scanning for Peripherals device.
        /// </summary>
        public async void BeginScanningForDevices()
        {
            // async void: the caller gets control back at the first await and cannot observe
            // exceptions. A call during a scan returns at once, so a scan has one pending timeout.
            // After scanTimeoutInMillisec, 10000 by default, a scan still running is stopped. The
            // scan-failed callback fires only when no device was selected. StopScanning does not
            // cancel the delay, so if a newer scan is running when it ends, that scan is stopped.
            if (IsScanning)
            {
                return;
            }

            if (!IsScanning)
            {
                StartScanning();
            }
            else
            {
                return;
            }

            await Task.Delay(scanTimeoutInMillisec);//10秒找不到出現提示訊息
            if (IsScanning)
            {
                StopScanning();
                if (BLEScanFailedAction != null && mBluetoothDevice == null)
                {
                    BLEScanFailedAction();
                }
            }
        }

        /// <summary>
        /// set scanTimeoutInMillisec
        /// </summary>
        public void SetScanTimeout(int timeoutInMillisec)
        {
            // Applies to scans begun after the call; a pending delay keeps the value it started
            // with.
            scanTimeoutInMillisec = timeoutInMillisec;
        }

        /// <summary>
        /// Start scanning
        /// </summary>
        public void StartScanning()
        {
            // Clears the selected device first, so only a result from this scan can select one.
            // IsScanning is set before the start is posted to the UI thread. With no adapter it
            // stays false, though scanTimer still starts. Results arrive in OnLeScan, because this
            // instance is the scan callback.
            if (!IsScanning)
            {
                mBluetoothDevice = null;
                devicesInfo = "";
                scanTimer.Start();
                if (mBluetoothAdapter != null)
                {
                    timestampRecord.PrintDebugWithTimestamp(BleTimestampLogRecord.BleProcessLogStates.START_SCAN);

                    IsScanning = true;
                    mParent.RunOnUiThread(() =>
                    {
                        mBluetoothAdapter.StartLeScan(this);
                    });
                }
            }
        }

        /// <summary>
        /// set scan call back object
        /// </summary>
        public void SetLeScanCallback(LeScanCallback leScanCallback)
        {
            this.mDeviceFoundCallback = leScanCallback;
        }

        /// <summary>
        /// Stop scanning
        /// </summary>
        public void StopScanning()
        {

            // Sleeps 500 ms on the calling thread after stopping, and IsScanning turns false only
            // after that pause. With no adapter, IsScanning is left as it was.
            if (mBluetoothAdapter != null)
            {
                timestampRecord.PrintDebugWithTimestamp(BleTimestampLogRecord.BleProcessLogStates.STOP_SCAN);

                mBluetoothAdapter.StopLeScan(this);
                Thread.Sleep(500);
                IsScanning = false;
            }
            scanTimer.Stop();
            timestampRecord.PrintDebugWithTimestamp(BleTimestampLogRecord.BleProcessLogStates.SCAN_PERIOD);
        }
        #endregion

        #region Check Bluetooth status and Display Message

        /// <summary>
        /// Obtains information about BLE hardware availability.    
        /// Returns true if Bluetooth is available, false otherwise.  
        /// </summary>
        public bool CheckBleHardwareAvailable()
        {
            // First, check BluetoothManager
            mBluetoothManager = (BluetoothManager)mParent.GetSystemService(Context.BluetoothService);

            // The manager and adapter fetched here replace the cached ones. A true result needs
            // both of them plus the system BLE feature.
            if (mBluetoothManager == null)
            {
                return false;
            }

            mBluetoothAdapter = mBluetoothManager.Adapter;

            if (mBluetoothAdapter == null)
            {
                return false;
            }

            // Then, check PackageManager
            if (mParent.PackageManager.HasSystemFeature(PackageManager.FeatureBluetoothLe))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Display butter after closing current BLE activity;
        /// </summary>
        public void DisplayBtDisabled()
        {

            // Posts a toast and finishes the parent activity on the UI thread, so it can be called
            // from any thread.
            mParent.RunOnUiThread(new Action(() =>
                {
                    Toast.MakeText(mParent, "Sorry, BT has to be turned ON for us to work!", ToastLength.Short).Show();
                    mParent.Finish();
                }));

        }

        public void DisplayBleMissing()
        {
            // Like DisplayBtDisabled: the toast and finishing the activity run on the UI thread.
            mParent.RunOnUiThread(new Action(() =>
            {
                Toast.MakeText(mParent, "BLE Hardware is required but not available!", ToastLength.Short).Show();
                mParent.Finish();
            }));
        }
        #endregion

        #region Connect/Disconnect and Getting Its Information
        /// <summary>
        /// Connect Device from list
        /// </summary>
        public bool Connect()
        {
            // Needs a device selected by OnLeScan. Scanning is stopped first, which itself sleeps
            // 500 ms. The shared watchdog is armed for 60 s, and this thread sleeps
            // START_GATT_DELAY before ConnectGatt with autoConnect false. State changes come to
            // OnConnectionStateChange; true only means a gatt object came back. If the watchdog
            // fires before discovery succeeds, BLEConnectOverTime runs on a timer thread, so it
            // must be set.
            bool result = false;
            if (mBluetoothDevice == null)
                return result;

            if (IsScanning)
            {
                StopScanning();
            }

            // The timer is created once and reused. Each call restarts the 60 s interval, and only
            // the Elapsed handler nulls the field.
            if (connectTimer == null)
            {
                connectTimer = new Timer();
                connectTimer.Elapsed += ConnectTimer_Elapsed;
            }
            connectTimer.Interval = 60 * 1000; //超過一分鐘
            connectTimer.Start();

            Thread.Sleep(START_GATT_DELAY);
            timestampRecord.PrintDebugWithTimestamp(BleTimestampLogRecord.BleProcessLogStates.START_CONNECT);
            mBluetoothGatt = this.mBluetoothDevice.ConnectGatt(mParent, false, this);
            // refreshDeviceCache catches any exception, so a null gatt here only logs an error and
            // the null check below decides the result.
            refreshDeviceCache(mBluetoothGatt);
            if (mBluetoothGatt != null)
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Connect an assigned device use the mac address.
        /// </summary>
        public bool Connect(string deviceAddress)
        {
            // The watchdog is armed before any checks, so it runs even when this call returns
            // false. The address must already be in the scan map. When the current gatt belongs to
            // that address it is reconnected rather than recreated; otherwise a new gatt is made.
            // The method returns true once ConnectGatt has been called.
            if (connectTimer == null)
            {
                connectTimer = new Timer();
                connectTimer.Elapsed += ConnectTimer_Elapsed;
            }
            connectTimer.Interval = 60 * 1000; //超過一分鐘
            connectTimer.Start();

            if (mBluetoothAdapter == null || deviceAddress == null)
                return false;

            mDeviceAddress = deviceAddress;

            if (mBluetoothDevices.ContainsKey(deviceAddress))
            {
                mBluetoothDevice = mBluetoothDevices[deviceAddress];
            }
            else
            {
                return false;
            }

            mDeviceName = mBluetoothDevice.Name;


            // Reusing the open gatt keeps this instance as its callback. Connect on it returns
            // whether the reconnect was started.
            if (mBluetoothGatt != null
                && mBluetoothGatt.Device.Address.Equals(deviceAddress))
            {
                timestampRecord.PrintDebugWithTimestamp(BleTimestampLogRecord.BleProcessLogStates.START_CONNECT);
                refreshDeviceCache(mBluetoothGatt);
                return mBluetoothGatt.Connect();
            }

            mBluetoothDevice = mBluetoothAdapter.GetRemoteDevice(mDeviceAddress);
            if (mBluetoothDevice == null)
                return false;


            timestampRecord.PrintDebugWithTimestamp(BleTimestampLogRecord.BleProcessLogStates.START_CONNECT);
            mBluetoothGatt = this.mBluetoothDevice.ConnectGatt(mParent, false, this);
            refreshDeviceCache(mBluetoothGatt);
            return true;
        }

        /// <summary>
        /// Runs on a pool thread. Clearing the field lets the next Connect create a fresh timer. A
        /// null BLEConnectOverTime throws here.
        /// </summary>
        private void ConnectTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            connectTimer.Stop();
            connectTimer = null;
            BLEConnectOverTime();
        }

        /// <summary>
        /// Disconnect an established connection, or cancel a connection attempt.
        /// </summary>
        public bool Disconnect()
        {
            // Acts only after service discovery has set mConnected; otherwise returns false. The
            // gatt is closed and both references are cleared here. IsConnected therefore reads
            // false at once, even though only the disconnect callback resets mConnected.
            if (mConnected && mBluetoothGatt != null)
            {
                timestampRecord.PrintDebugWithTimestamp(BleTimestampLogRecord.BleProcessLogStates.START_DISCONNECT);
                mBluetoothGatt.Disconnect();
                refreshDeviceCache(mBluetoothGatt);
                mBluetoothGatt.Close();
                mBluetoothGatt = null;
                mBluetoothDevice = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get Device List
        /// </summary>
        public Dictionary<string, BluetoothDevice> GetDevices()
        {
            // Returns the live map keyed by address, not a copy. OnLeScan keeps changing it under
            // LOCKER while a scan runs.
            return mBluetoothDevices;
        }

        /// <summary>
        /// Get Bluetooth Gatt Object
        /// </summary>
        public BluetoothGatt GetBluetoothGatt()
        {
            return mBluetoothGatt;
        }

        /// <summary>
        /// Return the connection state.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                // All three references must be set and service discovery must have completed.
                // mConnected turns true only at the end of OnServicesDiscovered, after the
                // connected callback has run.
                if (mBluetoothManager == null
                    || mBluetoothGatt == null
                    || mBluetoothDevice == null)
                    return false;
                return mConnected;
            }
        }

        /// <summary>
        /// Return the connection state.
        /// </summary>
        public int ConnectionState
        {
            get
            {
                // Asks the system manager for the live GATT state instead of using mConnected. It
                // maps connected to 2, connecting to 1, disconnected to 0 and disconnecting to 3.
                // Anything else, or a missing reference, gives -1.
                if (mBluetoothManager == null
                    || mBluetoothGatt == null
                    || mBluetoothDevice == null)
                    return -1;

                ProfileState state = mBluetoothManager.GetConnectionState(mBluetoothDevice, ProfileType.Gatt);
                switch (state)
                {
                    case ProfileState.Connected:
                        return 2;
                    case ProfileState.Connecting:
                        return 1;
                    case ProfileState.Disconnected:
                        return 0;
                    case ProfileState.Disconnecting:
                        return 3;
                    default:
                        return -1;
                }
            }
        }
        #endregion

        #region Open/Close BLE Hardware in Pairing Process
        /// <summary>
        /// Turning on the Bluetooth adapter, it's an async operation, 
        /// you should register the STATE_CHANGED event for checking the status.
        /// </summary>
        public void ShowEnableBTDialog()
        {
            // IsBtEnabled also refreshes the manager and adapter. The result returns to the
            // activity with ENABLE_BT_REQUEST_ID; this class does not watch for it.
            if (IsBtEnabled() == false && IsAlreadyShowEnableBTDialog == false)
            {
                Intent intent = new Intent(BluetoothAdapter.ActionRequestEnable);
                mParent.StartActivityForResult(intent, ENABLE_BT_REQUEST_ID);
                IsAlreadyShowEnableBTDialog = true;
            }
        }

        /// <summary>
        /// Turning on the Bluetooth adapter, it's an async operation, 
        /// you should register the STATE_CHANGED event for checking the status.
        /// </summary>
        public bool EnableBT()
        {
            // Returns what Adapter.Enable returns, which reports whether the request was started;
            // the state change itself comes later.
            if (mBluetoothManager == null)
            {
                mBluetoothManager = (BluetoothManager)mParent.GetSystemService(Context.BluetoothService);
                if (mBluetoothManager == null)
                {
                    return false;
                }
            }

            mBluetoothAdapter = mBluetoothManager.Adapter;
            if (mBluetoothAdapter == null)
            {
                return false;
            }

            return mBluetoothAdapter.Enable();
        }

        /// <summary>
        /// Turning off the Bluetooth adapter with Asnyc operation,
        /// you should register the STATE_CHANGED event for checking the status.
        /// </summary>
        public bool DisableBT()
        {
            // Same pattern as EnableBT: the result only tells whether the disable request was
            // started.
            if (mBluetoothManager == null)
            {
                mBluetoothManager = (BluetoothManager)mParent.GetSystemService(Context.BluetoothService);
                if (mBluetoothManager == null)
                {
                    return false;
                }
            }

            mBluetoothAdapter = mBluetoothManager.Adapter;
            if (mBluetoothAdapter == null)
            {
                return false;
            }

            return mBluetoothAdapter.Disable();
        }

        /// <summary>
        /// Check the Bluetooth adapter is enabled or not
        /// </summary>
        public bool IsBtEnabled()
        {
            // Refreshes the cached adapter from the manager on each call, then reports the
            // adapter's current enabled flag. Returns false when Bluetooth is absent.
            if (mBluetoothManager == null)
            {
                mBluetoothManager = (BluetoothManager)mParent.GetSystemService(Context.BluetoothService);
                if (mBluetoothManager == null)
                {
                    return false;
                }
            }

            mBluetoothAdapter = mBluetoothManager.Adapter;
            if (mBluetoothAdapter == null)
            {
                return false;
            }

            return mBluetoothAdapter.IsEnabled;
        }
        #endregion

        #region BLE Device Characteristic Property

        /// <summary>
        /// Tests bits 0 to 6 in order and appends the name of each set bit, then cuts at the last
        /// separator. For props 0x12, bits 0x02 and 0x10 give "READ | NOTIFY | ", and the trim
        /// leaves "READ | NOTIFY" followed by a space. A value of zero gives an empty string.
        /// </summary>
        protected string ConvertPropsToString(int props)
        {
            string ret = "";
            int bitmap = 0;
            int result = 0;
            for (int i = 0; i < 7; i++)
            {
                bitmap = 1 << i;
                result = props & bitmap;
                if (result > 0)
                {
                    switch (result)
                    {
                        case 0x00000001: ret += "BROADCAST | "; break;
                        case 0x00000002: ret += "READ | "; break;
                        case 0x00000004: ret += "WRITE_NO_RESPONSE | "; break;
                        case 0x00000008: ret += "WRITE | "; break;
                        case 0x00000010: ret += "NOTIFY | "; break;
                        case 0x00000020: ret += "INDICATE | "; break;
                        case 0x00000040: ret += "SIGNED_WRITE | "; break;
                        case 0x00000080: ret += "EXTENDED_PROPS"; break;
                        default: break;
                    }
                }
            }
            if (ret.EndsWith("| "))
            {
                int pos = ret.LastIndexOf("| ");
                ret = ret.Substring(0, pos);
            }
            return ret;
        }

        #endregion

        #region Raw Value Init / Get

        public void InitReadValue()
        {
            mReadRawValue = null;
        }

        public void InitSettingValue()
        {
            mReadSettingRawValue = null;
            // Clearing the raw value also resets the result to null, so GetSettingResult reports
            // no answer until the next setting reply.
            InitSettingResult();
        }

        public void InitSettingResult()
        {
            mSettingResult = null;
        }

        public void InitLvIdValue()
        {
            mReadLvIdRawValue = null;
        }

        public void InitLvIdCount()
        {
            mLvIdCount = 0;
        }

        public void InitLvDataValue()
        {
            mReadLvDataRawValue = null;
        }

        public void InitGestureValue()
        {
            // The gesture position goes back to NONE together with the raw bytes.
            mGesturePos = GesturePos.NONE;
            mReadGestureValue = null;
        }

        public void InitInfoValue()
        {
            mReadInfoValue = null;
        }

        public void InitLogValue()
        {
            mReadLogValue = null;
        }

        public void InitLogBlocksCount()
        {
            mLogBlocks = 0;
        }

        public void InitRWMemoryValue()
        {
            // Clears the single-value result, the success flag and the per-address map together,
            // so a new read-write exchange starts empty.
            mReadRWMemoryValue = null;
            mRWMemoryIsOK = false;
            mRWMemoryResultValue = 0f;
            mRWMemoryResultValues.Clear();
        }

        /// <summary>
        /// Is Read/Write Memory Ok .
        /// </summary>
        public bool IsReadWriteMemoryOK { get { return mRWMemoryIsOK; } }

        /// <summary>
        /// Read/Write Memory Value .
        /// </summary>
        public float ReadWriteMemoryValue { get { return mRWMemoryResultValue; } }

        /// <summary>
        /// Read/Write Memory Values by address .
        /// </summary>
        public ConcurrentDictionary<int, float> RWMemoryResultValues { get { return mRWMemoryResultValues; } }

        public void InitDTCValue()
        {
            mReadDTCValue = null;
        }

        public void InitDTCBlocksCount()
        {
            mDTCBlocks = 0;
        }

        /// <summary>
        /// These getters return the stored arrays themselves, not copies. ReadDataAwait clones them
        /// before handing them out. The notification handler replaces each array with a new one
        /// rather than changing it in place.
        /// </summary>
        public byte[] GetReadValue()
        {
            return mReadRawValue;
        }

        public byte[] GetSettingValue()
        {
            return mReadSettingRawValue;
        }

        public bool? GetSettingResult()
        {
            return mSettingResult;
        }

        public byte[] GetLvIdValue()
        {
            return mReadLvIdRawValue;
        }

        public int GetLvIdCount()
        {
            return mLvIdCount;
        }

        public byte[] GetLvDataValue()
        {
            return mReadLvDataRawValue;
        }

        public byte[] GetGestureValue()
        {
            return mReadGestureValue;
        }

        public bool GetHardwareValue()
        {
            return mReadHardWareValue;
        }

        public byte[] GetInfoValue()
        {
            return mReadInfoValue;
        }

        public byte[] GetLogValue()
        {
            return mReadLogValue;
        }

        public byte[] GetRWMemoryValue()
        {
            return mReadRWMemoryValue;
        }

        public byte[] GetDTCValue()
        {
            return mReadDTCValue;
        }

        public int GetDTCBlocksCount()
        {
            return mDTCBlocks;
        }

        public int GetLogBlocksCount()
        {
            return mLogBlocks;
        }

        /// <summary>
        /// Buffer the log line and write the buffer to file every DEBUG_COUNT lines.
        /// </summary>
        /// <param name="resultStr">The log line</param>
        protected void SaveLog(string resultStr)
        {
            // Lines are appended under LOCKER. When the shared count reaches DEBUG_COUNT, the
            // count goes to zero and a new thread writes and empties the buffer under the same
            // lock; that call returns without appending its own line. With 1000, calls 1 to 1000
            // buffer lines and call 1001 triggers the write.
            if (DEBUG)
            {
                if (logCount >= DEBUG_COUNT)
                {
                    logCount = 0;
                    new Thread(() =>
                    {
                        lock (LOCKER)
                        {
                            WriteLog(sb);
                            sb.Length = 0;
                        }
                    }).Start();
                    return;
                }
                lock (LOCKER)
                {
                    sb.Append(resultStr + "\r\n");
                }
                logCount++;
            }
        }

        #endregion

        #region BLE Service List

        /// <summary>
        /// Start the service discovery on the connected device
        /// </summary>
        public void StartServicesDiscovery()
        {
            // Skipped while a discovery is pending. The status text is posted before
            // DiscoverServices. The flag is set only when the platform accepts the request, so a
            // refused request can be retried. Results arrive in OnServicesDiscovered.
            if (mBluetoothGatt != null && !IsDiscoverService)
            {
                timestampRecord.PrintDebugWithTimestamp(BleTimestampLogRecord.BleProcessLogStates.START_DISCOVER_SERVICES);
                mParent.RunOnUiThread(new Action(() =>
                {
                    if (tv != null)
                    {
                        tv.Text = "連線成功，開始探索服務 ... \r\n";
                    }

                }));
                if (mBluetoothGatt.DiscoverServices())
                {
                    IsDiscoverService = true;
                }
            }
        }

        /// <summary>
        /// Retrieve a list of supported BLE gatt services on the connected device
        /// </summary>
        public void GetSupportedServices()
        {
            // Rebuilds the service list from the gatt. It walks every characteristic to fill the
            // three device-information fields that are still null, matched by 16-bit assigned
            // number. It also builds a text report of each service and characteristic for the
            // debug log and the bound view. With no gatt, the old list, emptied just above, stays
            // in place.
            if (mBluetoothGattServices != null && mBluetoothGattServices.Count > 0)
                mBluetoothGattServices.Clear();

            // Copies the gatt's services into a new list, so changes to the platform's list do not
            // alter it.
            if (mBluetoothGatt != null)
                mBluetoothGattServices = new List<BluetoothGattService>(mBluetoothGatt.Services);

            if (mBluetoothGattServices == null)
                return;

            string result = "";

            BluetoothGattService service = null;
            List<BluetoothGattCharacteristic> characteristics = new List<BluetoothGattCharacteristic>();

            for (int i = 0; i < mBluetoothGattServices.Count; ++i)
            {
                service = mBluetoothGattServices[i];
                result += "SERVICES " + (i + 1) + ": \r\n";
                result += "UUID : " + service.Uuid;
                result += "\r\n";
                characteristics = new List<BluetoothGattCharacteristic>(service.Characteristics);
                result += "CHAR COUNTS : " + characteristics.Count;
                result += "\r\n";
                int charIndex = 0;
                foreach (BluetoothGattCharacteristic ch in characteristics)
                {
                    // Only null fields are filled, so when several characteristics share a number
                    // the first one found wins.
                    if (SerialNumberCh == null)
                    {
                        if (GetBleUuidAssignNumber(ch.Uuid) == (int)BleUuidAssignNumber.DIS_SerialNumberCh)
                        {
                            SerialNumberCh = ch;
                        }
                    }
                    if (FirmwareRevisionCh == null)
                    {
                        if (GetBleUuidAssignNumber(ch.Uuid) == (int)BleUuidAssignNumber.DIS_FirmwareRevisionCh)
                        {
                            FirmwareRevisionCh = ch;
                        }
                    }
                    if (SoftwareRevisionCh == null)
                    {
                        if (GetBleUuidAssignNumber(ch.Uuid) == (int)BleUuidAssignNumber.DIS_SoftwareRevisionCh)
                        {
                            SoftwareRevisionCh = ch;
                        }
                    }

                    result += "CHAR" + (charIndex + 1) + "\r\n" + "UUID : " + ch.Uuid;
                    result += "\r\n";
                    result += "PERMISSION : " + ch.Permissions;
                    result += "\r\n";
                    result += "PROPS : " + ch.Properties.ToString();
                    result += "\r\n";
                    result += "WRITE_TYPE : " + ch.WriteType;
                    result += "\r\n";
                    charIndex++;
                }
                result += "\r\n";

            }

            Android.Util.Log.Debug(CLASS_NAME, result);
            if (tv != null)
            {
                mParent.RunOnUiThread(new Action(() =>
                {
                    tv.Text = result;
                }));
            }

            // Both stage stamps are logged here, after the report, marking the end of discovery.
            timestampRecord.PrintDebugWithTimestamp(BleTimestampLogRecord.BleProcessLogStates.STOP_DISCOVER_SERVICES);
            timestampRecord.PrintDebugWithTimestamp(BleTimestampLogRecord.BleProcessLogStates.DISCOVER_SERVICES_PERIOD);
        }

        /// <summary>
        /// Get supported BLE gatt services list
        /// </summary>
        public List<BluetoothGattService> GetServices()
        {
            // Returns the shared list, not a copy. GetSupportedServices empties and replaces it on
            // each discovery, so a held list turns empty.
            return mBluetoothGattServices;
        }

        #endregion

        #region Log Write
        /// <summary>
        /// Write the datas to the file of a folder, 
        /// which would be create in the "sdcard" automatically.
        /// </summary>
        /// <param name="datas">The data which will be write down in the file</param>
        protected void WriteLog(string datas)
        {
            // 在sdcard上建立一個ICM_BLE_Log目錄
            SimpleDateFormat sdf = new SimpleDateFormat("yyyy-MM-dd HH-mm-ss");
            // Each call appends to a file in a folder under external storage, creating the folder
            // if it is missing. The file name carries the current time to the second, so two
            // writes within the same second share a file. Text is encoded with Encoding.Default.
            // Only Java file-not-found and I/O errors are caught, and they are printed.
            string dtsPath = Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "LORBEFEN_BLE_Log";
            Java.IO.File fFolderPath = new Java.IO.File(dtsPath);
            if (!fFolderPath.Exists())
            {
                fFolderPath.Mkdirs();
            }
            string fileName = dtsPath + Java.IO.File.Separator + "LorbefenBle_" + sdf.Format(new Java.Util.Date()) + ".xls";
            Java.IO.File FilePath = new Java.IO.File(fileName);
            try
            {
                //儲存到sdcard
                Java.IO.FileOutputStream fos = new Java.IO.FileOutputStream(FilePath, true);
                fos.Write(System.Text.Encoding.Default.GetBytes(datas));
                fos.Flush();
                fos.Close();
            }
            catch (Java.IO.FileNotFoundException e)
            {
                e.PrintStackTrace();
            }
            catch (Java.IO.IOException e)
            {
                e.PrintStackTrace();
            }
        }

        /// <summary>
        /// Write the datas to the file of a folder, 
        /// which would be create in the "sdcard" automatically.
        /// </summary>
        /// <param name="sb">The data buffer which will be write down in the file</param>
        protected void WriteLog(StringBuilder sb)
        {
            // Same file layout as the string overload. SaveLog calls it while holding LOCKER, so
            // the buffer cannot change during ToString.
            if (sb == null)
                return;
            // 在sdcard上建立一個ICM_BLE_Log目錄
            SimpleDateFormat sdf = new SimpleDateFormat("yyyy-MM-dd HH-mm-ss");
            string dtsPath = Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "LORBEFEN_BLE_Log";
            Java.IO.File fFolderPath = new Java.IO.File(dtsPath);
            if (!fFolderPath.Exists())
            {
                fFolderPath.Mkdirs();
            }
            Java.IO.File FilePath = new Java.IO.File(dtsPath + Java.IO.File.Separator + "LorbefenBle_" + sdf.Format(new Date()) + ".xls");

            try
            {
                //儲存到sdcard
                Java.IO.FileOutputStream fos = new Java.IO.FileOutputStream(FilePath, true);
                fos.Write(Encoding.Default.GetBytes(sb.ToString()));
                fos.Flush();
                fos.Close();
            }
            catch (Java.IO.FileNotFoundException e)
            {
                e.PrintStackTrace();
            }
            catch (Java.IO.IOException e)
            {
                e.PrintStackTrace();
            }
        }

        /// <summary>
        /// Set Log Record Count.
        /// </summary>
        /// <param name="count">Record Count</param>
        public void SetLogCount(int count)
        {
            // Sets the shared count that SaveLog compares with DEBUG_COUNT; a value of 1000 or
            // more makes the next SaveLog call flush.
            logCount = count;
        }

        #endregion

        #region Enable/Disable Notify and Indicate Method
        /// <summary>
        /// Same steps as SetNotifyCh(bool) but with the indicate values. It returns true whenever
        /// the gatt and notifyCh exist and ignores the result of WriteDescriptor. The descriptor
        /// must exist on notifyCh.
        /// </summary>
        protected bool SetIndicateCh(bool enableIndicate)
        {
            if (mBluetoothGatt == null || notifyCh == null)
            {
                return false;
            }
            //Subscribe to notifications.
            mBluetoothGatt.SetCharacteristicNotification(notifyCh, enableIndicate);
            BluetoothGattDescriptor descriptor = notifyCh.GetDescriptor(LorbefenUuid.CHARACTERISTIC_UPDATE_NOTIFICATION_DESCRIPTOR_UUID);
            descriptor.SetValue(enableIndicate ? indicateEnableVal : indicateDisableVal);
            mBluetoothGatt.WriteDescriptor(descriptor);
            return true;
        }

        /// <summary>
        /// Enable/Disable datas in notify Gatt Characteristic and in GATT_CHARACTERISTIC_USER_DESCRIPTION Descriptor 
        /// </summary>
        /// <param name="customNotifyCh">Device points to the remote GATT-specific Characteristic</param>
        /// <param name="enableNotify">Enable or Disable Descriptor for Characteristic</param>
        public bool SetNotifyCh(BluetoothGattCharacteristic customNotifyCh, bool enableNotify)
        {
            // Replaces the shared notifyCh; DmMonitorFunction and later toggles then use this
            // characteristic.
            notifyCh = customNotifyCh;
            return SetNotifyCh(enableNotify);
        }

        /// <summary>
        /// Enable/Disable datas in notify Gatt Characteristic and in GATT_CHARACTERISTIC_USER_DESCRIPTION Descriptor 
        /// </summary>
        /// <param name="uuid">Device points to the remote GATT-specific Characteristic</param>
        /// <param name="enableNotify">Enable or Disable Descriptor for Characteristic</param>
        public bool SetNotifyCh(UUID uuid, bool enableNotify)
        {
            // Looks the characteristic up in the service chosen by the last setup. A UUID not in
            // that service leaves notifyCh null, and the call returns false.
            if (mBluetoothSelectedService == null)
            {
                return false;
            }
            notifyCh = mBluetoothSelectedService.GetCharacteristic(uuid);
            return SetNotifyCh(enableNotify);
        }

        /// <summary>
        /// Enable/Disable datas in notify Gatt Characteristic and in GATT_CHARACTERISTIC_USER_DESCRIPTION Descriptor 
        /// </summary>
        /// <param name="uuidStr">Device points to the remote GATT-specific Characteristic</param>
        /// <param name="enableNotify">Enable or Disable Descriptor for Characteristic</param>
        public bool SetNotifyCh(string uuidStr, bool enableNotify)
        {
            if (mBluetoothSelectedService == null)
            {
                return false;
            }
            // UUID.FromString throws on text that is not in UUID form.
            notifyCh = mBluetoothSelectedService.GetCharacteristic(UUID.FromString(uuidStr));
            return SetNotifyCh(enableNotify);
        }

        /// <summary>
        /// Enable/Disable datas in notify Gatt Characteristic and in GATT_CHARACTERISTIC_USER_DESCRIPTION Descriptor 
        /// </summary>
        /// <param name="enableNotify">Enable or Disable Descriptor for Characteristic</param>
        protected bool SetNotifyCh(bool enableNotify)
        {
            // SetCharacteristicNotification enables local delivery, and the descriptor write tells
            // the peripheral to start or stop sending. The return value says whether the
            // descriptor write was queued; its completion is signalled through OnDescriptorWrite.
            if (mBluetoothGatt == null || notifyCh == null)
            {
                return false;
            }
            //Subscribe to notifications.
            mBluetoothGatt.SetCharacteristicNotification(notifyCh, enableNotify);
            BluetoothGattDescriptor descriptor = notifyCh.GetDescriptor(LorbefenUuid.CHARACTERISTIC_UPDATE_NOTIFICATION_DESCRIPTOR_UUID);
            descriptor.SetValue(enableNotify ? notifyEnableVal : notifyDisableVal);
            return mBluetoothGatt.WriteDescriptor(descriptor);
        }
        #endregion

        #region BLE Single Read / Write

        /// <summary>
        /// Read Gesture Gatt Characteristic
        /// </summary>
        public bool ReadGestureCharacteristic()
        {
            // Finds the custom service in the discovered list on first use and keeps it, along
            // with its read characteristic. Nothing in this class clears customService or
            // readGestureCh afterwards. Returns whether the read was queued; OnCharacteristicRead
            // decodes the value.
            if (customService == null)
            {
                if (mBluetoothGatt == null || mBluetoothGattServices == null)
                {
                    isSendAndReadDataInit = false;
                    return false;
                }

                foreach (BluetoothGattService service in mBluetoothGattServices)
                {
                    if (service.Uuid.Equals(LorbefenUuid.CUSTOM_SERVICE_UUID))
                    {
                        customService = service;
                        break;
                    }
                }
            }

            if (customService == null)
            {
                return false;
            }
            if (readGestureCh == null)
            {
                readGestureCh = customService.GetCharacteristic(LorbefenUuid.CUSTOM_READ_UUID);
            }

            if (readGestureCh == null)
            {
                return false;
            }

            if (mBluetoothGatt == null)
            {
                return false;
            }
            return mBluetoothGatt.ReadCharacteristic(readGestureCh);
        }

        /// <summary>
        /// write Test Present Gatt Characteristic
        /// </summary>
        public int WriteTestPresentCharacteristic()
        {
            // Returns -100 when the service or characteristic is missing, else the
            // WriteDataByTestPresent result: 1 once a write is accepted, or -100 after its 1000 ms
            // retry window. It repoints the shared writeCh at this characteristic with no-response
            // writes.
            int ret = -100;
            if (customService == null)
            {
                if (mBluetoothGatt == null || mBluetoothGattServices == null)
                {
                    isSendAndReadDataInit = false;
                    return ret;
                }

                foreach (BluetoothGattService service in mBluetoothGattServices)
                {
                    if (service.Uuid.Equals(LorbefenUuid.CUSTOM_SERVICE_UUID))
                    {
                        customService = service;
                        break;
                    }
                }
            }

            if (customService == null)
            {
                return ret;
            }
            if (writeTestPresentCh == null)
            {
                writeTestPresentCh = customService.GetCharacteristic(LorbefenUuid.CUSTOM_WRITE_UUID);
            }

            if (writeTestPresentCh == null)
            {
                return ret;
            }

            writeCh = writeTestPresentCh;
            writeCh.WriteType = GattWriteType.NoResponse;


            return WriteDataByTestPresent(CustomTestPresentCmd);
        }


        /// <summary>
        /// Services are matched by exact text, so the UUID string must match Java's UUID.toString
        /// form. The selected service is cleared first, so a failed search leaves none selected.
        /// Notifications are turned on without waiting for the descriptor write. A missing
        /// characteristic returns false without changing isSendAndReadDataInit.
        /// </summary>
        protected bool InitSendAndReadData(string serviceUUID, string writeChUUID, string notifyChUUID)
        {
            mBluetoothSelectedService = null;
            if (serviceUUID.Equals("") || writeChUUID.Equals("") || notifyChUUID.Equals("")
                || mBluetoothGatt == null || mBluetoothGattServices == null)
            {
                isSendAndReadDataInit = false;
                return false;
            }

            foreach (BluetoothGattService service in mBluetoothGattServices)
            {
                if (service.Uuid.ToString().Equals(serviceUUID))
                {
                    mBluetoothSelectedService = service;
                    break;
                }
            }


            if (mBluetoothSelectedService == null)
            {
                isSendAndReadDataInit = false;
                return false;
            }

            writeCh = mBluetoothSelectedService.GetCharacteristic(UUID.FromString(writeChUUID));
            notifyCh = mBluetoothSelectedService.GetCharacteristic(UUID.FromString(notifyChUUID));

            if (writeCh == null || notifyCh == null)
            {
                return false;
            }

            writeCh.WriteType = GattWriteType.NoResponse;

            //開啟通知
            SetNotifyCh(true);

            isSendAndReadDataInit = true;

            return true;
        }

        /// <summary>
        /// Creates the command protocol once, bound to this wrapper; later calls keep the existing
        /// object.
        /// </summary>
        private void InitProtocol()
        {
            if (CommandProtocol == null)
            {
                CommandProtocol = new CommandProtocol(this, "f800", "f801", "f802");
            }
        }

        public void InitNotificationEnabledList()
        {
            // CommandProtocol must exist before its read UUID is used as a key. TryAdd keeps an
            // entry that is already present, so a repeated call does not reset state.
            InitProtocol();

            notificationEnabledList.TryAdd(LorbefenUuid.DM_ITEM_MULTIPLE_BLOCK_RECV.ToString(), false);
            notificationEnabledList.TryAdd(LorbefenUuid.DM_RECV_UUID.ToString(), false);
            notificationEnabledList.TryAdd(LorbefenUuid.DTC_MULTIPLE_BLOCK_RECV_UUID.ToString(), false);
            notificationEnabledList.TryAdd(LorbefenUuid.INFO_RECV_UUID.ToString(), false);
            notificationEnabledList.TryAdd(LorbefenUuid.LOG_MULTIPLE_BLOCK_RECV_UUID.ToString(), false);
            notificationEnabledList.TryAdd(LorbefenUuid.RW_RECV_UUID.ToString(), false);
            notificationEnabledList.TryAdd(LorbefenUuid.SETTING_RECV_UUID.ToString(), false);
            notificationEnabledList.TryAdd(CommandProtocol.ReadUuid.ToString(), false);
            notificationEnabledList.TryAdd(LorbefenUuid.ECU_EXIST_CHECK_READ_UUID.ToString(), false);
        }

        private void ResetNotificationEnabledList()
        {
            // Called on disconnect, so the next setup for each characteristic writes its
            // descriptor again on the new connection.
            foreach (var key in notificationEnabledList.Keys)
            {
                notificationEnabledList[key] = false;
            }
        }

        protected bool InitSendAndReadData(UUID serviceUUID, UUID writeChUUID, UUID notifyChUUID)
        {
            // Setup used by Setting. A null write UUID keeps the previous writeCh. A notify UUID
            // with no key in notificationEnabledList, or a key already true, returns true with no
            // descriptor write. Otherwise notifications are enabled and this thread waits up to
            // DescriptorWriteTimeoutMilliSec for OnDescriptorWrite. On timeout it returns false
            // and the key stays false, so the next Setting tries again.
            mBluetoothSelectedService = null;
            // Cleared before the wait, so an earlier descriptor completion is not taken for this
            // one.
            IsDescriptorWriteOk = false;
            // At least one of the write and notify UUIDs must be given.
            if (serviceUUID == null || (writeChUUID == null && notifyChUUID == null)
                || mBluetoothGatt == null || mBluetoothGattServices == null)
            {
                isSendAndReadDataInit = false;
                return false;
            }

            foreach (BluetoothGattService service in mBluetoothGattServices)
            {
                if (service.Uuid.Equals(serviceUUID))
                {
                    mBluetoothSelectedService = service;
                    break;
                }
            }

            if (mBluetoothSelectedService == null)
            {
                isSendAndReadDataInit = false;
                return false;
            }

            if (writeChUUID != null)
            {
                writeCh = mBluetoothSelectedService.GetCharacteristic(writeChUUID);
            }
            if (notifyChUUID == null)
            {
                // Write only (test present): no notification to enable.
                if (writeCh != null) writeCh.WriteType = GattWriteType.NoResponse;
                // isSendAndReadDataInit is left unchanged on this write-only path.
                return writeCh != null;
            }
            notifyCh = mBluetoothSelectedService.GetCharacteristic(notifyChUUID);

            if (notifyCh == null)
            {
                return false;
            }

            if (writeCh != null)
            {
                writeCh.WriteType = GattWriteType.NoResponse;
            }
            // Keys are UUID strings as produced by UUID.toString.
            if (!notificationEnabledList.ContainsKey(notifyChUUID.ToString())) return true;
            if (notificationEnabledList[notifyChUUID.ToString()]) return true;

            //開啟通知
            SetNotifyCh(true);

            //Wait For Notify is OK.
            long start = Environment.TickCount;
            // The wait ends on any descriptor write completion, whatever its status.
            while (true)
            {
                if (IsDescriptorWriteOk)
                {
                    break;
                }
                else
                {
                    if (Environment.TickCount - start > DescriptorWriteTimeoutMilliSec)
                    {
                        return false;
                    }
                }
                Thread.Sleep(1);
            }
            if (notificationEnabledList.ContainsKey(notifyChUUID.ToString()))
            {
                notificationEnabledList[notifyChUUID.ToString()] = true;
            }
            isSendAndReadDataInit = true;

            return true;
        }

        public override void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status)
        {
            // Sets the flag for every descriptor write, whatever the status or descriptor, which
            // ends the wait in the UUID-based setup.
            base.OnDescriptorWrite(gatt, descriptor, status);
            IsDescriptorWriteOk = true;
        }

        /// <summary>
        /// Write BLE Gatt Characteristic.
        /// </summary>
        /// <param name="serviceUUID">Service UUID</param>
        /// <param name="writeChUUID">Write Characteristic UUID</param>
        /// <param name="notifyChUUID">Notify(Read) Characteristic UUID</param>
        public void WriteData(string serviceUUID, string writeChUUID, string notifyChUUID, byte[] cmd)
        {
            // Runs setup only while isSendAndReadDataInit is false. After that the UUID arguments
            // are ignored and the current writeCh is used. The single pass retries
            // WriteCharacteristic every 10 ms while the stack refuses it, and returns silently
            // once writeTimeoutMillisec has passed, so the caller gets no result.
            if (isSendAndReadDataInit == false)
            {
                if (InitSendAndReadData(serviceUUID, writeChUUID, notifyChUUID) == false)
                {
                    return;
                }
                else
                {
                    readOk = true;
                }
            }
            writeCh.SetValue(cmd);
            long start = Environment.TickCount;
            for (int i = 0; (i < 1); ++i)
            {
                while (!mBluetoothGatt.WriteCharacteristic(writeCh))
                {
                    try
                    {
                        Thread.Sleep(10);
                    }
                    catch (InterruptedException e)
                    {
                        e.PrintStackTrace();
                    }
                    if (Environment.TickCount - start > writeTimeoutMillisec)
                        return;
                }
            }

        }

        /// <summary>
        /// Write BLE Gatt Characteristic.
        /// </summary>
        /// <param name="serviceUUID">Service UUID</param>
        /// <param name="writeChUUID">Write Characteristic UUID</param>
        /// <param name="notifyChUUID">Notify(Read) Characteristic UUID</param>
        public void WriteData(string serviceUUID, string writeChUUID, string notifyChUUID, byte[] cmd, int writeTimes)
        {
            // Each of the writeTimes writes is retried in 1 ms steps, but the timeout counts from
            // before the first one. With 300 ms, all repetitions must be accepted within 300 ms in
            // total. Zero or fewer writes nothing.
            if (isSendAndReadDataInit == false)
            {
                if (InitSendAndReadData(serviceUUID, writeChUUID, notifyChUUID) == false)
                {
                    return;
                }
                else
                {
                    readOk = true;
                }
            }
            writeCh.SetValue(cmd);
            long start = Environment.TickCount;
            for (int i = 0; (i < writeTimes); ++i)
            {
                while (!mBluetoothGatt.WriteCharacteristic(writeCh))
                {
                    try
                    {
                        Thread.Sleep(1);
                    }
                    catch (InterruptedException e)
                    {
                        e.PrintStackTrace();
                    }
                    if (Environment.TickCount - start > writeTimeoutMillisec)
                        return;
                }
            }

        }

        /// <summary>
        /// Write BLE Gatt Characteristic.
        /// </summary>
        /// <param name="cmd">Command</param>
        public void WriteData(byte[] cmd)
        {
            // Needs writeCh from an earlier setup and a live gatt. Retries the write in 1 ms steps
            // until it is accepted or writeTimeoutMillisec passes, and reports no result.
            if (writeCh == null)
            {
                return;
            }
            writeCh.SetValue(cmd);
            long start = Environment.TickCount;
            for (int i = 0; (i < 1); ++i)
            {
                while (!mBluetoothGatt.WriteCharacteristic(writeCh))
                {
                    try
                    {
                        Thread.Sleep(1);
                    }
                    catch (InterruptedException e)
                    {
                        e.PrintStackTrace();
                    }
                    if (Environment.TickCount - start > writeTimeoutMillisec)
                        return;
                }
            }

        }

        /// <summary>
        /// Write BLE Gatt Characteristic.
        /// </summary>
        /// <param name="cmd">Command</param>
        /// <param name="writeTimes">Write times</param>
        public void WriteData(byte[] cmd, int writeTimes)
        {
            // Like the overload above, but writes the same value writeTimes times within one
            // shared timeout window.
            if (writeCh == null)
            {
                return;
            }
            writeCh.SetValue(cmd);
            long start = Environment.TickCount;
            for (int i = 0; (i < writeTimes); ++i)
            {
                while (!mBluetoothGatt.WriteCharacteristic(writeCh))
                {
                    try
                    {
                        Thread.Sleep(1);
                    }
                    catch (InterruptedException e)
                    {
                        e.PrintStackTrace();
                    }
                    if (Environment.TickCount - start > writeTimeoutMillisec)
                        return;
                }
            }

        }

        /// <summary>
        /// Service/Characteristic Init from BLE Preripherals.
        /// </summary>
        /// <param name="protocolType">Selected BLE Protocol</param>
        public bool Setting(ProtocolType protocolType)
        {
            // The protocol type is stored before setup, so even when setup fails, later sends
            // clear and wait on that protocol's reply slot. Each type maps to a service, a write
            // characteristic and a notify characteristic. CUSTOM_AND_GESTURE and ECU_EXIST_CHECK
            // have no write side, and TEST_PRESENT has no notify side. Unknown types return false.
            mProtocolType = protocolType;
            switch (protocolType)
            {
                case ProtocolType.DATA_MONITOR_ITEM:

                    return SettingUuid(LorbefenUuid.DM_ITEM_SERVICE_UUID, LorbefenUuid.DM_ITEM_MULTIPLE_BLOCK_SEND, LorbefenUuid.DM_ITEM_MULTIPLE_BLOCK_RECV);

                case ProtocolType.DATA_MONITOR:

                    return SettingUuid(LorbefenUuid.DM_SERVICE_UUID, LorbefenUuid.DM_SEND_UUID, LorbefenUuid.DM_RECV_UUID);

                case ProtocolType.INFO:

                    return SettingUuid(LorbefenUuid.INFO_SERVICE_UUID, LorbefenUuid.INFO_SEND_UUID, LorbefenUuid.INFO_RECV_UUID);

                case ProtocolType.DTC:

                    return SettingUuid(LorbefenUuid.DTC_SERVICE_UUID, LorbefenUuid.DTC_MULTIPLE_BLOCK_SEND_UUID, LorbefenUuid.DTC_MULTIPLE_BLOCK_RECV_UUID);
                case ProtocolType.SETTING:

                    return SettingUuid(LorbefenUuid.SETTING_SERVICE_UUID, LorbefenUuid.SETTING_SEND_UUID, LorbefenUuid.SETTING_RECV_UUID);

                case ProtocolType.LOG:

                    return SettingUuid(LorbefenUuid.LOG_SERVICE_UUID, LorbefenUuid.LOG_MULTIPLE_BLOCK_SEND_UUID, LorbefenUuid.LOG_MULTIPLE_BLOCK_RECV_UUID);

                case ProtocolType.READ_WRITE_MEMORY:

                    return SettingUuid(LorbefenUuid.RW_SERVICE_UUID, LorbefenUuid.RW_SEND_UUID, LorbefenUuid.RW_RECV_UUID);
                case ProtocolType.CUSTOM_AND_GESTURE:

                    return SettingUuid(LorbefenUuid.CUSTOM_SERVICE_UUID, null, LorbefenUuid.CUSTOM_READ_UUID);

                case ProtocolType.TEST_PRESENT:

                    return SettingUuid(LorbefenUuid.CUSTOM_SERVICE_UUID, LorbefenUuid.CUSTOM_WRITE_UUID, null);

                case ProtocolType.COMMAND:
                    // The constructors create CommandProtocol, so its UUIDs are available here.
                    return SettingUuid(CommandProtocol.ServiceUuid, CommandProtocol.WriteUuid, CommandProtocol.ReadUuid);
                case ProtocolType.ECU_EXIST_CHECK:
                    return SettingUuid(LorbefenUuid.ECU_EXIST_CHECK_SERVICE_UUID, null, LorbefenUuid.ECU_EXIST_CHECK_READ_UUID);
                default:
                    break;
            }

            return false;
        }


        protected bool SettingUuid(string serviceUUID, string writeChUUID, string notifyChUUID)
        {
            return InitSendAndReadData(serviceUUID, writeChUUID, notifyChUUID);
        }

        protected bool SettingUuid(UUID serviceUUID, UUID writeChUUID, UUID notifyChUUID)
        {
            return InitSendAndReadData(serviceUUID, writeChUUID, notifyChUUID);
        }

        protected void InitRawValue()
        {
            // Clears only the current protocol's reply slot before a send, so the wait that
            // follows sees only replies that arrive after this point. CUSTOM_AND_GESTURE,
            // TEST_PRESENT and ECU_EXIST_CHECK have no branch here and keep whatever their slots
            // hold.
            if (mProtocolType == ProtocolType.SETTING)
            {
                InitSettingValue();
            }
            else if (mProtocolType == ProtocolType.DATA_MONITOR_ITEM)
            {
                InitLvIdValue();
                InitLvIdCount();
            }
            else if (mProtocolType == ProtocolType.DATA_MONITOR)
            {
                InitLvDataValue();
            }
            else if (mProtocolType == ProtocolType.INFO)
            {
                InitInfoValue();
            }
            else if (mProtocolType == ProtocolType.LOG)
            {
                InitLogValue();
            }
            else if (mProtocolType == ProtocolType.READ_WRITE_MEMORY)
            {
                InitRWMemoryValue();
            }
            else if (mProtocolType == ProtocolType.DTC)
            {
                InitDTCValue();
            }
            else if (mProtocolType == ProtocolType.COMMAND)
            {
                CommandProtocol.InitReadValue();
            }
        }

        /// <summary>
        /// Send BLE Command and Get Response info
        /// </summary>
        public int SendAndReadData(byte[] cmd)
        {
            // Returns -1 for a null command or writeCh, or when the stack refuses the write until
            // writeTimeoutMillisec. Otherwise it polls every 1 ms under BLE_OP_LOCKER for the
            // current protocol's reply and returns its length, or 0 after readTimeoutMillisec. LOG
            // and READ_WRITE_MEMORY have no branch here and always end with 0 after the full wait;
            // SendAndReadDataAsync handles them.
            if (writeCh == null || cmd == null)
            {
                return -1;
            }
            InitRawValue();

            writeCh.SetValue(cmd);
            // Stored before the write, so the notification handler already sees this command when
            // the reply comes.
            mCurrentCmd = cmd;
            long start = Environment.TickCount;
            while (!mBluetoothGatt.WriteCharacteristic(writeCh))
            {
                try
                {
                    Thread.Sleep(1);
                }
                catch (InterruptedException e)
                {
                    e.PrintStackTrace();
                }

                if (Environment.TickCount - start > writeTimeoutMillisec)
                    return -1;
            }

            recvLen = 0;
            start = Environment.TickCount;
            while (true)
            {
                lock (BLE_OP_LOCKER)
                {
                    if (mProtocolType == ProtocolType.SETTING)
                    {
                        // A setting reply counts only when its first byte is 1. With any other
                        // first byte the wait times out and returns 0.
                        if (GetSettingValue() != null
                            && GetSettingValue()[0] == 1)
                        {
                            recvLen = GetSettingValue().Length;
                            return recvLen;
                        }
                    }
                    else if (mProtocolType == ProtocolType.DATA_MONITOR_ITEM)
                    {
                        if (GetLvIdValue() != null && GetLvIdValue() != null)
                        {
                            // The count is taken from the reply's first byte; for a one-byte reply
                            // this equals what the notification handler stored.
                            mLvIdCount = GetLvIdValue()[0];
                            recvLen = GetLvIdValue().Length;
                            return recvLen;
                        }
                    }
                    else if (mProtocolType == ProtocolType.DATA_MONITOR)
                    {
                        // Called on every poll pass, not just once, so the unpacker is set to this
                        // command repeatedly until the reply arrives.
                        lvUnpacker.Setting(cmd);
                        if (GetLvDataValue() != null)
                        {
                            recvLen = GetLvDataValue().Length;
                            return recvLen;
                        }
                    }
                    else if (mProtocolType == ProtocolType.INFO)
                    {
                        if (GetInfoValue() != null)
                        {
                            recvLen = GetInfoValue().Length;
                            return recvLen;
                        }
                    }
                    else if (mProtocolType == ProtocolType.DTC)
                    {
                        if (GetDTCValue() != null)
                        {
                            recvLen = GetDTCValue().Length;
                            return recvLen;
                        }
                    }
                    else if (mProtocolType == ProtocolType.CUSTOM_AND_GESTURE)
                    {
                        if (GetGestureValue() != null)
                        {
                            recvLen = GetGestureValue().Length;
                            return recvLen;
                        }
                    }
                    else if (mProtocolType == ProtocolType.COMMAND)
                    {
                        if (CommandProtocol.ReadValue != null)
                        {
                            recvLen = CommandProtocol.ReadValue.Length;
                            return recvLen;
                        }
                    }
                }
                try
                {
                    Thread.Sleep(1);
                }
                catch (InterruptedException e)
                {
                    e.PrintStackTrace();
                }
                if (Environment.TickCount - start > readTimeoutMillisec)
                    break;
            }
            try
            {
                Thread.Sleep(1);
            }
            catch (InterruptedException e)
            {
                e.PrintStackTrace();
            }
            // recvLen is 0 here, because a reply returns from inside the loop.
            return recvLen;
        }

        /// <summary>
        /// Send BLE Command and Get Response info Async.
        /// </summary>
        public async Task<int> SendDataAsync(byte[] cmd)
        {
            // Writes without waiting for a reply. Returns 1 when OnCharacteristicWrite confirms
            // within the timeout, and -100 otherwise.
            return await WriteDataAsync(cmd);
        }

        /// <summary>
        /// Send BLE Command and Get Response info Async.
        /// </summary>
        public async Task<byte[]> SendAndReadDataAsync(byte[] cmd)
        {
            // Returns null for a null command or writeCh, or when WriteDataAsync gives -100.
            // Otherwise it returns a copy of the reply from ReadDataAwait, or null after
            // readTimeoutMillisec. The slot is cleared before the write, so a reply arriving
            // before the read starts still counts.
            if (writeCh == null || cmd == null)
            {
                return null;
            }
            InitRawValue();

            mCurrentCmd = cmd;

            //讀寫
            recvLen = await WriteDataAsync(cmd);

            if (recvLen < 0)
            {
                return null;
            }

            recvLen = 0;
            try
            {
                Thread.Sleep(1);
            }
            catch (InterruptedException e)
            {
                e.PrintStackTrace();
            }

            return await ReadDataAsync(cmd);
        }

        private async Task<int> WriteDataAsync(byte[] cmd)
        {
            return await Task.Run(() => WriteDataAwait(cmd));
        }
        private int WriteDataByTestPresent(byte[] cmd)
        {
            // Does not wait for a write callback. Returns 1 as soon as the stack accepts the
            // write, retrying in 1 ms steps for up to writeTestPresentTimeout, then returns -100.
            // The do-while makes one attempt even with a zero timeout.
            long start = Environment.TickCount;

            writeCh.SetValue(cmd);

            do
            {
                if (mBluetoothGatt.WriteCharacteristic(writeCh))
                {
                    return 1;
                }

                try
                {
                    Thread.Sleep(1);
                }
                catch (InterruptedException e)
                {
                    e.PrintStackTrace();
                }
            } while (Environment.TickCount - start <= writeTestPresentTimeout);

            return -100;
        }
        private int WriteDataAwait(byte[] cmd)
        {
            // Two phases, each with its own writeTimeoutMillisec window. First it retries until
            // the stack accepts the write, then it waits for OnCharacteristicWrite to set
            // isWriteOk. With 300 ms, the call can take about 600 ms before returning -100.
            // isWriteOk is not tied to a characteristic, so any successful write callback in the
            // second window counts.
            long start = Environment.TickCount;

            // Cleared before the write, so an acknowledgement of an earlier write is not counted.
            isWriteOk = false;
            writeCh.SetValue(cmd);
            //寫入
            while (true)
            {
                if (mBluetoothGatt.WriteCharacteristic(writeCh))
                {
                    break;
                }

                //超時
                if (Environment.TickCount - start > writeTimeoutMillisec)
                {
                    return -100;
                }

                try
                {
                    Thread.Sleep(1);
                }
                catch (InterruptedException e)
                {
                    e.PrintStackTrace();
                }
            }

            //等待回應
            start = Environment.TickCount;
            do
            {
                if (isWriteOk)
                {
                    return 1;
                }

                try
                {
                    Thread.Sleep(1);
                }
                catch (InterruptedException e)
                {
                    e.PrintStackTrace();
                }
            } while (Environment.TickCount - start <= writeTimeoutMillisec);

            return -100;
        }

        private async Task<byte[]> ReadDataAsync(byte[] cmd)
        {
            return await Task.Run(() => ReadDataAwait(cmd));
        }

        private byte[] ReadDataAwait(byte[] cmd)
        {
            // Polls every 1 ms under BLE_OP_LOCKER until the current protocol's slot holds a
            // reply, then returns a clone that later notifications cannot change. Returns null
            // after readTimeoutMillisec. TEST_PRESENT and ECU_EXIST_CHECK have no branch here and
            // always end with null.
            long start = Environment.TickCount;

            isReadOk = false;
            do
            {
                lock (BLE_OP_LOCKER)
                {
                    if (mProtocolType == ProtocolType.SETTING && GetSettingValue() != null && GetSettingValue()[0] == 1)
                    {
                        return GetSettingValue().Clone() as byte[];
                    }
                    else if (mProtocolType == ProtocolType.DATA_MONITOR_ITEM && GetLvIdValue() != null && GetLvIdValue() != null)
                    {
                        mLvIdCount = GetLvIdValue()[0];
                        return GetLvIdValue().Clone() as byte[];
                    }
                    else if (mProtocolType == ProtocolType.DATA_MONITOR)
                    {
                        lvUnpacker.Setting(cmd);
                        if (GetLvDataValue() != null)
                        {
                            // Start has no effect on a running stopwatch, so this arms the DM
                            // monitor only on the first live-data reply or after a stop.
                            dmMonitorStopwatch.Start();
                            Android.Util.Log.Debug(CLASS_NAME, "############ DmMonitorStopwatch Start");
                            return GetLvDataValue().Clone() as byte[];
                        }
                    }
                    else if (mProtocolType == ProtocolType.INFO && GetInfoValue() != null)
                    {
                        return GetInfoValue().Clone() as byte[];
                    }
                    else if (mProtocolType == ProtocolType.DTC && GetDTCValue() != null)
                    {
                        return GetDTCValue().Clone() as byte[];
                    }
                    else if (mProtocolType == ProtocolType.CUSTOM_AND_GESTURE && GetGestureValue() != null)
                    {
                        return GetGestureValue().Clone() as byte[];
                    }
                    else if (mProtocolType == ProtocolType.READ_WRITE_MEMORY && GetRWMemoryValue() != null)
                    {
                        return GetRWMemoryValue().Clone() as byte[];
                    }
                    else if (mProtocolType == ProtocolType.LOG && GetLogValue() != null)
                    {
                        return GetLogValue().Clone() as byte[];
                    }
                    else if (mProtocolType == ProtocolType.COMMAND)
                    {
                        if (CommandProtocol.ReadValue != null)
                        {
                            return CommandProtocol.ReadValue.Clone() as byte[];
                        }
                    }
                }
                try
                {
                    Thread.Sleep(1);
                }
                catch (InterruptedException e)
                {
                    e.PrintStackTrace();
                }
            } while (Environment.TickCount - start <= readTimeoutMillisec);

            return null;
        }

        private int SendAndReadData(string serviceUUID, string writeChUUID, string notifyChUUID, byte[] cmd)
        {
            // Runs no setup; it writes to the current writeCh. A reply matches when both arrays
            // are longer than 3 bytes and the reply's third byte equals the command's third byte
            // plus 0x40; a command with 0x22 there is answered by 0x62. When that byte is 0xC0 or
            // more, the sum exceeds 255 and no reply can match. Returns -1 on bad input or a
            // refused write, the reply length on a match, and 0 on timeout.
            if (serviceUUID.Equals("") || writeChUUID.Equals("") || notifyChUUID.Equals("")
                || mBluetoothGatt == null || mBluetoothGattServices == null)
            {
                return -1;
            }
            writeCh.SetValue(cmd);
            mCurrentCmd = cmd;
            long start = Environment.TickCount;
            while (!mBluetoothGatt.WriteCharacteristic(writeCh))
            {
                try
                {
                    Thread.Sleep(1);
                }
                catch (InterruptedException e)
                {
                    e.PrintStackTrace();
                }
                if (Environment.TickCount - start > writeTimeoutMillisec)
                    return -1;
            }
            recvLen = 0;
            start = Environment.TickCount;
            while (true)
            {
                lock (BLE_OP_LOCKER)
                {
                    if (mReadRawValue != null && cmd != null && mReadRawValue.Length > 3 && cmd.Length > 3 && mReadRawValue[2] == cmd[2] + 0x40)
                    {
                        recvLen = mReadRawValue.Length;
                        return recvLen;
                    }
                }
                try
                {
                    Thread.Sleep(1);
                }
                catch (InterruptedException e)
                {
                    e.PrintStackTrace();
                }

                if (Environment.TickCount - start > readTimeoutMillisec)
                    break;
            }
            try
            {
                Thread.Sleep(1);
            }
            catch (InterruptedException e)
            {
                e.PrintStackTrace();
            }
            return recvLen;
        }

        #endregion

        #region Override BluetoothGattCallback and BluetoothAdapter.ILeScanCallback
        /// <summary>
        /// Notify的回呼函數。
        /// </summary>
        public override void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
        {
            // ElapsedRealtime counts milliseconds since boot, so the formatted date is
            // boot-relative, not wall-clock time.
            long elapsedRealtimeMillis = SystemClock.ElapsedRealtime();
            Java.Util.Date now = new Java.Util.Date(elapsedRealtimeMillis);
            Android.Util.Log.Debug(CLASS_NAME, "Notify Callback Time : " + dateFormat.Format(now) + " ,Timestamp:" + elapsedRealtimeMillis);

            // The whole handler runs under BLE_OP_LOCKER, so pollers see each slot only after it
            // is fully assigned. The early returns in the live-data, log, memory and DTC branches,
            // taken when no command has been sent, also skip CommandProtocol.ReadValueProcess at
            // the end. The return after the final log block skips it too.
            lock (BLE_OP_LOCKER)
            {

                // Snapshot of the last command taken under the lock, so the branches below all
                // decide on one value.
                byte[] sendCmd = null;
                if (mCurrentCmd != null)
                {
                    sendCmd = mCurrentCmd.Clone() as byte[];
                }

                // Stored for every characteristic; only the private string-based SendAndReadData
                // uses it.
                mReadRawValue = characteristic.GetValue().Clone() as byte[];

                if (characteristic.Uuid.Equals(LorbefenUuid.SETTING_RECV_UUID))
                {
                    mReadSettingRawValue = characteristic.GetValue().Clone() as byte[];
                    if (mReadSettingRawValue != null)
                    {
                        if (mReadSettingRawValue.Length >= 1)
                        {
                            mSettingResult = (mReadSettingRawValue[0] == 1 ? true : false);
                        }
                        Android.Util.Log.Debug(CLASS_NAME, "SETTING RESULT : " + mSettingResult);
                    }


                }
                else if (characteristic.Uuid.Equals(LorbefenUuid.DM_ITEM_MULTIPLE_BLOCK_RECV))
                {
                    mReadLvIdRawValue = characteristic.GetValue().Clone() as byte[];
                    // A one-byte reply is the item count. Longer replies are item data fed to
                    // lvUnpacker, which must be bound.
                    if (mReadLvIdRawValue.Length == 1)
                    {
                        mLvIdCount = mReadLvIdRawValue[0];
                    }
                    if (mReadLvIdRawValue != null && mReadLvIdRawValue.Length > 1)
                    {
                        lvUnpacker.Add(mReadLvIdRawValue);
                        Android.Util.Log.Debug(CLASS_NAME, "mReadLvIdRawValue = " + BitConverter.ToString(mReadLvIdRawValue));
                    }

                }
                else if (characteristic.Uuid.Equals(LorbefenUuid.DM_RECV_UUID))
                {
                    if (sendCmd == null)
                    {
                        return;
                    }

                    if (sendCmd != null)
                    {
                        // After the command FF FF the monitor stopwatch is halted, so
                        // DmMonitorFunction stays quiet. Any other last command restarts it,
                        // marking live data as fresh.
                        if (sendCmd.Length == 2 && sendCmd[0] == 0xFF && sendCmd[1] == 0xFF)
                        {
                            dmMonitorStopwatch.Stop();
                            Android.Util.Log.Debug(CLASS_NAME, "############ DmMonitorStopwatch Stop");
                        }
                        else
                        {
                            dmMonitorStopwatch.Restart();
                            Android.Util.Log.Debug(CLASS_NAME, "############ DmMonitorStopwatch Restart");
                        }
                    }

                    // With no command sent, the handler has already returned before the live-data
                    // value is stored.
                    mReadLvDataRawValue = characteristic.GetValue().Clone() as byte[];
                    if (mReadLvDataRawValue != null)
                    {
                        lvUnpacker.Unpack(mReadLvDataRawValue);
                        string show;
                        if (gatt != null)
                        {
                            // The live profile state is only logged here; the result is not used
                            // further.
                            ProfileState state = mBluetoothManager.GetConnectionState(mBluetoothDevice, ProfileType.Gatt);
                            string ret = "";
                            switch (state)
                            {
                                case ProfileState.Connected:
                                    ret = "ProfileState.Connected";
                                    break;
                                case ProfileState.Connecting:
                                    ret = "ProfileState.Connecting";
                                    break;
                                case ProfileState.Disconnected:
                                    ret = "ProfileState.Disconnected";
                                    break;
                                case ProfileState.Disconnecting:
                                    ret = "ProfileState.Disconnecting";
                                    break;
                                default:
                                    break;
                            }
                            Android.Util.Log.Debug(CLASS_NAME, "Gatt OnCharacteristicChanged State : " + ret);
                        }
                        show = lvUnpacker.ShowData();
                        if (GetLvDataAction != null)
                        {
                            // The callback gets a separate dictionary filled from the unpacker's
                            // values, so later notifications do not change what it received.
                            GetLvDataAction(new ConcurrentDictionary<int, float>(lvUnpacker.Values));
                        }
                        if (mReadLvDataRawValue != null)
                        {
                            Android.Util.Log.Debug(CLASS_NAME, "mReadLvDataRawValue = " + BitConverter.ToString(mReadLvDataRawValue));
                        }
                        Android.Util.Log.Debug(CLASS_NAME, "Output : " + show);
                    }
                }
                else if (characteristic.Uuid.Equals(LorbefenUuid.CUSTOM_READ_UUID))
                {
                    mReadGestureValue = characteristic.GetValue().Clone() as byte[];
                    // Only a one-byte value is decoded: 1 is LEFT, 2 is RIGHT, and 0 or any other
                    // value is NONE. The position is also copied to lvUnpacker.
                    if (mReadGestureValue != null && mReadGestureValue.Length == 1)
                    {
                        switch (mReadGestureValue[0])
                        {
                            case 0x00:
                                mGesturePos = GesturePos.NONE;
                                break;
                            case 0x01:
                                mGesturePos = GesturePos.LEFT;
                                break;
                            case 0x02:
                                mGesturePos = GesturePos.RIGHT;
                                break;
                            default:
                                mGesturePos = GesturePos.NONE;
                                break;
                        }
                        lvUnpacker.GesturePosValue = mGesturePos;
                    }
                }
                else if (characteristic.Uuid.Equals(LorbefenUuid.INFO_RECV_UUID))
                {
                    // Decoded as ASCII, so bytes above 127 become question marks. It is shown as
                    // hex plus text when a view is bound.
                    mReadInfoValue = characteristic.GetValue().Clone() as byte[];
                    if (mReadInfoValue != null)
                    {
                        string result = Encoding.ASCII.GetString(mReadInfoValue);
                        Android.Util.Log.Debug(CLASS_NAME, "mReadInfoDataRawValue = " + BitConverter.ToString(mReadInfoValue));
                        Android.Util.Log.Debug(CLASS_NAME, "Output : " + result);
                        if (mParent != null && tv != null)
                        {
                            mParent.RunOnUiThread(new Action(() =>
                            {
                                tv.Text = BitConverter.ToString(mReadInfoValue) + "\r\n" + result;
                            }));
                        }
                    }
                }
                else if (characteristic.Uuid.Equals(LorbefenUuid.LOG_MULTIPLE_BLOCK_RECV_UUID))
                {
                    // The value is stored before the no-command check, so it is kept even when the
                    // handler then returns.
                    mReadLogValue = characteristic.GetValue().Clone() as byte[];
                    if (sendCmd == null)
                    {
                        return;
                    }
                    if (mReadLogValue != null)
                    {
                        int dataCounts = mReadLogValue.Length;
                        int currentIndex = 0;
                        if (sendCmd != null && sendCmd.Length == 2)
                        {
                            // The block index is the sum of the two command bytes, not a 16-bit
                            // value: 00 04 gives index 4, and 01 02 gives 3.
                            currentIndex = sendCmd[0] + sendCmd[1];
                        }

                        // Any two-byte reply is taken as the block count, again the sum of its
                        // bytes, so 00 05 gives 5 blocks. When the command index is 0 or less a
                        // new transfer starts, dropping stored blocks and clearing the done flag.
                        if (dataCounts == 2)
                        {
                            mLogBlocks = mReadLogValue[0] + mReadLogValue[1];
                            if (currentIndex <= 0)
                            {
                                storedLogValues.Clear();
                                isLogOperationOk = false;
                            }
                        }
                        else
                        {
                            // Data blocks are appended. With 5 blocks, the block answering index 4
                            // is the last one, so the callback gets index 5 of 5, the joined data
                            // and true, and the count is reset to 0.
                            storedLogValues.Add(mReadLogValue);
                            if (currentIndex >= mLogBlocks - 1)
                            {
                                isLogOperationOk = true;
                                BLEGetLogRawValueAction?.Invoke(currentIndex + 1, mLogBlocks, mReadLogValue, LogRawValues, isLogOperationOk);
                                InitLogBlocksCount();
                                return;
                            }
                        }
                        // Every other reply reports progress with a one-based index and no joined
                        // data.
                        BLEGetLogRawValueAction?.Invoke(currentIndex + 1, mLogBlocks, mReadLogValue, null, isLogOperationOk);
                    }
                }
                else if (characteristic.Uuid.Equals(LorbefenUuid.RW_RECV_UUID))
                {
                    mReadRWMemoryValue = characteristic.GetValue().Clone() as byte[];
                    if (sendCmd == null)
                    {
                        return;
                    }
                    if (mReadRWMemoryValue != null)
                    {
                        // A one-byte reply is a write status: 0x7B sets the success flag, and
                        // anything else clears it. The bound value object gets the same flag.
                        // Longer replies are read results, decoded with the RALVAZA layout.
                        if (mReadRWMemoryValue.Length == 1)
                        {
                            if (mReadRWMemoryValue[0] == 0x7B)
                            {
                                mRWMemoryIsOK = true;
                            }
                            else
                            {
                                mRWMemoryIsOK = false;
                            }
                            if (ralvazaReadWriteMemoryValue != null)
                            {
                                ralvazaReadWriteMemoryValue.IsReadWriteOK = mRWMemoryIsOK;
                            }
                        }
                        else
                        {
                            SetRWMemoryValue(ProjectType.RALVAZA, sendCmd);
                        }
                    }
                }
                else if (characteristic.Uuid.Equals(LorbefenUuid.DTC_MULTIPLE_BLOCK_RECV_UUID))
                {
                    mReadDTCValue = characteristic.GetValue().Clone() as byte[];
                    if (sendCmd == null)
                    {
                        return;
                    }
                    if (mReadDTCValue != null)
                    {
                        // A one-byte reply is the block count. It starts a new transfer, dropping
                        // stored blocks and clearing the done flag, only when the request was the
                        // single byte 00 and the count is not 255.
                        if (mReadDTCValue.Length == 1)
                        {

                            mDTCBlocks = mReadDTCValue[0];
                            if (sendCmd != null && sendCmd.Length == 1 &&
                                sendCmd[0] == 0x00 && mDTCBlocks != 255)
                            {
                                dtcs.Clear();
                                isDtcOperationOk = false;
                            }
                        }
                        else
                        {
                            // Data blocks are kept only when a DTC unpacker is bound. The transfer
                            // ends when the last single-byte request equals the announced count,
                            // such as request 03 with a count of 3. The blocks are then unpacked
                            // with the firmware number and the count is reset.
                            if (dtcUnpacker != null)
                            {
                                dtcs.Add(mReadDTCValue);
                                if (mCurrentCmd != null && mCurrentCmd.Length == 1 && mCurrentCmd[0] == mDTCBlocks)
                                {
                                    InitDTCBlocksCount();
                                    dtcUnpacker.Unpack(dtcs, this.firmwareRevisionNum, "");
                                    isDtcOperationOk = true;
                                }
                            }
                        }
                        Android.Util.Log.Debug(CLASS_NAME, "mReadDTCValue = " + BitConverter.ToString(mReadDTCValue));
                    }
                }
                else if (characteristic.Uuid.Equals(LorbefenUuid.ECU_EXIST_CHECK_READ_UUID))
                {
                    // Uses the gesture slot. The low four bits are the gesture position, and any
                    // nonzero high four bits mean the hardware is present, so 0x21 gives position
                    // value 1 and hardware true. The callback gets the hardware flag before
                    // lvUnpacker is updated.
                    mReadGestureValue = characteristic.GetValue().Clone() as byte[];
                    if (mReadGestureValue != null)
                    {
                        mGesturePos = (GesturePos)(mReadGestureValue[0] & 0x0F);
                        mReadHardWareValue = (mReadGestureValue[0] >> 4) > 0 ? true : false;
                        if (BLECheckEcuExistStatus != null)
                        {
                            BLECheckEcuExistStatus(mReadHardWareValue);
                        }

                        lvUnpacker.HardwareStatus = mReadHardWareValue;
                        lvUnpacker.GesturePosValue = mGesturePos;

                        Android.Util.Log.Debug(CLASS_NAME, "mReadGestureValue : " + BitConverter.ToString(mReadGestureValue));
                        Android.Util.Log.Debug(CLASS_NAME, "mGesturePos : " + mGesturePos.ToString());
                    }
                }
                // Every notification that did not return early is also passed to the command
                // protocol, which decides for itself whether it belongs to it.
                this.CommandProtocol.ReadValueProcess(characteristic);
            }
        }

        private void SetRWMemoryValue(ProjectType protocolType, byte[] currentCmd)
        {
            // Dispatches by project. The MelsaZo decoder also needs all six absorber settings
            // bound.
            switch (protocolType)
            {
                case ProjectType.RALVAZA:
                    SetRWMemoryValueForRALVAZA(currentCmd);
                    break;
                case ProjectType.MelsaZo:
                    SetRWMemoryValueForMelsazo(currentCmd);
                    break;
            }
        }

        private void SetRWMemoryValueForRALVAZA(byte[] currentCmd)
        {
            // Decodes a read reply whose first byte is 0x62 as a sequence byte followed by a
            // little-endian float; reply 62 00 00 C8 42 gives 100.0. The command's second byte
            // selects the field of the bound value object. Most fields take the value truncated to
            // int, while the TPS fields keep the float. The float is stored in
            // mRWMemoryResultValue even when the ID matches no field.
            if (mReadRWMemoryValue[0] == 0x62)
            {
                MemoryStream cmdStream = new MemoryStream(mReadRWMemoryValue);
                CaldaRel.Data.ByteBufferReader responseReader = new CaldaRel.Data.ByteBufferReader(cmdStream, CaldaRel.Data.ByteOrder.LITTLE_ENDIAN);

                responseReader.ReadByte(); //Seq  第一byte

                mRWMemoryResultValue = responseReader.ReadSingle();//Value

                float tempValue = mRWMemoryResultValue;

                if (ralvazaReadWriteMemoryValue != null)
                {
                    switch (currentCmd[1])
                    {
                        case (byte)ReadWriteMemoryID.SunModeBrightness:
                            ralvazaReadWriteMemoryValue.SunModeBrightnessValue = (int)tempValue;
                            break;
                        case (byte)ReadWriteMemoryID.NightModeBrightness:
                            ralvazaReadWriteMemoryValue.NightModeBrightnessValue = (int)tempValue;
                            break;
                        case (byte)ReadWriteMemoryID.ValveOpenCloseMode:
                            ralvazaReadWriteMemoryValue.ValveNormalOpenCloseMode = (int)tempValue;
                            break;
                        case (byte)ReadWriteMemoryID.ValveAuto1Mode_RPM:
                            ralvazaReadWriteMemoryValue.AutoMode1RPM = (int)tempValue;
                            break;
                        case (byte)ReadWriteMemoryID.ValveAuto1Mode_TPS:
                            ralvazaReadWriteMemoryValue.AutoMode1TPS = tempValue;
                            break;
                        case (byte)ReadWriteMemoryID.ValveAuto1Mode_DelayTime:
                            ralvazaReadWriteMemoryValue.AutoMode1DelayTime = (int)tempValue;
                            break;
                        case (byte)ReadWriteMemoryID.ValveAuto2Mode_RPM:
                            ralvazaReadWriteMemoryValue.AutoMode2RPM = (int)tempValue;
                            break;
                        case (byte)ReadWriteMemoryID.ValveAuto2Mode_TPS:
                            ralvazaReadWriteMemoryValue.AutoMode2TPS = tempValue;
                            break;
                        case (byte)ReadWriteMemoryID.ValveAuto2Mode_DelayTime:
                            ralvazaReadWriteMemoryValue.AutoMode2DelayTime = (int)tempValue;
                            break;
                        case (byte)ReadWriteMemoryID.ValveAuto3Mode_RPM:
                            ralvazaReadWriteMemoryValue.AutoMode3RPM = (int)tempValue;
                            break;
                        case (byte)ReadWriteMemoryID.ValveAuto3Mode_TPS:
                            ralvazaReadWriteMemoryValue.AutoMode3TPS = tempValue;
                            break;
                        case (byte)ReadWriteMemoryID.ValveAuto3Mode_DelayTime:
                            ralvazaReadWriteMemoryValue.AutoMode3DelayTime = (int)tempValue;
                            break;
                        default:
                            break;
                    }
                }

                cmdStream.Close();
            }
        }

        private void SetRWMemoryValueForMelsazo(byte[] currentCmd)
        {
            // Same reply layout as the RALVAZA decoder. The command's second byte picks one of
            // twelve compress or extend values across the six absorber settings, each truncated to
            // int, so 12.7 becomes 12. Nothing happens unless all six settings are bound.
            if (mFrontAbsorberComfortableSetting == null
                || mFrontAbsorberNormalSetting == null
                || mFrontAbsorberSportSetting == null
                || mRearAbsorberComfortableSetting == null
                || mRearAbsorberNormalSetting == null
                || mRearAbsorberSportSetting == null)
            {
                return;
            }
            if (mReadRWMemoryValue[0] == 0x62)
            {
                MemoryStream cmdStream = new MemoryStream(mReadRWMemoryValue);
                CaldaRel.Data.ByteBufferReader responseReader = new CaldaRel.Data.ByteBufferReader(cmdStream, CaldaRel.Data.ByteOrder.LITTLE_ENDIAN);

                responseReader.ReadByte(); //Seq  第一byte

                mRWMemoryResultValue = responseReader.ReadSingle();//Value

                float tempValue = mRWMemoryResultValue;

                switch (currentCmd[1])
                {
                    case (byte)ReadWriteMemoryID.FrontAbsorber_ComfortableMode_Compress:
                        mFrontAbsorberComfortableSetting.CompressValue = (int)tempValue;
                        break;
                    case (byte)ReadWriteMemoryID.FrontAbsorber_ComfortableMode_Extend:
                        mFrontAbsorberComfortableSetting.ExtendValue = (int)tempValue;
                        break;
                    case (byte)ReadWriteMemoryID.FrontAbsorber_NormalMode_Compress:
                        mFrontAbsorberNormalSetting.CompressValue = (int)tempValue;
                        break;
                    case (byte)ReadWriteMemoryID.FrontAbsorber_NormalMode_Extend:
                        mFrontAbsorberNormalSetting.ExtendValue = (int)tempValue;
                        break;
                    case (byte)ReadWriteMemoryID.FrontAbsorber_SportMode_Compress:
                        mFrontAbsorberSportSetting.CompressValue = (int)tempValue;
                        break;
                    case (byte)ReadWriteMemoryID.FrontAbsorber_SportMode_Extend:
                        mFrontAbsorberSportSetting.ExtendValue = (int)tempValue;
                        break;
                    case (byte)ReadWriteMemoryID.RearAbsorber_ComfortableMode_Compress:
                        mRearAbsorberComfortableSetting.CompressValue = (int)tempValue;
                        break;
                    case (byte)ReadWriteMemoryID.RearAbsorber_ComfortableMode_Extend:
                        mRearAbsorberComfortableSetting.ExtendValue = (int)tempValue;
                        break;
                    case (byte)ReadWriteMemoryID.RearAbsorber_NormalMode_Compress:
                        mRearAbsorberNormalSetting.CompressValue = (int)tempValue;
                        break;
                    case (byte)ReadWriteMemoryID.RearAbsorber_NormalMode_Extend:
                        mRearAbsorberNormalSetting.ExtendValue = (int)tempValue;
                        break;
                    case (byte)ReadWriteMemoryID.RearAbsorber_SportMode_Compress:
                        mRearAbsorberSportSetting.CompressValue = (int)tempValue;
                        break;
                    case (byte)ReadWriteMemoryID.RearAbsorber_SportMode_Extend:
                        mRearAbsorberSportSetting.ExtendValue = (int)tempValue;
                        break;
                    default:
                        break;
                }
                cmdStream.Close();
            }
        }

        private void SetRWMemoryValues()
        {
            // Decodes a multi-value reply. After one sequence byte, each four-byte float is paired
            // with the next little-endian 16-bit address, read from the command after its own
            // sequence byte. A 9-byte reply holds (9 - 1) / 4 = 2 values, so the command must
            // carry at least two addresses. Each pair goes into mRWMemoryResultValues through
            // TryAdd.
            if (mReadRWMemoryValue[0] == 0x62)
            {
                MemoryStream cmdStream = new MemoryStream(mCurrentCmd);
                MemoryStream responseStream = new MemoryStream(mReadRWMemoryValue);
                CaldaRel.Data.ByteBufferReader cmdReader = new CaldaRel.Data.ByteBufferReader(cmdStream, CaldaRel.Data.ByteOrder.LITTLE_ENDIAN);
                CaldaRel.Data.ByteBufferReader responseReader = new CaldaRel.Data.ByteBufferReader(responseStream, CaldaRel.Data.ByteOrder.LITTLE_ENDIAN);

                int counts = (mReadRWMemoryValue.Length - 1) / 4;

                cmdReader.ReadByte();//Seq

                responseReader.ReadByte();//Seq

                for (int i = 0; i < counts; i++)
                {
                    int addr = cmdReader.ReadInt16();//Addr
                    float value = responseReader.ReadSingle();//Value
                    mRWMemoryResultValues.TryAdd(addr, value);
                }

                cmdStream.Close();
                responseStream.Close();
            }
        }

        public override void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
        {
            // Handles the results of queued reads. Under BLE_READ_CH_LOCKER, the gesture
            // characteristic is recognised by comparing string forms with readGestureCh and is
            // decoded like the ECU check. The three device-information characteristics are
            // recognised by assigned number, decoded as UTF-8 and copied to the bound
            // BleDeviceInfo. Failed reads are only logged.
            if (status == GattStatus.Success)
            {
                isReadOk = true;
                timestampRecord.PrintDebugWithTimestamp("***** OnCharacteristicRead *****");
                lock (BLE_READ_CH_LOCKER)
                {
                    if (readGestureCh != null
                        && characteristic.ToString().Equals(readGestureCh.ToString()))
                    {
                        mReadGestureValue = characteristic.GetValue().Clone() as byte[];
                        if (mReadGestureValue != null)
                        {
                            mGesturePos = (GesturePos)(mReadGestureValue[0] & 0x0F);
                            mReadHardWareValue = (mReadGestureValue[0] >> 4) > 0 ? true : false;
                            // lvUnpacker must be bound when the gesture characteristic is read.
                            lvUnpacker.HardwareStatus = mReadHardWareValue;
                            lvUnpacker.GesturePosValue = mGesturePos;

                            Android.Util.Log.Debug(CLASS_NAME, "mReadGestureValue : " + BitConverter.ToString(mReadGestureValue));
                            Android.Util.Log.Debug(CLASS_NAME, "mGesturePos : " + mGesturePos.ToString());
                        }
                    }

                    //Melsazo CalInfoProtocol
                    if (GetBleUuidAssignNumber(characteristic.Uuid) == (int)BleUuidAssignNumber.DIS_SerialNumberCh)
                    {
                        byte[] tmp = characteristic.GetValue().Clone() as byte[];
                        SerialNumberStr = System.Text.Encoding.UTF8.GetString(tmp);
                        if (bleDeviceInfo != null)
                        {
                            bleDeviceInfo.SerialNumber = SerialNumberStr;
                        }
                    }

                    if (GetBleUuidAssignNumber(characteristic.Uuid) == (int)BleUuidAssignNumber.DIS_FirmwareRevisionCh)
                    {
                        byte[] tmp = characteristic.GetValue().Clone() as byte[];
                        FirmwareRevisionStr = System.Text.Encoding.UTF8.GetString(tmp);
                        // Parsed only while no positive number is known, so a later read of a
                        // different revision keeps the first number.
                        if (firmwareRevisionNum <= 0)
                        {
                            firmwareRevisionNum = ConvertFirmwareStrToNumber(FirmwareRevisionStr);
                        }
                        if (bleDeviceInfo != null)
                        {
                            bleDeviceInfo.FirmwareRevision = FirmwareRevisionStr;
                        }
                    }

                    if (GetBleUuidAssignNumber(characteristic.Uuid) == (int)BleUuidAssignNumber.DIS_SoftwareRevisionCh)
                    {
                        byte[] tmp = characteristic.GetValue().Clone() as byte[];
                        SoftwareRevisionStr = System.Text.Encoding.UTF8.GetString(tmp);
                        if (bleDeviceInfo != null)
                        {
                            // The software string may carry a database revision after a comma:
                            // 1.2,7 gives software 1.2 and database 7. Without exactly one comma
                            // only the first part is used, so a,b,c gives a and the database
                            // revision is left as it was.
                            string[] result = SoftwareRevisionStr.Split(',');
                            if (result.Count() == 2)
                            {
                                bleDeviceInfo.SoftwareRevision = result[0];
                                bleDeviceInfo.DatabaseRevision = result[1];
                            }
                            else
                            {
                                bleDeviceInfo.SoftwareRevision = result[0];
                            }
                        }
                    }

                }
            }
            else
            {
                if (status == GattStatus.ReadNotPermitted)
                {
                    Android.Util.Log.Debug(CLASS_NAME, "READ NOT PERMITTED");
                }
                else if (status == GattStatus.Failure)
                {
                    Android.Util.Log.Debug(CLASS_NAME, characteristic.Uuid.ToString() + " , Read failed.");
                }
                else
                {
                    //Ignore Message
                }
            }
        }

        private int ConvertFirmwareStrToNumber(string firmwareStr)
        {
            // Accepts only three characters beginning with B or b and parses the last two, so B12
            // gives 12 and b05 gives 5. Null, other lengths or other first letters give 0.
            // TryParse also leaves 0 when the digits do not parse, as in Bxy. Since 0 is not
            // positive, OnCharacteristicRead parses again on the next read.
            int ret = -1;
            if (firmwareStr == null)
            {
                return 0;
            }
            try
            {
                if (firmwareStr.ToUpper().StartsWith("B") && firmwareStr.Length == 3)
                {
                    int.TryParse(firmwareStr.Substring(1), out ret);
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception)
            {
                ret = -1;
            }
            return ret;
        }

        public override void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
        {
            // A failure status leaves the flag false, so WriteDataAwait times out with -100
            // instead of reporting success.
            if (status == GattStatus.Success)
            {
                isWriteOk = true;
            }
        }


        public override void OnReadRemoteRssi(BluetoothGatt gatt, int rssi, GattStatus status)
        {
            base.OnReadRemoteRssi(gatt, rssi, status);
            // Stored whatever the status, so a failed read can overwrite the last good value.
            _Rssi = rssi;
        }

        public int RSSI { get { return _Rssi; } }

        public void ReadRssiValue()
        {
            // Queues the read only; RSSI changes when OnReadRemoteRssi runs.
            if (mBluetoothGatt != null)
            {
                mBluetoothGatt.ReadRemoteRssi();
            }
        }

        public override void OnServicesDiscovered(BluetoothGatt gatt, GattStatus status)
        {
            // On success it lists the services and fills the device-information fields, names the
            // bound device info, and stops the connect watchdog. It then raises the connected
            // callback before mConnected turns true, so IsConnected is still false inside that
            // callback. A failed discovery does nothing and leaves IsDiscoverService set, so
            // StartServicesDiscovery will not start another.
            if (status == GattStatus.Success)
            {
                GetSupportedServices();
                if (bleDeviceInfo != null && mBluetoothDevice != null)
                {
                    bleDeviceInfo.DeviceName = mBluetoothDevice.Name;
                }

                if (connectTimer != null)
                {
                    connectTimer.Stop();
                }

                if (this.BLEConnectedAction != null)
                {
                    BLEConnectedAction();
                }

                IsDiscoverService = false;
                mConnected = true;
                mParent.RunOnUiThread(new Action(() =>
                {
                    if (tv != null)
                    {
                        tv.Text = "連線成功，探索完畢. \r\n";
                    }

                }));

                // Doubles the discovery duration computed from the timestamp record's ticks
                // divided by 10000. A difference of 4,000,000 ticks gives 400, then 800, raising
                // the write timeout from 300 to 800. GetSupportedServices runs first and logs the
                // end of discovery. Only the write timeout changes, and never downward.
                long spendTime = ((timestampRecord.StopDiscoverServiceTicks - timestampRecord.StartDiscoverServiceTicks) / 10000) * 2;
                if (writeTimeoutMillisec < spendTime)
                {
                    writeTimeoutMillisec = spendTime;
                }
                // Logs the change only when the new value exceeds the starting default.
                if (defaultTimeoutMillisec < spendTime)
                {
                    timestampRecord.PrintDebugWithTimestamp(string.Format("***** {0} : {1} ms -> {2} ms *****", "Read/Write Timeout Change", defaultTimeoutMillisec, spendTime));
                }
            }
        }

        private void ShowConnectionStateToast(GattStatus status, ProfileState newState)
        {
            // One Toast is created on first use and then given new text and shown again, so
            // repeated states replace the message instead of stacking toasts. It shows the state,
            // the numeric status and its name.
            if (mContext == null)
            {
                return;
            }
            mParent.RunOnUiThread(new Action(() =>
            {
                string message = string.Format("State : {0}, ErrorCode : {1}, Status : {2}", newState.ToString(), (int)status, status.ToString());
                if (ConnectionStateToast == null)
                {
                    ConnectionStateToast = Toast.MakeText(mContext, message, ToastLength.Short);
                }
                ConnectionStateToast.SetText(message);
                ConnectionStateToast.Show();
            }));
        }

        private Toast ConnectionStateToast = null;

        /// <summary>
        /// Call back on BLE Connection State Changeing,
        /// </summary>
        public override void OnConnectionStateChange(BluetoothGatt gatt, GattStatus status, ProfileState newState)
        {


            // Any status other than Success or InsufficientAuthorization counts as an error, and
            // so does a Success disconnect. An error raises the counter and asks the existing gatt
            // to reconnect. After three failures in a row, counts 1 and 2 return early and count 3
            // resets the counter and falls through to the state handling. Any other event resets
            // the counter.
            string message = string.Format("***** OnConnectionStateChange : {0} - {1} *****", newState, status);

            timestampRecord.PrintDebugWithTimestamp(message);

            if ((status != GattStatus.Success
                && status != GattStatus.InsufficientAuthorization)
                || (status == GattStatus.Success
                    && newState == ProfileState.Disconnected))
            {
                mConnectionErrorCounter += 1;
                if (mBluetoothGatt != null)
                {
                    bool ReConnectResult = mBluetoothGatt.Connect();
                    Console.WriteLine("ReConnectResult : {0}", ReConnectResult);
                }

                if (mConnectionErrorCounter >= ErrorConnectionMaxTimes)
                {
                    mConnectionErrorCounter = 0;
                }
                else
                {
                    return;
                }
            }
            else
            {
                mConnectionErrorCounter = 0;
            }

            // On connect, this callback thread sleeps 2 seconds, then queues an RSSI read and
            // starts service discovery.
            if (newState == ProfileState.Connected)
            {

                timestampRecord.PrintDebugWithTimestamp(BleTimestampLogRecord.BleProcessLogStates.STOP_CONNECT);

                timestampRecord.PrintDebugWithTimestamp(BleTimestampLogRecord.BleProcessLogStates.START_DISCOVER_SERVICES);


                Thread.Sleep(2000);
                if (mBluetoothGatt != null)
                {
                    mBluetoothGatt.ReadRemoteRssi();
                }
                StartServicesDiscovery();


            }
            else if (newState == ProfileState.Disconnected)
            {

                timestampRecord.PrintDebugWithTimestamp(BleTimestampLogRecord.BleProcessLogStates.START_DISCONNECT);

                // On disconnect, the gatt passed in is closed, and the shared field is cleared
                // only if it is the same object. Device-information state and notification flags
                // are reset so the next connection sets them up again. Then the disconnected
                // callback runs.
                mConnected = false;
                if (gatt != null)
                {
                    gatt.Close();
                }
                if (gatt == mBluetoothGatt) mBluetoothGatt = null;
                InitGattDeviceInfoServiceCharacteristics();
                ResetNotificationEnabledList();
                //Disonnection Callback Action
                if (this.BLEDisconnectedAction != null)
                {
                    BLEDisconnectedAction();
                }

                timestampRecord.PrintDebugWithTimestamp(BleTimestampLogRecord.BleProcessLogStates.STOP_DISCONNECT);

                timestampRecord.PrintDebugWithTimestamp(BleTimestampLogRecord.BleProcessLogStates.DISCONNECT_PERIOD);
            }
        }

        /// <summary>
        /// Callback when it is scanning.
        /// </summary>
        /// <param name="device"> found bluetooth device </param>
        public void OnLeScan(BluetoothDevice device, int rssi, byte[] scanRecord)
        {
            // Every result is stored under LOCKER by address, a newer one replacing the old, so
            // Connect(string) can find it. A device whose name contains mDeviceName becomes the
            // selected device and raises the discovered callback; each later match selects again,
            // so the last match wins. mDeviceName must not be null here. Unnamed devices stay in
            // the map but are never selected.
            lock (LOCKER)
            {
                if (!mBluetoothDevices.ContainsKey(device.Address))
                {
                    mBluetoothDevices.Add(device.Address, device);
                }
                else
                {
                    mBluetoothDevices[device.Address] = device;
                }
                if (device.Name != null && device.Name.Contains(mDeviceName))
                {
                    mBluetoothDevice = device;
                    mDeviceAddress = device.Address;
                    if (BLEDiscoveredDeviceAction != null)
                    {
                        BLEDiscoveredDeviceAction(device.Name, device.Address, rssi);
                    }
                }
            }
            // Restarted on every result, so scanTimer measures the time since the last result.
            scanTimer.Reset();
            scanTimer.Start();
        }

        #endregion

        #region Properties
        public bool IsCanConnect { get { return isCanConnect; } }

        /// <summary>
        /// Get Device Name
        /// </summary>
        public string DeviceName
        {
            get
            {
                // Returns the selected device's name, which may itself be null, or an empty string
                // when no device is selected.
                if (mBluetoothDevice == null)
                {
                    return "";
                }
                return mBluetoothDevice.Name;
            }
        }

        /// <summary>
        /// Log Raw Value
        /// </summary>
        public byte[] LogRawValues
        {
            get
            {
                // Joins the stored log blocks in arrival order into one new array; null when none
                // are stored.
                if (storedLogValues.Count > 0)
                {
                    return storedLogValues.SelectMany(a => a).ToArray();
                }
                return null;
            }
        }

        /// <summary>
        /// Dtc Raw Values
        /// </summary>
        public byte[] DtcRawValues
        {
            get
            {
                // Joins the stored DTC blocks in arrival order into one new array; null when none
                // are stored.
                if (dtcs.Count > 0)
                {
                    return dtcs.SelectMany(a => a).ToArray();
                }
                return null;
            }
        }

        /// <summary>
        /// Is Log Data Collection Ok .
        /// </summary>
        public bool IsLogOperationOk { get { return isLogOperationOk; } }

        /// <summary>
        /// Is Dtc Data Collection Ok .
        /// </summary>
        public bool IsDtcOperationOk { get { return isDtcOperationOk; } }
        #endregion

        private bool refreshDeviceCache(BluetoothGatt gatt)
        {
            // Calls BluetoothGatt's non-public refresh method through Java reflection. It sleeps
            // 300 ms before and 300 ms after, so a successful call blocks its caller for about 600
            // ms. Any exception, including a missing method or a null gatt, is logged and gives
            // false.
            try
            {
                Thread.Sleep(300);
                BluetoothGatt localBluetoothGatt = gatt;
                Java.Lang.Reflect.Method localMethod = localBluetoothGatt.Class.GetMethod("refresh", new Java.Lang.Class[0] { });
                if (localMethod != null)
                {
                    bool result = ((Java.Lang.Boolean)localMethod.Invoke(localBluetoothGatt, new Java.Lang.Object[0] { })).BooleanValue();
                    Thread.Sleep(300);
                    return result;
                }
            }
            catch (Exception)
            {
                Android.Util.Log.Error(CLASS_NAME, "An exception occured while refreshing device");
            }
            return false;
        }

        private void PrintDebugWithTimestamp(string ret)
        {
            DateTime now = DateTime.Now;
            ret += string.Format(" - {0} - {1}", now.Ticks, now.ToString("yyyy-MM-dd HH:mm:ss.ffffff", System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Signature of the parameterless hooks: connected, disconnected, discovered service, scan
        /// failed and connect overtime.
        /// </summary>
        public delegate void CustomFunc();

        /// <summary>
        /// Receives the advertised name, address and signal strength of a matching scan result.
        /// </summary>
        public delegate void DiscoveredDeviceCustomFunc(string deviceName, string macAddress, int rssi);

        /// <summary>
        /// Receives true when the high four bits of the ECU check value are nonzero.
        /// </summary>
        public delegate void EcuExistCheckFunc(bool IsEcuExist);

        /// <summary>
        /// CurrentBlockIndex is one-based. TotalLogRawValues is null until the final block, when it
        /// carries all blocks joined and IsLogOperationOk is true.
        /// </summary>
        public delegate void GetLogRawValueFunc(int CurrentBlockIndex, int AllLogBlocks, byte[] CurrentReadLogRawValue, byte[] TotalLogRawValues, bool IsLogOperationOk);

        /// <summary>
        /// Receives a separate copy of the unpacked live values on each live-data notification.
        /// </summary>
        public delegate void GetLvDataFunc(ConcurrentDictionary<int, float> values);
    }
}
