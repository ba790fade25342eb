/*
 * Drives the Bluetooth LE session as a queue of StateMachineStatus values. The constructor records
 * the activity and the saved device name; InitModels builds the shared DataModel,
 * CommunicationModel and UIModel and hooks up the BLE callbacks; SettingPreCondition waits for
 * Bluetooth and queues the first status. Each DoSomething call takes one status off the queue and
 * runs its command through BLEComModel.ComProcess. Most handlers enqueue the next status, so the
 * connect, init, VIN, ECU-ID and data-reading steps chain across calls, and a failed step
 * re-enqueues itself. Page changes and BLE callbacks feed the same queue through SendMessage and
 * RemoveAllMessage under a lock on msgQueue. Other classes reach this state through the static
 * Instance, DataModel, BLEComModel and UIModel fields, so InitModels must run before
 * SettingPreCondition or DoSomething dereference them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Diagnostics;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Widget;
using SyviTec;
using SyviTec.Utils.AndroidOS;
using SyviTec.Communication.BLE;
using SyviTec.Communication.BLE.AndroidBLE;
using CaldaRel;
using CaldaRel.Data;
using CommonLib.CaldaRel.Enum.Communication;
using TheUI;
using TheUI.SRC;
using Java.IO;


/// <summary>
/// Besides the queue, it turns gesture readings into page switches and writes completed log data to
/// S0_100.bin or S0_400.bin.
/// </summary>
public class StateMachine : MonitorModel
{
    /// <summary>
    /// Sends debug text to Log.Debug under the fixed tag "StateMachine". Setting LogCatEnable to
    /// false silences every call in this class at once.
    /// </summary>
    public class MyDebug
    {
        public bool LogCatEnable = true;

        /// <summary>
        /// The format and its arguments are handed to Log.Debug together, so the text is only built
        /// when logging is enabled.
        /// </summary>
        public void WriteLine(string format, params object[] args)
        {
            if (LogCatEnable)
            {
                Log.Debug("StateMachine", format, args);
            }
        }

        public void WriteLine(string message)
        {
            if (LogCatEnable)
            {
                Log.Debug("StateMachine", message);
            }
        }
    }

    private Android.App.Activity mActivity;

    private Android.Content.Context mContext;

    private bool UseGestureMode = false;

    private bool UseGestureSimulationMode = false;

    /// <summary>
    /// Reads and writes the saved BLE device name. An empty name means no device has been chosen
    /// yet.
    /// </summary>
    public RALVAZASharedPreferencesExtractor SharedPreferencesExtractor;

    private BleDeviceListDialog bleDeviceListDialog;
    

    /// <summary>
    /// Kept static and exposed read-only through DataModel, so other classes read the instance made
    /// by the latest InitModels call. It is null before that call.
    /// </summary>
    private static DataModel mDataModel = null;

    /// <summary>
    /// Public and static. The fragments and callbacks reach the same CommunicationModel through
    /// StateMachine.BLEComModel.
    /// </summary>
    public static CommunicationModel BLEComModel = null;

    /// <summary>
    /// Selects the log file name: 1 after Setting_0_100_ON, 2 after Setting_0_400_ON, 0 when no
    /// file is to be written. BLEGetLogRawValueMethod resets it to 0 after a write.
    /// </summary>
    private int useLogDataName = 0;

    private Page mPage;

    /// <summary>
    /// Holds the step being handled. Most cases set it on entry, replace it on success, and then
    /// enqueue it, so its final value is also the next step to run.
    /// </summary>
    private StateMachineStatus Status;

    private bool IsAlreadyShowBleDeviceListDialog = false;

    /// <summary>
    /// Becomes true only after COMMUNICATION_INIT succeeds. It is cleared again each time
    /// DeviceSynchronous starts a new connection.
    /// </summary>
    public bool IsCommunicationInited = false;

    private bool IsDeviceInit;

    /// <summary>
    /// Set by the constructor. The BLE callbacks check it for null before they touch the queue.
    /// </summary>
    public static StateMachine Instance = null;

    public static UIModel UIModel = null;

    /// <summary>
    /// This counter and DeviceConnectCount are only incremented inside debug log calls.
    /// </summary>
    private static int DeviceInitCount = 0;

    private static int DeviceConnectCount = 0;

    /// <summary>
    /// When true and no name is saved, InitModels opens a device list and SettingPreCondition
    /// starts scanning. Otherwise the saved name is bound and DeviceSynchronous is queued.
    /// </summary>
    private bool IsUsingChoiceMultipleDeviceMode = true;

    /// <summary>
    /// Tested with Equals("") in several places. The empty string is the "no device saved" value
    /// that chooses between scanning and binding.
    /// </summary>
    public string StoredBleDeviceName = "";

    private string mTargetMacAddr = "";

    private string mTargetDeviceName = "V.Dialogue_BLE_";

    /// <summary>
    /// A first-in, first-out list shared between the thread calling DoSomething and the UI thread,
    /// so every access locks on it. Duplicate statuses are allowed.
    /// </summary>
    private List<StateMachineStatus> msgQueue = new List<StateMachineStatus>();

    private MyDebug myDebug = new MyDebug();

    private const bool EnableGestureReader = true;

    /// <summary>
    /// Measures how long Device_Connect has kept retrying. Once it passes connectTimeout (5000 ms),
    /// the queue is cleared and the chain stops.
    /// </summary>
    private Stopwatch connectTimer = new Stopwatch();
    private readonly long connectTimeout = 5000;

    private Dictionary<string, Android.App.Fragment> mFragmentTable = new Dictionary<string, Android.App.Fragment>();

    private Stopwatch gestureStopwatch = new Stopwatch();
    private readonly long gestureTimeout = 700;


    private Stopwatch testPresentStopwatch = new Stopwatch();
    private readonly long testPresentTimeout = 300;
    /// <summary>
    /// Counts consecutive WriteCommandError results from TestPresent. It is reset to 0 on success
    /// or when retries are given up.
    /// </summary>
    private int testPresentErrorCount = 0;

    /// <summary>
    /// Becomes true once firmware revision, software revision and serial number have all been read
    /// in DoSomething. Communication_Init keeps waiting until it is true, and a disconnect clears
    /// it.
    /// </summary>
    private bool IsReadOk = false;

    public static DataModel DataModel
    {
        get { return mDataModel; }
    }

    private bool IsHardwareOK = true;

    /// <summary>
    /// Reused for every memory write. Each write case clears it first, so each command carries
    /// exactly one key and value; int values are stored as float.
    /// </summary>
    private LinkedHashMap<int, float> writeMemoryKeyValues = new LinkedHashMap<int, float>();

    private bool IsAppPause = true;

    /// <summary>
    /// Compared with currentGesturePos so that a page change happens only when the gesture reading
    /// changes, not on every repeat of the same value.
    /// </summary>
    private GesturePos prevGesturePos;

    private GesturePos currentGesturePos;

    private int pagePos = 0;

    /// <summary>
    /// The order used for gesture paging. Index 0 is Home and index 7 is Valve, so pageMaxPos is 8.
    /// </summary>
    private static readonly Page[] pages = new Page[] { Page.Home, Page.Log, Page.Speed0_100, Page.Speed0_400, Page.LiveData, Page.DTC, Page.Shift, Page.Valve };

    private static readonly int pageMaxPos = pages.Length;

    /// <summary>
    /// Gates both StateMachineProcess in DoSomething and the progress dialogs in InitModels and
    /// SettingPreCondition.
    /// </summary>
    private bool UseCommunicationMode = true;
    private long GestureSimlationChangePageTimeInMilleSecs = 6000; // 1000 => 1秒，10000 => 10秒

    /// <summary>
    /// Built on first use by IsNatural_Number and kept for later calls.
    /// </summary>
    Regex reg1 = null;

    /// <summary>
    /// Only records state and creates the log folder. The models are built later by InitModels,
    /// which must run before any BLE or UI step is processed.
    /// </summary>
    public StateMachine(Android.App.Activity activity, string targetDeviceMacAddr, string targetDeviceName, Page page) : base(activity)
    {
        SharedPreferencesExtractor = new RALVAZASharedPreferencesExtractor(activity);
        // Read before Instance is published, so the saved name is available when InitModels
        // decides between the device list and the progress dialog.
        StoredBleDeviceName = SharedPreferencesExtractor.GetBleDeviceName();

        Instance = this;
        mActivity = activity;
        mContext = mActivity.ApplicationContext;

        mTargetMacAddr = targetDeviceMacAddr;
        mTargetDeviceName = targetDeviceName;

        mPage = page;

        CreateDIR();
    }

    /// <summary>
    /// Builds the models in dependency order. DataModel comes first because CommunicationModel is
    /// bound to it, and UIModel reads it. mPage is passed by ref, so the UIModel constructor can
    /// replace the starting page.
    /// </summary>
    public void InitModels()
    {
        mDataModel = new DataModel(mActivity);

        BLEComModel = new CommunicationModel(mActivity, mTargetDeviceName, mTargetMacAddr);
        BLEComModel.BindDataModel(mDataModel);

        UIModel = new UIModel(mActivity, mDataModel, ref mPage) { IsUIMode = true };

        // Later memory-write and memory-read steps look up "settingFragment" in this table. A
        // missing key throws KeyNotFoundException, which DoSomething catches and logs.
        mFragmentTable = UIModel.FragmentTable;

        UIModel.Start();

        if (UseCommunicationMode)
        {
            string showString = mContext.Resources.GetString(Resource.String.State_ConnectingStr) + StoredBleDeviceName + "...";
            UIModel.SetProgerssDialogMessage(showString);

            UIModel.ShowProgressDialog();
        }

        // With no saved name, the device list dialog is built on the BLE central. Devices found
        // while scanning reach it through BLEDiscoveredDeviceMethod.
        if (IsUsingChoiceMultipleDeviceMode)
        {
            if (StoredBleDeviceName.Equals(""))
            {
                bleDeviceListDialog = new BleDeviceListDialog(mActivity, BLEComModel.mBLECentral);
                bleDeviceListDialog.Show();
            }
            else
            {
                if (UseCommunicationMode)
                    UIModel.ShowProgressDialog();
            }
        }
        else
        {
            if (UseCommunicationMode)
                UIModel.ShowProgressDialog();
        }
        
        if (UseGestureMode && UseGestureSimulationMode)
        {
            GestureSimulator simulator = new GestureSimulator(mActivity, GestureSimlationChangePageTimeInMilleSecs);
            simulator.Start();
        }

        // The callbacks are attached only after the dialogs are set up. Every handler below runs
        // in response to BLEComModel rather than from the queue.
        BLEComModel.BLEConnectedAction = BLEConnectedMethod;
        BLEComModel.BLEDisconnectedAction = BLEDisconnectedMethod;

        BLEComModel.BLEScanFailedAction = BLEScanFailedMethod;
        BLEComModel.BLEDiscoveredDeviceAction = BLEDiscoveredDeviceMethod;

        BLEComModel.BLEGetLogRawValueAction = BLEGetLogRawValueMethod;
        BLEComModel.BLEConnectOverTime = BLEConnectOverTime;
    }

    /// <summary>
    /// Saves a non-empty connected device name, so the next DeviceSynchronous reads it back and
    /// binds it instead of scanning. It then queues Communication_Init, which may also be queued by
    /// Device_Connect; the successful Communication_Init clears the queue, which removes such
    /// duplicates.
    /// </summary>
    private void BLEConnectedMethod()
    {
        string deviceName = BLEComModel.mBLECentral.DeviceName;
        if (deviceName != null && !deviceName.Equals(""))
        {
            SharedPreferencesExtractor.SetBleDeviceName(deviceName);
        }

        SendMessage(StateMachineStatus.Communication_Init);

        UIModel.SetProgerssDialogMessage(mContext.Resources.GetString(Resource.String.Running_SyncStr));
        UIModel.CloseReconnectAlertDialog();

        myDebug.WriteLine("Run BLEConnectedMethod()");
    }

    /// <summary>
    /// Drops every pending status so no command runs against the lost link. Clearing IsReadOk makes
    /// DoSomething repeat its device-info check and Communication_Init wait again. The cleared
    /// serial number also makes Communication_VIN retry until a new one is read.
    /// </summary>
    private void BLEDisconnectedMethod()
    {
        if (Instance != null)
        {
            Instance.RemoveAllMessage();
            myDebug.WriteLine("Run BLEDisconnectedMethod()");

            IsAlreadyShowBleDeviceListDialog = false;

            UIModel.SetProgerssDialogMessage(mContext.Resources.GetString(Resource.String.Running_ReConnectingStr));
            UIModel.ShowRescanAlertDialog();

            IsReadOk = false;
            mDataModel.BleDeviceInfo.SerialNumber = null;
        }
    }

    /// <summary>
    /// Clears pending work before showing the time-out alert, so no queued step keeps retrying
    /// behind the dialog.
    /// </summary>
    private void BLEConnectOverTime()
    {
        if (Instance != null)
        {
            Instance.RemoveAllMessage();
        }

        UIModel.ShowConnectOverTimeAlertDialog();
    }

    /// <summary>
    /// Stops scanning and then blocks the calling thread for one second before swapping the
    /// progress dialog for the rescan alert.
    /// </summary>
    private void BLEScanFailedMethod()
    {
        if (Instance != null)
        {
            myDebug.WriteLine("Run BLEScanFailedMethod()");

            if (BLEComModel != null)
            {
                BLEComModel.StopScan();
            }

            Thread.Sleep(1000);

            UIModel.CloseProgressDialog();

            UIModel.CloseReconnectAlertDialog();
            UIModel.ShowRescanAlertDialog();
        }
    }
    
    /// <summary>
    /// Only the dialog created by InitModels when no name was saved receives devices; otherwise
    /// discoveries are ignored. The RSSI is not used.
    /// </summary>
    private void BLEDiscoveredDeviceMethod(string deviceName, string macAddress, int rssi)
    {
        if (bleDeviceListDialog != null)
            bleDeviceListDialog.Add(deviceName, macAddress);
    }

    /// <summary>
    /// Updates the circular progress for each block of a log transfer. For example, with
    /// AllLogBlocks = 4 and CurrentBlockIndex = 1, the maximum is set to 4, the bar shows 1, and
    /// the log prints (1 + 1) / 4 * 100 = 50.00 %.
    /// </summary>
    private void BLEGetLogRawValueMethod(int CurrentBlockIndex, int AllLogBlocks, byte[] CurrentReadLogRawValue, byte[] TotalLogRawValues, bool IsLogOperationOk)
    {
        if(AllLogBlocks > 0)
        {
            // The maximum is set on the first callback, whether the index starts at 0 or 1, so
            // later values are drawn against the right total.
            if(CurrentBlockIndex <= 1)
            {
                UIModel.SetMaxCircleProgressDialog(AllLogBlocks);
            }

            UIModel.SetValueCircleProgressDialog(CurrentBlockIndex);
            myDebug.WriteLine("Get LogRawValue Process : {0:0.00} %", ((float)(CurrentBlockIndex + 1) / AllLogBlocks * 100.0f));
        }
        

        if (IsLogOperationOk)
        {
            if(TotalLogRawValues != null)
            {
                myDebug.WriteLine(BitConverter.ToString(TotalLogRawValues));
                // The file is written only on the callback whose index equals the block count.
                // Which file is written depends on useLogDataName, and nothing is written when it
                // is 0.
                if(AllLogBlocks == CurrentBlockIndex)
                {
                    if(useLogDataName == 2)
                    {
                        WriteLogBin("S0_400.bin", TotalLogRawValues);
                        // Reset so that a later log, arriving without a new Setting_..._ON, does
                        // not overwrite the file.
                        useLogDataName = 0;
                    }
                    else if (useLogDataName == 1)
                    {
                        WriteLogBin("S0_100.bin", TotalLogRawValues);
                        useLogDataName = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Public entry for UI code. It appends without checking for duplicates, so sending the same
    /// status twice runs it twice.
    /// </summary>
    public void SendMessage(StateMachineStatus status)
    {
        lock (msgQueue)
            msgQueue.Add(status);
    }

    /// <summary>
    /// Removes only the first matching entry; RemoveAllSpecificMessage removes every copy.
    /// </summary>
    public void RemoveMessage(StateMachineStatus status)
    {
        lock (msgQueue)
            msgQueue.Remove(status);
    }

    public void RemoveAllSpecificMessage(StateMachineStatus status)
    {
        lock (msgQueue)
            msgQueue.RemoveAll(it => it == status);
    }

    public void RemoveAllMessage()
    {
        lock (msgQueue)
            msgQueue.Clear();
    }

    /// <summary>
    /// Same effect as SendMessage. The cases below use it to schedule their own next step.
    /// </summary>
    private void Enqueue(StateMachineStatus status)
    {
        lock (msgQueue)
            msgQueue.Add(status);
    }

    /// <summary>
    /// Returns Idle when the queue is empty, so each DoSomething call with nothing pending runs the
    /// Idle case. Otherwise the oldest entry is removed and returned.
    /// </summary>
    private StateMachineStatus Dequeue()
    {
        lock (msgQueue)
        {
            if (msgQueue.Count <= 0)
                return StateMachineStatus.Idle;

            StateMachineStatus status = msgQueue[0];
            msgQueue.RemoveAt(0);
            return status;
        }
    }

    /// <summary>
    /// Runs exactly one queued status per call. A case that ends with Enqueue continues the chain
    /// on a later call; a case that returns or breaks without it (Idle, Communication_Gesture, the
    /// memory writes and reads, Communication_ResetMemory, ZeroTo100TimerComplete) stops after that
    /// one attempt.
    /// </summary>
    private void StateMachineProcess()
    {
        // Receives the ComProcess result; throughout, a value above 0 means the command succeeded.
        // Communication_LV_ID also treats -1 specially.
        int num = 0;
        StateMachineStatus dequeue = Dequeue();

        switch (dequeue)
        {
            case StateMachineStatus.Idle:
                {
                    // Both branches log the RSSI. While connected, the progress dialog is closed
                    // only once DataModel reports HardwareStatus, and the alert dialogs are always
                    // closed.
                    if (!BLEComModel.IsConnected)
                    {
                        myDebug.WriteLine("Loss Connection");
                    }
                    else
                    {
                        if (DataModel.HardwareStatus)
                        {
                            TheUI.SRC.UIModel.Instance.CloseProgressDialog();
                        }

                        TheUI.SRC.UIModel.Instance.CloseRescanAlertDialog();
                        TheUI.SRC.UIModel.Instance.CloseReconnectAlertDialog();
                    }

                    myDebug.WriteLine("RSSI : {0}", BLEComModel.ReadRssi());
                }
                break;
            // Starts a connection attempt. The scan time-out depends on whether a device name is
            // saved: the default is used for an open scan, the custom value when a known name is
            // bound.
            case StateMachineStatus.DeviceSynchronous:
                {
                    num = 0;
                    IsCommunicationInited = false;
                    Status = StateMachineStatus.DeviceSynchronous;

                    myDebug.WriteLine("DeviceInitCount : {0} ", DeviceInitCount++);

                    StoredBleDeviceName = SharedPreferencesExtractor.GetBleDeviceName();

                    Thread.Sleep(10);

                    if (StoredBleDeviceName.Equals(""))
                    {
                        BLEComModel.SetScanTimeout(AppAttributes.DefaultScanTimeout);
                    }
                    else
                    {
                        BLEComModel.SetScanTimeout(AppAttributes.CustomScanTimeout);
                    }
                    // Whatever BLE_INIT returns, the assignment after the if moves to
                    // Device_Connect. The success branch only refreshes the saved name,
                    // IsDeviceInit and the dialog text.
                    num = BLEComModel.ComProcess(CommMode.BLE_INIT);
                    if (num > 0)
                    {
                        StoredBleDeviceName = SharedPreferencesExtractor.GetBleDeviceName();
                        IsDeviceInit = true;
                        Status = StateMachineStatus.Device_Connect;
                        string showString = mContext.Resources.GetString(Resource.String.State_ConnectingStr) + StoredBleDeviceName + "...";
                        UIModel.SetProgerssDialogMessage(showString);
                    }

                    Status = StateMachineStatus.Device_Connect;
                    Enqueue(Status);
                    
                }
                break;
            // The timer starts on the first visit and keeps running across retries. Each failed
            // try sleeps 500 ms, so at most about ten attempts fit in 5000 ms, fewer if CONNECT
            // itself takes time.
            case StateMachineStatus.Device_Connect:
                {
                    if (!connectTimer.IsRunning)
                        connectTimer.Start();

                    // On time-out the queue is cleared and the case returns without enqueueing.
                    // From then on only Idle runs until something queues a new status.
                    if(connectTimer.ElapsedMilliseconds > connectTimeout)
                    {
                        RemoveAllMessage();
                        connectTimer.Reset();
                        connectTimer.Stop();

                        Thread.Sleep(300);
                        return;
                    }

                    Status = StateMachineStatus.Device_Connect;
                    num = BLEComModel.ComProcess(CommMode.CONNECT);

                    // Also counts as connected when the link is already up, for example after
                    // BLEConnectedMethod ran. The timer is reset so a later connect cycle gets a
                    // fresh 5000 ms.
                    if (num > 0 || BLEComModel.IsConnected)
                    {
                        myDebug.WriteLine("DeviceConnectCount : {0} ", DeviceConnectCount++);

                        UIModel.SetProgerssDialogMessage(mContext.Resources.GetString(Resource.String.State_SyncStr));
                        Status = StateMachineStatus.Communication_Init;

                        connectTimer.Reset();
                        connectTimer.Stop();

                    }
                    else
                    {
                        Thread.Sleep(500);
                    }

                    Enqueue(Status);
                }
                break;
            case StateMachineStatus.Communication_Init:
                {
                    Status = StateMachineStatus.Communication_Init;

                    // Re-enqueues itself without sending anything until DoSomething has read all
                    // three device-info values.
                    if(IsReadOk == false)
                    {
                        Enqueue(Status);
                        break;
                    }

                        num = BLEComModel.ComProcess(CommMode.COMMUNICATION_INIT);
                    if (num > 0)
                    {
                        IsCommunicationInited = true;

                        myDebug.WriteLine("Init Cmd OK.");
                        // Clears the whole queue, including a second Communication_Init queued by
                        // BLEConnectedMethod, before choosing the next step: Communication_LV_ID
                        // when InfoValue is present, otherwise Communication_VIN.
                        RemoveAllMessage();

                        if (BLEComModel.InfoValue != null)
                        {
                            Status = StateMachineStatus.Communication_LV_ID;
                        }
                        else
                        {
                            Status = StateMachineStatus.Communication_VIN;
                        }
                    }
                    else
                        Status = StateMachineStatus.Communication_Init;

                    Enqueue(Status);
                }
                break;
            // Resets device memory and then picks the next step from InfoValue. A 17-character
            // alphanumeric reply goes straight to Communication_LV; any other reply, such as
            // "ABC", or no reply goes to Communication_VIN. A failed reset falls back to
            // Communication_Init.
            case StateMachineStatus.ClearMemory:
                {
                    Status = StateMachineStatus.ClearMemory;
                    num = BLEComModel.ComProcess(CommMode.COMMUNICATION_RESET_MEMORY);
                    if (num > 0)
                    {
                        myDebug.WriteLine("Reset Memory Cmd OK.");
                        if (BLEComModel.InfoValue != null)
                        {
                            String str = System.Text.Encoding.Default.GetString(BLEComModel.InfoValue);
                            if (str.Length == 17 && IsNatural_Number(str))
                            {
                                Status = StateMachineStatus.Communication_LV;
                            }
                            else
                            {
                                Status = StateMachineStatus.Communication_VIN;
                            }
                        }
                        else
                        {
                            Status = StateMachineStatus.Communication_VIN;
                        }
                    }
                    else
                    {
                        Status = StateMachineStatus.Communication_Init;
                    }

                    Enqueue(Status);
                }
                break;
            case StateMachineStatus.Communication_VIN:
                {
                    Status = StateMachineStatus.Communication_VIN;
                    // The stored serial number must be non-null for the reply to be used. If the
                    // command succeeds while it is still null, Status stays Communication_VIN and
                    // the step is retried.
                    string vin = mDataModel.BleDeviceInfo.SerialNumber;
                    BLEComModel.SettingCmd(VdiCommand.GetVINCmd);
                    num = BLEComModel.ComProcess(CommMode.COMMUNICATION_INFO);

                    

                    if (num > 0 && vin != null)
                    {
                        
                        string rspVin = System.Text.Encoding.Default.GetString(BLEComModel.InfoValue);
                        // Only a 17-character reply made entirely of ASCII letters and digits is
                        // passed to DecodeVIN; any other reply is shown in debug mode but not
                        // decoded.
                        if(rspVin.Length == 17 && IsNatural_Number(rspVin))
                        {
                            mDataModel.DecodeVIN(rspVin);
                        }

                        mActivity.RunOnUiThread(() => {
                            if (MainActivity.DEBUG)
                                Toast.MakeText(mContext.ApplicationContext, rspVin, ToastLength.Short).Show();
                        });

                        // If no ECU live-value IDs are known yet, Communication_LV_ID fetches them
                        // first; otherwise polling goes straight to Communication_LV.
                        if (mDataModel.AllEcuLvIds.ToList().Count <= 0)
                        {
                            Status = StateMachineStatus.Communication_LV_ID;

                        }
                        else
                        {
                            Status = StateMachineStatus.Communication_LV;
                        }
                    }
                    else if (num <= 0)
                    {
                        Status = StateMachineStatus.Communication_Init;
                    }

                    Enqueue(Status);
                }
                break;
            // On success the InfoValue reply is converted into fuel consumption in DataModel and
            // the chain ends at Idle. On failure it restarts from Communication_Init.
            case StateMachineStatus.Communication_FuelConsumption:
                {
                    Status = StateMachineStatus.Communication_FuelConsumption;
                    BLEComModel.SettingCmd(VdiCommand.GetFuelConsumptionCmd);
                    num = BLEComModel.ComProcess(CommMode.COMMUNICATION_INFO);
                    if (num > 0)
                    {
                        mDataModel.ConvertInfoValue2FuelConsumption();
                        Status = StateMachineStatus.Idle;
                    }
                    else if (num <= 0)
                        Status = StateMachineStatus.Communication_Init;
                    Enqueue(Status);
                }
                break;
            // Fetches the list of ECU live-value IDs. Any result other than success or -1 leaves
            // Status unchanged, so the step is retried; -1 restarts from Communication_Init.
            case StateMachineStatus.Communication_LV_ID:
                {
                    Status = StateMachineStatus.Communication_LV_ID;
                    num = BLEComModel.ComProcess(CommMode.COMMUNICATION_LV_ID);
                    if (num > 0)
                    {
                        mActivity.RunOnUiThread(() => {
                            if (MainActivity.DEBUG)
                                Toast.MakeText(mContext.ApplicationContext, "All Ecu Lv ID Count : " + mDataModel.AllEcuLvIds.Count, ToastLength.Short).Show();
                        });

                        Status = StateMachineStatus.READ_DTC;

                        // Page-specific steps are queued before READ_DTC. For example, on the
                        // LiveData page the queue ends with Communication_LV followed by READ_DTC.
                        // On the DTC page the queue is first cleared and then gets READ_DTC,
                        // Communication_LV and READ_DTC again.
                        AccordingPageContinueOperation();
                        TheUI.SRC.UIModel.Instance.CloseProgressDialog();
                    }
                    else if(num == -1)
                    {
                        Status = StateMachineStatus.Communication_Init;
                    }

                    Enqueue(Status);
                }
                break;
            case StateMachineStatus.Communication_Gesture:
                {
                    BLEComModel.ReadGestureValue();
                }
                break;
            case StateMachineStatus.Communication_LV:
                {
                    // While disconnected, the queue is reduced to this one step, so live-value
                    // polling resumes on its own once the link returns.
                    if (!BLEComModel.IsConnected)
                    {
                        RemoveAllMessage();
                        Status = StateMachineStatus.Communication_LV;
                        Enqueue(Status);
                        break;
                    }

                    Status = StateMachineStatus.Communication_LV;

                    if (DataModel == null)
                    {
                        Enqueue(Status);
                        break;
                    }

                    List<int> AllEcuLvIDs = DataModel.AllEcuLvIds;
                    if (AllEcuLvIDs == null)
                    {
                        Enqueue(Status);
                        break;
                    }

                    // Builds a list of IDs to request for the current page, skipping duplicates.
                    // Pages without a case here leave it empty, and the status is enqueued only
                    // inside the chunk loop below.
                    List<int> addInfoValues = new List<int>();
                    switch (UIModel.CurrentPage)
                    {
                        case Page.LiveData:
                            {
                                List<int> LiveDataPositions = TheUI.LiveDataFragment.LiveDataPositions;
                                int tempVal = 0;
                                // Positions chosen on the LiveData page index into AllEcuLvIDs; a
                                // position beyond its end is skipped.
                                foreach (int pos in LiveDataPositions)
                                {
                                    if (AllEcuLvIDs.Count > pos)
                                    {
                                        tempVal = AllEcuLvIDs[pos];
                                        if (!addInfoValues.Contains(tempVal))
                                            addInfoValues.Add(tempVal);
                                    }
                                }

                                if(TheUI.LiveDataFragment.Instance.dmData != null)
                                {
                                    if(!addInfoValues.Contains((int)TheUI.LiveDataFragment.Instance.dmData.ID))
                                        addInfoValues.Add((int)TheUI.LiveDataFragment.Instance.dmData.ID);
                                }

                                // RPM is always requested on LiveData. The fuel-system statuses
                                // are added only when the ECU list contains them.
                                if(!addInfoValues.Contains((int)LiveDataItemsSN.RPM))
                                    addInfoValues.Add((int)LiveDataItemsSN.RPM);

                                if (AllEcuLvIDs.Contains((int)LiveDataItemsSN.Fuel_System_1_Status))
                                {
                                    if (!addInfoValues.Contains((int)LiveDataItemsSN.Fuel_System_1_Status))
                                        addInfoValues.Add((int)LiveDataItemsSN.Fuel_System_1_Status);
                                }

                                if (AllEcuLvIDs.Contains((int)LiveDataItemsSN.Fuel_System_2_Status))
                                {
                                    if (!addInfoValues.Contains((int)LiveDataItemsSN.Fuel_System_2_Status))
                                        addInfoValues.Add((int)LiveDataItemsSN.Fuel_System_2_Status);
                                }

                                // Lambda is preferred for bank 1. If the ECU list lacks it, the
                                // oxygen-sensor voltage is requested instead, without checking
                                // that list.
                                if (AllEcuLvIDs.Contains((int)LiveDataItemsSN.Equivalence_Ratio_lambda_B1_S1))
                                {
                                    if (!addInfoValues.Contains((int)LiveDataItemsSN.Equivalence_Ratio_lambda_B1_S1))
                                        addInfoValues.Add((int)LiveDataItemsSN.Equivalence_Ratio_lambda_B1_S1);
                                }
                                else
                                {
                                    if (!addInfoValues.Contains((int)LiveDataItemsSN.Oxygen_Sensor_Output_Voltage_B1_S1))
                                        addInfoValues.Add((int)LiveDataItemsSN.Oxygen_Sensor_Output_Voltage_B1_S1);
                                }

                                if (AllEcuLvIDs.Contains((int)LiveDataItemsSN.Equivalence_Ratio_lambda_B2_S1))
                                {
                                    if (!addInfoValues.Contains((int)LiveDataItemsSN.Equivalence_Ratio_lambda_B2_S1))
                                        addInfoValues.Add((int)LiveDataItemsSN.Equivalence_Ratio_lambda_B2_S1);
                                }
                                else
                                {
                                    if (!addInfoValues.Contains((int)LiveDataItemsSN.Oxygen_Sensor_Output_Voltage_B2_S1))
                                        addInfoValues.Add((int)LiveDataItemsSN.Oxygen_Sensor_Output_Voltage_B2_S1);
                                }

                            }
                          
                            break;
                        case Page.Shift:
                            if (!addInfoValues.Contains((int)LiveDataItemsSN.RPM))
                                addInfoValues.Add((int)LiveDataItemsSN.RPM);
                            break;
                        case Page.DTC:
                            // The DTC page requests the values of AllReadinessIDValues, not its
                            // keys.
                            foreach(int val in DataModel.AllReadinessIDValues.Values)
                            {
                                if (!addInfoValues.Contains(val))
                                    addInfoValues.Add(val);
                            }
                            break;
                        case Page.Maintenance:
                            {
                                addInfoValues.Clear();

                                if (!addInfoValues.Contains((int)LiveDataItemsSN.ODO))
                                    addInfoValues.Add((int)LiveDataItemsSN.ODO);

                                if (!addInfoValues.Contains((int)LiveDataItemsSN.FuelConsumption))
                                    addInfoValues.Add((int)LiveDataItemsSN.FuelConsumption);

                                if (!addInfoValues.Contains((int)LiveDataItemsSN.InstantaneousFuelConsumption))
                                    addInfoValues.Add((int)LiveDataItemsSN.InstantaneousFuelConsumption);

                                if (!addInfoValues.Contains((int)LiveDataItemsSN.Trip))
                                    addInfoValues.Add((int)LiveDataItemsSN.Trip);
                            }
                            break;
                        case Page.Valve:
                            {
                                addInfoValues.Clear();

                                if (!addInfoValues.Contains((int)LiveDataItemsSN.ValveControlStatus))
                                    addInfoValues.Add((int)LiveDataItemsSN.ValveControlStatus);
                            }
                            break;
                        case Page.LVIcon:
                            {
                                addInfoValues.Clear();
                                addInfoValues.AddRange(TheUI.LVIconFragment.mList);
                            }
                            break;
                    }

                    // Groups the IDs by 10 and sends each group as its own command. Each ID is
                    // written as a big-endian 16-bit value, so an ID of 0x010C becomes the bytes
                    // 01 0C. With 25 IDs there are three sends and three enqueues.
                    foreach (List<int> chunk in addInfoValues.ChunkBy(10))
                    {
                        using (var stream = new System.IO.MemoryStream(chunk.Count))
                        {
                            var writer = new ByteBufferWriter(stream, ByteOrder.BIG_ENDIAN);
                            foreach (int val in chunk)
                            {
                                writer.Write((short)val);
                            }

                            BLEComModel.SettingCmd((byte[])stream.ToArray().Clone());
                        }

                        num = BLEComModel.ComProcess(CommMode.COMMUNICATION_LV);
                        if (num > 0)
                        {
                            // Any successful group sets Idle, and Status is not reset between
                            // groups.
                            Status = StateMachineStatus.Idle;
                        }
                        Enqueue(Status);
                    }
                }
                break;
            // Stops cyclic live-value reading, retrying until LV_STOP succeeds.
            case StateMachineStatus.StopCyclicSearch:
                {
                    Status = StateMachineStatus.StopCyclicSearch;
                    if (BLEComModel.ComProcess(CommMode.COMMUNICATION_LV_STOP) > 0)
                        Status = StateMachineStatus.Idle;

                    Enqueue(Status);
                }
                break;
            // Tried once; this case does not enqueue, so a failure is not retried here.
            case StateMachineStatus.Communication_ResetMemory:
                {
                    Status = StateMachineStatus.Communication_ResetMemory;
                    if (BLEComModel.ComProcess(CommMode.COMMUNICATION_RESET_MEMORY) > 0)
                        Status = StateMachineStatus.Idle;
                }
                break;
            // Reads trouble codes, retrying until the command succeeds.
            case StateMachineStatus.READ_DTC:
                {
                    Status = StateMachineStatus.READ_DTC;
                    if (BLEComModel.ComProcess(CommMode.COMMUNICATION_DTC) > 0)
                        Status = StateMachineStatus.Idle;

                    Enqueue(Status);
                }
                break;
            case StateMachineStatus.ValveSelfCheck:
                {
                    Status = StateMachineStatus.ValveSelfCheck;
                    if (BLEComModel.ComProcess(CommMode.ValveSelfCheck) > 0)
                        Status = StateMachineStatus.Idle;

                    Enqueue(Status);
                }
                break;
            // On success a short toast shows the valve mode now held by DataModel. The toast is
            // created on the UI thread, as Android requires.
            case StateMachineStatus.Communication_ACT:
                {
                    Status = StateMachineStatus.Communication_ACT;

                    if (BLEComModel.ComProcess(CommMode.COMMUNICATION_ACT_VALVE) > 0)
                    {
                        Status = StateMachineStatus.Idle;
                        mActivity.RunOnUiThread(() =>
                        {
                            Toast BootSwitchOnMsg = Toast.MakeText(mContext.ApplicationContext, "ACT OK. Mode : " + mDataModel.ValveMode.ToString(), ToastLength.Short);
                            BootSwitchOnMsg.Show();

                            BootSwitchOnMsg.Dispose();
                        });
                    }
                        

                    Enqueue(Status);
                }
                break;
            // Succeeds only when the command returns above 0 and SettingResultValue is true; it
            // then starts Communication_SpeedTimeCalc. Otherwise the step repeats. Every pass,
            // retries included, sets useLogDataName to 1 for the next log file.
            case StateMachineStatus.Setting_0_100_ON:
                {
                    Status = StateMachineStatus.Setting_0_100_ON;
                    BLEComModel.SettingCmd(VdiCommand.Setting0_100_ON);
                    if (BLEComModel.ComProcess(CommMode.COMMUNICATION_SETTING) > 0)
                    {
                        if(BLEComModel.SettingResultValue != null && BLEComModel.SettingResultValue == true)
                        {
                            Status = StateMachineStatus.Communication_SpeedTimeCalc;
                            myDebug.WriteLine("Setting_Start0_100 Cmd OK.");
                        }
                        
                    }
                    Enqueue(Status);

                    useLogDataName = 1;
                }
                break;
            // Switching the 0-100 measurement off ends at Idle. It retries until the device
            // confirms with SettingResultValue true.
            case StateMachineStatus.Setting_0_100_OFF:
                {
                    Status = StateMachineStatus.Setting_0_100_OFF;
                    BLEComModel.SettingCmd(VdiCommand.Setting0_100_OFF);
                    if (BLEComModel.ComProcess(CommMode.COMMUNICATION_SETTING) > 0)
                    {
                        if (BLEComModel.SettingResultValue != null && BLEComModel.SettingResultValue == true)
                        {
                            Status = StateMachineStatus.Idle;
                            myDebug.WriteLine("Setting_Stop0_100 Cmd OK.");
                        }
                    }
                    Enqueue(Status);
                }
                break;
            // Mirrors Setting_0_100_ON but sends the 0-400 command and marks the next log for
            // S0_400.bin.
            case StateMachineStatus.Setting_0_400_ON:
                {
                    Status = StateMachineStatus.Setting_0_400_ON;
                    BLEComModel.SettingCmd(VdiCommand.Setting0_400_ON);
                    if (BLEComModel.ComProcess(CommMode.COMMUNICATION_SETTING) > 0)
                    {
                        if (BLEComModel.SettingResultValue != null && BLEComModel.SettingResultValue == true) {
                            Status = StateMachineStatus.Communication_SpeedTimeCalc;
                            myDebug.WriteLine("Setting_Start0_400 Cmd OK.");
                        }
                    }
                    Enqueue(Status);

                    useLogDataName = 2;
                }
                break;
            case StateMachineStatus.Setting_0_400_OFF:
                {
                    Status = StateMachineStatus.Setting_0_400_OFF;
                    BLEComModel.SettingCmd(VdiCommand.Setting0_400_OFF);
                    if (BLEComModel.ComProcess(CommMode.COMMUNICATION_SETTING) > 0)
                    {
                        if (BLEComModel.SettingResultValue != null && BLEComModel.SettingResultValue == true)
                        {
                            Status = StateMachineStatus.Idle;
                            myDebug.WriteLine("Setting_Stop0_400 Cmd OK.");
                        }
                    }
                    Enqueue(Status);
                }
                break;
            case StateMachineStatus.ZeroTo100TimerComplete:
                // Sends the log request once and does not re-enqueue. Writing the .bin file is
                // left to BLEGetLogRawValueMethod, which uses the useLogDataName set by the last
                // Setting_..._ON case.
                BLEComModel.ComProcess(CommMode.COMMUNICATION_LOG);
                break;
            // Sends StartSpeedTimeCalcCmd through the COMMUNICATION_LV mode rather than
            // COMMUNICATION_SETTING. It retries until that succeeds.
            case StateMachineStatus.Communication_SpeedTimeCalc:
                {
                    Status = StateMachineStatus.Communication_SpeedTimeCalc;
                    BLEComModel.SettingCmd(VdiCommand.StartSpeedTimeCalcCmd);
                    if (BLEComModel.ComProcess(CommMode.COMMUNICATION_LV) > 0)
                    {
                        Status = StateMachineStatus.Idle;
                        myDebug.WriteLine("Communication_SpeedTimeCalc Cmd OK.");
                    }
                    Enqueue(Status);
                }
                break;
            // Clears trouble codes and needs SettingResultValue true as well as a positive result
            // before ending at Idle.
            case StateMachineStatus.Communication_ClearDTC:
                {
                    Status = StateMachineStatus.Communication_ClearDTC;
                    BLEComModel.SettingCmd(VdiCommand.ClearDtcCmd);
                    if (BLEComModel.ComProcess(CommMode.COMMUNICATION_SETTING) > 0)
                    {
                        if (BLEComModel.SettingResultValue != null && BLEComModel.SettingResultValue == true)
                        {
                            Status = StateMachineStatus.Idle;
                            myDebug.WriteLine("Communication_ClearDTC Cmd OK.");
                        }
                    }
                    Enqueue(Status);
                }
                break;
            // Success leaves the switch before Enqueue, so Idle is not queued. For example, three
            // WriteCommandError results in a row while connected take the count 0 to 1 and 1 to 2
            // with retries, and the third result resets it to 0 and stops. Other failures retry
            // without counting.
            case StateMachineStatus.Communication_TestPresent:
                {
                    Status = StateMachineStatus.Communication_TestPresent;
                    
                    
                    int testPresentRes = BLEComModel.ComProcess(CommMode.COMMUNICATION_TEST_PRESENT);
                    if (testPresentRes > 0)
                    {
                        testPresentErrorCount = 0;

                        Status = StateMachineStatus.Idle;
                        myDebug.WriteLine("Communication_TestPresent Cmd OK.");
                        break;
                    }
                    else
                    {
                        if(testPresentRes == (int)CommErrorCode.WriteCommandError)
                        {
                            if (BLEComModel.IsConnected && testPresentErrorCount >= 2)
                            {
                                testPresentErrorCount = 0;
                                break;
                            }
                            else
                            {
                                ++testPresentErrorCount;
                            }
                        }
                    }
                    Enqueue(Status);
                }
                break;
            // Each write case reads one value from SettingFragment on this thread, sends it as a
            // single-key write-memory command, and only logs the outcome. The step is not
            // re-enqueued, so a failed write is not retried.
            case StateMachineStatus.Communication_WriteMemory_For_SunModeSetting:
                {
                    Status = StateMachineStatus.Communication_WriteMemory_For_SunModeSetting;
                    writeMemoryKeyValues.Clear();
                    int st_wmVals = ((TheUI.SettingFragment)mFragmentTable["settingFragment"]).SunBrightness;
                    writeMemoryKeyValues.Add((int)ReadWriteMemoryID.SunModeBrightness, st_wmVals);
                    BLEComModel.SettingCmd(VdiCommand.SettingWriteMemoryCommand(writeMemoryKeyValues));
                    int writeRes = BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY);
                    if (writeRes > 0)
                    {
                        myDebug.WriteLine("WriteMemory_SunModeBrightness Cmd OK. Write Value : {0}", st_wmVals);
                    }
                    else
                    {
                        myDebug.WriteLine("WriteMemory_SunModeBrightness Cmd Failed. ");
                    }
                }            
                break;
            case StateMachineStatus.Communication_WriteMemory_For_NightModeSetting:
                {
                    Status = StateMachineStatus.Communication_WriteMemory_For_NightModeSetting;
                    writeMemoryKeyValues.Clear();
                    int st_wmVals = ((TheUI.SettingFragment)mFragmentTable["settingFragment"]).NightBrightness;
                    writeMemoryKeyValues.Add((int)ReadWriteMemoryID.NightModeBrightness, st_wmVals);
                    BLEComModel.SettingCmd(VdiCommand.SettingWriteMemoryCommand(writeMemoryKeyValues));
                    int writeRes = BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY);
                    if (writeRes > 0)
                    {
                        myDebug.WriteLine("WriteMemory_NightModeBrightness Cmd OK. Write Value : {0}", st_wmVals);
                    }
                    else
                    {
                        myDebug.WriteLine("WriteMemory_NightModeBrightness Cmd Failed. ");
                    }
                }
                break;

            case StateMachineStatus.Communication_WriteMemory_For_ValveMode_Adjust:
                {
                    Status = StateMachineStatus.Communication_WriteMemory_For_ValveMode_Adjust;
                    writeMemoryKeyValues.Clear();
                    int st_wmVals = ((TheUI.SettingFragment)mFragmentTable["settingFragment"]).ValveNormalOpenCloseMode;
                    writeMemoryKeyValues.Add((int)ReadWriteMemoryID.ValveOpenCloseMode, st_wmVals);
                    BLEComModel.SettingCmd(VdiCommand.SettingWriteMemoryCommand(writeMemoryKeyValues));
                    int writeRes = BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY);
                    if (writeRes > 0)
                    {
                        myDebug.WriteLine("WriteMemory_ValveNormalMode Cmd OK. Write Value : {0}", st_wmVals);
                    }
                    else
                    {
                        myDebug.WriteLine("WriteMemory_ValveNormalMode Cmd Failed. ");
                    }
                }
                break;

            // The RPM, TPS and delay-time values come from the fragment's Get...Text methods as
            // float.
            case StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode1RpmSetting:
                {
                    Status = StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode1RpmSetting;
                    writeMemoryKeyValues.Clear();
                    float st_wmVals = ((TheUI.SettingFragment)mFragmentTable["settingFragment"]).GetAutoMode1RpmText();
                    writeMemoryKeyValues.Add((int)ReadWriteMemoryID.ValveAuto1Mode_RPM, st_wmVals);
                    BLEComModel.SettingCmd(VdiCommand.SettingWriteMemoryCommand(writeMemoryKeyValues));
                    int writeRes = BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY);
                    if (writeRes > 0)
                    {
                        myDebug.WriteLine("WriteMemory_ValveAutoMode1RpmSetting Cmd OK. Write Value : {0}", st_wmVals);
                    }
                    else
                    {
                        myDebug.WriteLine("WriteMemory_ValveAutoMode1RpmSetting Cmd Failed. ");
                    }
                }
                break;
            case StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode2RpmSetting:
                {
                    Status = StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode2RpmSetting;
                    writeMemoryKeyValues.Clear();
                    float st_wmVals = ((TheUI.SettingFragment)mFragmentTable["settingFragment"]).GetAutoMode2RpmText();
                    writeMemoryKeyValues.Add((int)ReadWriteMemoryID.ValveAuto2Mode_RPM, st_wmVals);
                    BLEComModel.SettingCmd(VdiCommand.SettingWriteMemoryCommand(writeMemoryKeyValues));
                    int writeRes = BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY);
                    if (writeRes > 0)
                    {
                        myDebug.WriteLine("WriteMemory_ValveAutoMode2RpmSetting Cmd OK. Write Value : {0}", st_wmVals);
                    }
                    else
                    {
                        myDebug.WriteLine("WriteMemory_ValveAutoMode2RpmSetting Cmd Failed. ");
                    }
                }
                break;
            case StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode3RpmSetting:
                {
                    Status = StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode3RpmSetting;
                    writeMemoryKeyValues.Clear();
                    float st_wmVals = ((TheUI.SettingFragment)mFragmentTable["settingFragment"]).GetAutoMode3RpmText();
                    writeMemoryKeyValues.Add((int)ReadWriteMemoryID.ValveAuto3Mode_RPM, st_wmVals);
                    BLEComModel.SettingCmd(VdiCommand.SettingWriteMemoryCommand(writeMemoryKeyValues));
                    int writeRes = BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY);
                    if (writeRes > 0)
                    {
                        myDebug.WriteLine("WriteMemory_ValveAutoMode3RpmSetting Cmd OK. Write Value : {0}", st_wmVals);
                    }
                    else
                    {
                        myDebug.WriteLine("WriteMemory_ValveAutoMode3RpmSetting Cmd Failed. ");
                    }
                }
                break;


            case StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode1TpsSetting:
                {
                    Status = StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode1TpsSetting;
                    writeMemoryKeyValues.Clear();
                    float st_wmVals = ((TheUI.SettingFragment)mFragmentTable["settingFragment"]).GetAutoMode1TpsText();
                    writeMemoryKeyValues.Add((int)ReadWriteMemoryID.ValveAuto1Mode_TPS, st_wmVals);
                    BLEComModel.SettingCmd(VdiCommand.SettingWriteMemoryCommand(writeMemoryKeyValues));
                    int writeRes = BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY);
                    if (writeRes > 0)
                    {
                        myDebug.WriteLine("WriteMemory_ValveAutoMode1TpsSetting Cmd OK. Write Value : {0}", st_wmVals);
                    }
                    else
                    {
                        myDebug.WriteLine("WriteMemory_ValveAutoMode1TpsSetting Cmd Failed. ");
                    }
                }
                break;
            case StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode2TpsSetting:
                {
                    Status = StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode2TpsSetting;
                    writeMemoryKeyValues.Clear();
                    float st_wmVals = ((TheUI.SettingFragment)mFragmentTable["settingFragment"]).GetAutoMode2TpsText();
                    writeMemoryKeyValues.Add((int)ReadWriteMemoryID.ValveAuto2Mode_TPS, st_wmVals);
                    BLEComModel.SettingCmd(VdiCommand.SettingWriteMemoryCommand(writeMemoryKeyValues));
                    int writeRes = BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY);
                    if (writeRes > 0)
                    {
                        myDebug.WriteLine("WriteMemory_ValveAutoMode2TpsSetting Cmd OK. Write Value : {0}", st_wmVals);
                    }
                    else
                    {
                        myDebug.WriteLine("WriteMemory_ValveAutoMode2TpsSetting Cmd Failed. ");
                    }
                }
                break;
            case StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode3TpsSetting:
                {
                    Status = StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode3RpmSetting;
                    writeMemoryKeyValues.Clear();
                    float st_wmVals = ((TheUI.SettingFragment)mFragmentTable["settingFragment"]).GetAutoMode3TpsText();
                    writeMemoryKeyValues.Add((int)ReadWriteMemoryID.ValveAuto3Mode_TPS, st_wmVals);
                    BLEComModel.SettingCmd(VdiCommand.SettingWriteMemoryCommand(writeMemoryKeyValues));
                    int writeRes = BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY);
                    if (writeRes > 0)
                    {
                        myDebug.WriteLine("WriteMemory_ValveAutoMode3TpsSetting Cmd OK. Write Value : {0}", st_wmVals);
                    }
                    else
                    {
                        myDebug.WriteLine("WriteMemory_ValveAutoMode3TpsSetting Cmd Failed. ");
                    }
                }
                break;

            case StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode1DelayTimeSetting:
                {
                    Status = StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode1DelayTimeSetting;
                    writeMemoryKeyValues.Clear();
                    float st_wmVals = ((TheUI.SettingFragment)mFragmentTable["settingFragment"]).GetAutoMode1DelaytimeText();
                    writeMemoryKeyValues.Add((int)ReadWriteMemoryID.ValveAuto1Mode_DelayTime, st_wmVals);
                    BLEComModel.SettingCmd(VdiCommand.SettingWriteMemoryCommand(writeMemoryKeyValues));
                    int writeRes = BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY);
                    if (writeRes > 0)
                    {
                        myDebug.WriteLine("WriteMemory_ValveAutoMode1DelayTimeSetting Cmd OK. Write Value : {0}", st_wmVals);
                    }
                    else
                    {
                        myDebug.WriteLine("WriteMemory_ValveAutoMode1DelayTimeSetting Cmd Failed. ");
                    }
                }
                break;
            case StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode2DelayTimeSetting:
                {
                    Status = StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode2DelayTimeSetting;
                    writeMemoryKeyValues.Clear();
                    float st_wmVals = ((TheUI.SettingFragment)mFragmentTable["settingFragment"]).GetAutoMode2DelaytimeText();
                    writeMemoryKeyValues.Add((int)ReadWriteMemoryID.ValveAuto2Mode_DelayTime, st_wmVals);
                    BLEComModel.SettingCmd(VdiCommand.SettingWriteMemoryCommand(writeMemoryKeyValues));
                    int writeRes = BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY);
                    if (writeRes > 0)
                    {
                        myDebug.WriteLine("WriteMemory_ValveAutoMode2DelayTimeSetting Cmd OK. Write Value : {0}", st_wmVals);
                    }
                    else
                    {
                        myDebug.WriteLine("WriteMemory_ValveAutoMode2DelayTimeSetting Cmd Failed. ");
                    }
                }
                break;
            case StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode3DelayTimeSetting:
                {
                    Status = StateMachineStatus.Communication_WriteMemory_For_ValveAutoMode3DelayTimeSetting;
                    writeMemoryKeyValues.Clear();
                    float st_wmVals = ((TheUI.SettingFragment)mFragmentTable["settingFragment"]).GetAutoMode3DelaytimeText();
                    writeMemoryKeyValues.Add((int)ReadWriteMemoryID.ValveAuto3Mode_DelayTime, st_wmVals);
                    BLEComModel.SettingCmd(VdiCommand.SettingWriteMemoryCommand(writeMemoryKeyValues));
                    int writeRes = BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY);
                    if (writeRes > 0)
                    {
                        myDebug.WriteLine("WriteMemory_ValveAutoMode3DelayTimeSetting Cmd OK. Write Value : {0}", st_wmVals);
                    }
                    else
                    {
                        myDebug.WriteLine("WriteMemory_ValveAutoMode3DelayTimeSetting Cmd Failed. ");
                    }
                }
                break;


            // Runs all twelve reads in one step. Status becomes Idle only if every read succeeds,
            // but nothing is enqueued either way.
            case StateMachineStatus.Communication_ReadMemory_For_Setting:
                {
                    Status = StateMachineStatus.Communication_ReadMemory_For_Setting;
                    if (Communication_ReadMemory_For_Setting_Method() == true)
                    {
                        Status = StateMachineStatus.Idle;
                    }
                }
                break;
            // Sends the fixed WriteMemory_ClearFuel command without using writeMemoryKeyValues.
            case StateMachineStatus.Communication_WriteMemory_For_ClearFuel:
                {
                    Status = StateMachineStatus.Communication_WriteMemory_For_ClearFuel;
                    BLEComModel.SettingCmd(VdiCommand.WriteMemory_ClearFuel);
                    int writeRes = BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY);
                    if (writeRes > 0)
                    {
                        Status = StateMachineStatus.Idle;
                    }
                }
                break;
            // Clearing ODO writes 0 to ODO_Memory; SettingODO writes the maintenance page's
            // odoRemind to the same key.
            case StateMachineStatus.Communication_WriteMemory_For_ClearODO:
                {
                    Status = StateMachineStatus.Communication_WriteMemory_For_ClearODO;
                    writeMemoryKeyValues.Clear();
                    float setting_value = 0;
                    writeMemoryKeyValues.Add((int)ReadWriteMemoryID.ODO_Memory, setting_value);
                    BLEComModel.SettingCmd(VdiCommand.SettingWriteMemoryCommand(writeMemoryKeyValues));
                    int writeRes = BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY);
                    if (writeRes > 0)
                    {
                        myDebug.WriteLine("Communication_WriteMemory_For_ClearODO Cmd OK. Write Value : {0}", setting_value);
                    }
                    else
                    {
                        myDebug.WriteLine("Communication_WriteMemory_For_ClearODO Cmd Failed. ");
                    }
                }
                break;
            case StateMachineStatus.Communication_WriteMemory_For_SettingODO:
                {
                    Status = StateMachineStatus.Communication_WriteMemory_For_SettingODO;
                    writeMemoryKeyValues.Clear();
                    float setting_value = TheUI.SRC.UIModel.Instance.maintenanceFragment.odoRemind;
                    writeMemoryKeyValues.Add((int)ReadWriteMemoryID.ODO_Memory, setting_value);
                    BLEComModel.SettingCmd(VdiCommand.SettingWriteMemoryCommand(writeMemoryKeyValues));
                    int writeRes = BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY);
                    if (writeRes > 0)
                    {
                        myDebug.WriteLine("Communication_WriteMemory_For_SettingODO Cmd OK. Write Value : {0}", setting_value);
                    }
                    else
                    {
                        myDebug.WriteLine("Communication_WriteMemory_For_SettingODO Cmd Failed. ");
                    }
                }
                break;
            // The int 0 is stored as 0f in the float map, so ClearTrip sends the same value as
            // ClearODO does for its own key.
            case StateMachineStatus.Communication_WriteMemory_For_ClearTrip:
                {
                    Status = StateMachineStatus.Communication_WriteMemory_For_ClearTrip;
                    writeMemoryKeyValues.Clear();
                    int setting_value = 0;
                    writeMemoryKeyValues.Add((int)ReadWriteMemoryID.Trip_Memory, setting_value);
                    BLEComModel.SettingCmd(VdiCommand.SettingWriteMemoryCommand(writeMemoryKeyValues));
                    int writeRes = BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY);
                    if (writeRes > 0)
                    {
                        myDebug.WriteLine("Communication_WriteMemory_For_ClearTrip Cmd OK. Write Value : {0}", setting_value);
                    }
                    else
                    {
                        myDebug.WriteLine("Communication_WriteMemory_For_ClearTrip Cmd Failed. ");
                    }
                }
                break;
            case StateMachineStatus.Communication_WriteMemory_For_SettingTrip:
                {
                    Status = StateMachineStatus.Communication_WriteMemory_For_SettingTrip;
                    writeMemoryKeyValues.Clear();
                    float setting_value = TheUI.SRC.UIModel.Instance.maintenanceFragment.tripRemind;
                    writeMemoryKeyValues.Add((int)ReadWriteMemoryID.Trip_Memory, setting_value);
                    BLEComModel.SettingCmd(VdiCommand.SettingWriteMemoryCommand(writeMemoryKeyValues));
                    int writeRes = BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY);
                    if (writeRes > 0)
                    {
                        myDebug.WriteLine("Communication_WriteMemory_For_SettingTrip Cmd OK. Write Value : {0}", setting_value);
                    }
                    else
                    {
                        myDebug.WriteLine("Communication_WriteMemory_For_SettingTrip Cmd Failed. ");
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Blocks the calling thread until Bluetooth is enabled, polling every millisecond, and then
    /// waits 3000 ms more. Then, with a saved name, it binds that name and queues
    /// DeviceSynchronous, which starts the connect chain. With no saved name it only starts
    /// scanning; Communication_Init is later queued by BLEConnectedMethod when a connection is
    /// reported.
    /// </summary>
    public override void SettingPreCondition()
    {
        if(!BLEComModel.IsBtEnabled)
        {
            UIModel.SetProgerssDialogMessage(mContext.Resources.GetString(Resource.String.State_CBTSNStr));
            UIModel.ShowCheckBTSwitchAlertDialog();
            while (!BLEComModel.IsBtEnabled)
            {
                Thread.Sleep(1);
            }

            Thread.Sleep(3000);

            string showString = mContext.Resources.GetString(Resource.String.State_ConnectingStr) + StoredBleDeviceName + "...";
            UIModel.SetProgerssDialogMessage(showString);
        }

        if (IsUsingChoiceMultipleDeviceMode)
        {
            if (StoredBleDeviceName.Equals(""))
            {
                BLEComModel.StartScan();
            }
            else
            {
                if (UseCommunicationMode)
                    UIModel.ShowProgressDialog();
            }
        }
        else
        {
            if (UseCommunicationMode)
                UIModel.ShowProgressDialog();
        }

        if (IsUsingChoiceMultipleDeviceMode)
        {
            if (!StoredBleDeviceName.Equals(""))
            {
                BLEComModel.BindDeviceName(StoredBleDeviceName);

                string showString = mContext.Resources.GetString(Resource.String.State_ConnectingStr) + StoredBleDeviceName + "...";
                UIModel.SetProgerssDialogMessage(showString);
                Status = StateMachineStatus.DeviceSynchronous;
                Enqueue(Status);
            }
        }
        else
        {
            string showString = mContext.Resources.GetString(Resource.String.State_ConnectingStr) + StoredBleDeviceName + "...";
            UIModel.SetProgerssDialogMessage(showString);
            Status = StateMachineStatus.DeviceSynchronous;
            Enqueue(Status);
        }
    }

    /// <summary>
    /// Handles one queued status and then, until IsReadOk is true, requests each device-info value
    /// that is still missing. Any exception is logged and swallowed. The status that threw has
    /// already been removed by Dequeue, so it is not retried unless something queues it again.
    /// </summary>
    public override void DoSomething()
    {
        try
        {
            if(UseCommunicationMode)
                StateMachineProcess();

            if (mDataModel != null && UseCommunicationMode && IsReadOk == false)
            {
                if (mDataModel.DeviceInfo_FirmwareRevistion == null)
                {
                    if (BLEComModel != null)
                        BLEComModel.ReadFirmwareRevision();
                }

                if (mDataModel.DeviceInfo_SoftwareRevision == null)
                {
                    if (BLEComModel != null)
                        BLEComModel.ReadSoftwareRevision();
                }

                if (mDataModel.DeviceInfo_SerialNumber == null)
                {
                    if (BLEComModel != null)
                        BLEComModel.ReadSerialNumber();
                }

                // IsReadOk becomes true only when all three values have arrived, possibly over
                // several calls.
                if(mDataModel.DeviceInfo_SerialNumber != null && mDataModel.DeviceInfo_FirmwareRevistion != null && mDataModel.DeviceInfo_SoftwareRevision != null)
                {
                    IsReadOk = true;
                }
            }
            
        }
        catch (Exception e)
        {
            myDebug.WriteLine("StateMachine Crash.");
            myDebug.WriteLine(e.StackTrace);
        }
    }

    private void ShowThreadInfo(Java.Lang.Thread t)
    {
        myDebug.WriteLine("Thread id = {0} , name = {1}", t.Id, t.Name);
    }

    /// <summary>
    /// Counts Java threads that are currently in the Runnable state, from a snapshot taken by
    /// AllStackTraces.
    /// </summary>
    private int ThreadCounts
    {
        get
        {
            ICollection<Java.Lang.Thread> keys = Java.Lang.Thread.AllStackTraces.Keys;
            int c = 0;
            foreach (Java.Lang.Thread t in keys)
            {
                if (t.GetState() == Java.Lang.Thread.State.Runnable)
                {
                    ++c;
                }
            }

            return c;
        }
    }

    /// <summary>
    /// Returns the index of the current page in pages. It returns 0, the same as Home, when UIModel
    /// is null or the page is not in that list, such as Setting.
    /// </summary>
    private int GetCurrentPagePos()
    {
        if (UIModel == null)
            return 0;

        int pos = 0;

        Page currentPage = UIModel.CurrentPage;
        foreach (Page page in pages)
        {
            if (page.Equals(currentPage))
                return pos;

            ++pos;
        }

        return 0;
    }

    /// <summary>
    /// Acts only when the gesture reading changes. LEFT moves one page back and RIGHT one page
    /// forward from the page currently shown.
    /// </summary>
    private void UseGesture2ChangePage()
    {
        currentGesturePos = mDataModel.GestureValue;
        if (prevGesturePos != currentGesturePos)
        {
            prevGesturePos = currentGesturePos;

            pagePos = GetCurrentPagePos();

            switch (currentGesturePos)
            {
                case GesturePos.LEFT:
                    --pagePos;
                    break;
                case GesturePos.RIGHT:
                    ++pagePos;
                    break;
                case GesturePos.NONE:
                    break;
            }

            // Steps past either end are clamped and then wrapped. For example, RIGHT on Valve (7)
            // gives 8, which becomes 0 (Home), while LEFT on Home gives -1, which stays 0.
            if (pagePos <= 0)
            {
                pagePos = 0;
            }
            else if (pagePos >= pageMaxPos)
            {
                pagePos = pageMaxPos;
            }

            if(pagePos >= pageMaxPos)
            {
                pagePos = 0;
            }

            // Scrolls the page strip to its start at index 0 and to its end from index 5 (8 - 3)
            // onward, that is DTC, Shift and Valve.
            if(pagePos <= 0)
            {
                UIModel.SlideScrollView2Start();
            }
            else if(pagePos >= pageMaxPos - 3)
            {
                UIModel.SlideScrollView2End();
            }    
            
            mPage = pages[pagePos];

            // Fragment switches run on the UI thread. The statuses sent from here reach the queue
            // under its lock.
            mActivity.RunOnUiThread(() =>
            {
                switch (mPage)
                {
                    case Page.Home:
                        UIModel.CurrentPage = Page.Home;
                        UIModel.SwitchFragment(UIModel.FragmentTable["homeFragment"], "homeFragment");
                        break;
                    case Page.Log:
                        UIModel.CurrentPage = Page.Log;
                        UIModel.SwitchFragment(UIModel.FragmentTable["logFragment"], "logFragment");
                        break;
                    case Page.LiveData:
                        UIModel.CurrentPage = Page.LiveData;
                        UIModel.SwitchFragment(UIModel.FragmentTable["liveDataFragment"], "liveDataFragment");
                        Instance.SendMessage(StateMachineStatus.StopCyclicSearch);
                        Instance.SendMessage(StateMachineStatus.Communication_LV);
                        break;
                    case Page.DTC:
                        UIModel.CurrentPage = Page.DTC;
                        UIModel.SwitchFragment(UIModel.FragmentTable["dtcFragment"], "dtcFragment");
                        // The DTC page clears old codes and the whole queue, so READ_DTC is the
                        // next step to run.
                        DataModel.ClearDtcValues();
                        Instance.RemoveAllMessage();
                        Instance.SendMessage(StateMachineStatus.READ_DTC);
                        break;
                    case Page.Shift:
                        UIModel.CurrentPage = Page.Shift;
                        UIModel.SwitchFragment(UIModel.FragmentTable["shiftFragment"], "shiftFragment");
                        Instance.SendMessage(StateMachineStatus.StopCyclicSearch);
                        Instance.SendMessage(StateMachineStatus.Communication_LV); 
                        break;
                    case Page.Valve:
                        UIModel.CurrentPage = Page.Valve;
                        UIModel.SwitchFragment(UIModel.FragmentTable["valveFragment"], "valveFragment");
                        break;
                    case Page.Speed0_100:
                        UIModel.CurrentPage = Page.Speed0_100;
                        UIModel.SwitchFragment(UIModel.FragmentTable["zero2HundredFragment"], "zero2HundredFragment");
                        Instance.SendMessage(StateMachineStatus.StopCyclicSearch);
                        break;
                    case Page.Speed0_400:
                        UIModel.CurrentPage = Page.Speed0_400;
                        UIModel.SwitchFragment(UIModel.FragmentTable["zero24HundredFragment"], "zero24HundredFragment");
                        Instance.SendMessage(StateMachineStatus.StopCyclicSearch);
                        break;
                    case Page.LVIcon:
                        UIModel.CurrentPage = Page.LVIcon;
                        UIModel.SwitchFragment(UIModel.FragmentTable["lVIconFragment"], "lVIconFragment");
                        Instance.SendMessage(StateMachineStatus.StopCyclicSearch);
                        break;
                    case Page.Setting:
                    case Page.NotConnectedWarningPage:
                    case Page.UnknownDeviceWarningPage:
                    default:
                        break;
                }

            });
        }
    }

    private void Test()
    {
        if (!UIModel.IsScrollInEndPos)
        {
            if (UIModel.SlideScrollView2End())
                myDebug.WriteLine("SLIDE TO END.");
        }
    }

    /// <summary>
    /// True only for a non-empty string made entirely of ASCII letters and digits. For example,
    /// "AB12" passes, while "AB-12" and "" fail.
    /// </summary>
    public bool IsNatural_Number(string str)
    {
        if (reg1 == null)
        {
            reg1 = new Regex(@"^[A-Za-z0-9]+$");
        }

        return reg1.IsMatch(str);
    }

    /// <summary>
    /// Reads twelve settings in a fixed order: sun and night brightness, valve mode, then RPM, TPS
    /// and delay time for auto modes 1 to 3. The first failed read returns false, and values read
    /// before it have already been sent to the UI.
    /// </summary>
    private bool Communication_ReadMemory_For_Setting_Method()
    {
        Status = StateMachineStatus.Communication_ReadMemory_For_Setting;
        BLEComModel.SettingCmd(VdiCommand.ReadMemory_SunModeBrightness);
        if (BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY) > 0)
        {
            // Copied into a local before the lambda runs on the UI thread, so the fragment gets
            // the value read by this command.
            int st_rwmVals = mDataModel.ReadMemory_SunModeBrightnessValue;
            mActivity.RunOnUiThread(() => {
                ((TheUI.SettingFragment)mFragmentTable["settingFragment"]).SetSunModeSeekbarValue(st_rwmVals);
            });
            myDebug.WriteLine("ReadMemory_SunModeBrightness Cmd OK. , ReadValue: {0}", st_rwmVals);
        }
        else
        {
            return false;
        }

        BLEComModel.SettingCmd(VdiCommand.ReadMemory_NightModeBrightness);
        if (BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY) > 0)
        {
            int st_rwmVals = mDataModel.ReadMemory_NightModeBrightnessValue;
            mActivity.RunOnUiThread(() => {
                ((TheUI.SettingFragment)mFragmentTable["settingFragment"]).SetNightModeSeekbarValue(st_rwmVals);
            });
            myDebug.WriteLine("ReadMemory_NightModeBrightnessValue Cmd OK. , ReadValue: {0}", st_rwmVals);
        }
        else
        {
            return false;
        }

        BLEComModel.SettingCmd(VdiCommand.ReadMemory_ValveMode);
        if (BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY) > 0)
        {
            int st_rwmVals = mDataModel.ReadMemory_ValveNormalOpenCloseMode;
            // Any positive valve-mode value checks the switch; 0 or a negative value unchecks it.
            bool result = st_rwmVals > 0 ? true : false;
            mActivity.RunOnUiThread(() => {
                ((TheUI.SettingFragment)mFragmentTable["settingFragment"]).SetValveSwitchChecked(result);
            });
            myDebug.WriteLine("ReadMemory_ValveModeValue Cmd OK. , ReadValue: {0}", st_rwmVals);
        }
        else
        {
            return false;
        }

        BLEComModel.SettingCmd(VdiCommand.ReadMemory_AutoMode1RPM);
        if (BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY) > 0)
        {
            int st_rwmVals = mDataModel.ReadMemory_ValveAutoMode1RpmValue;
            mActivity.RunOnUiThread(() => {
                ((TheUI.SettingFragment)mFragmentTable["settingFragment"]).SetAutoMode1RpmText(st_rwmVals);
            });
            myDebug.WriteLine("ReadMemory_ValveAutoMode1RpmValue Cmd OK. , ReadValue: {0} rpm", st_rwmVals);
        }
        else
        {
            return false;
        }

        BLEComModel.SettingCmd(VdiCommand.ReadMemory_AutoMode1TPS);
        if (BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY) > 0)
        {
            float st_rwmVals = mDataModel.ReadMemory_ValveAutoMode1TpsValue;
            mActivity.RunOnUiThread(() => {
                ((TheUI.SettingFragment)mFragmentTable["settingFragment"]).SetAutoMode1TpsText(st_rwmVals);
            });
            myDebug.WriteLine("ReadMemory_ValveAutoMode1TpsValue Cmd OK. , ReadValue: {0} %", st_rwmVals);
        }
        else
        {
            return false;
        }

        BLEComModel.SettingCmd(VdiCommand.ReadMemory_AutoMode1DelayTime);
        if (BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY) > 0)
        {
            int st_rwmVals = mDataModel.ReadMemory_ValveAutoMode1DelayTime;
            mActivity.RunOnUiThread(() => {
                ((TheUI.SettingFragment)mFragmentTable["settingFragment"]).SetAutoMode1DelayTimeText(st_rwmVals);
            });
            myDebug.WriteLine("ReadMemory_ValveAutoMode1DelayTime Cmd OK. , ReadValue: {0} ms", st_rwmVals);
        }
        else
        {
            return false;
        }

        BLEComModel.SettingCmd(VdiCommand.ReadMemory_AutoMode2RPM);
        if (BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY) > 0)
        {
            int st_rwmVals = mDataModel.ReadMemory_ValveAutoMode2RpmValue;
            mActivity.RunOnUiThread(() => {
                ((TheUI.SettingFragment)mFragmentTable["settingFragment"]).SetAutoMode2RpmText(st_rwmVals);
            });
            myDebug.WriteLine("ReadMemory_ValveAutoMode2RpmValue Cmd OK. , ReadValue: {0} rpm", st_rwmVals);
        }
        else
        {
            return false;
        }

        BLEComModel.SettingCmd(VdiCommand.ReadMemory_AutoMode2TPS);
        if (BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY) > 0)
        {
            float st_rwmVals = mDataModel.ReadMemory_ValveAutoMode2TpsValue;
            mActivity.RunOnUiThread(() => {
                ((TheUI.SettingFragment)mFragmentTable["settingFragment"]).SetAutoMode2TpsText(st_rwmVals);
            });
            myDebug.WriteLine("ReadMemory_ValveAutoMode2TpsValue Cmd OK. , ReadValue: {0} %", st_rwmVals);
        }
        else
        {
            return false;
        }

        BLEComModel.SettingCmd(VdiCommand.ReadMemory_AutoMode2DelayTime);
        if (BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY) > 0)
        {
            int st_rwmVals = mDataModel.ReadMemory_ValveAutoMode2DelayTime;
            mActivity.RunOnUiThread(() => {
                ((TheUI.SettingFragment)mFragmentTable["settingFragment"]).SetAutoMode2DelayTimeText(st_rwmVals);
            });
            myDebug.WriteLine("ReadMemory_ValveAutoMode2DelayTime Cmd OK. , ReadValue: {0} ms", st_rwmVals);
        }
        else
        {
            return false;
        }

        BLEComModel.SettingCmd(VdiCommand.ReadMemory_AutoMode3RPM);
        if (BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY) > 0)
        {
            int st_rwmVals = mDataModel.ReadMemory_ValveAutoMode3RpmValue;
            mActivity.RunOnUiThread(() => {
                ((TheUI.SettingFragment)mFragmentTable["settingFragment"]).SetAutoMode3RpmText(st_rwmVals);
            });
            myDebug.WriteLine("ReadMemory_ValveAutoMode3RpmValue Cmd OK. , ReadValue: {0} rpm", st_rwmVals);
        }
        else
        {
            return false;
        }

        BLEComModel.SettingCmd(VdiCommand.ReadMemory_AutoMode3TPS);
        if (BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY) > 0)
        {
            float st_rwmVals = mDataModel.ReadMemory_ValveAutoMode3TpsValue;
            mActivity.RunOnUiThread(() => {
                ((TheUI.SettingFragment)mFragmentTable["settingFragment"]).SetAutoMode3TpsText(st_rwmVals);
            });
            myDebug.WriteLine("ReadMemory_ValveAutoMode3TpsValue Cmd OK. , ReadValue: {0} %", st_rwmVals);
        }
        else
        {
            return false;
        }

        BLEComModel.SettingCmd(VdiCommand.ReadMemory_AutoMode3DelayTime);
        if (BLEComModel.ComProcess(CommMode.COMMUNICATION_READ_WRITE_MEMORY) > 0)
        {
            int st_rwmVals = mDataModel.ReadMemory_ValveAutoMode3DelayTime;
            mActivity.RunOnUiThread(() => {
                ((TheUI.SettingFragment)mFragmentTable["settingFragment"]).SetAutoMode3DelayTimeText(st_rwmVals);
            });
            myDebug.WriteLine("ReadMemory_ValveAutoMode3DelayTime Cmd OK. , ReadValue: {0} ms", st_rwmVals);
        }
        else
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Queues the work the current page needs after the ECU IDs are known. Pages without a case
    /// here queue nothing.
    /// </summary>
    public void AccordingPageContinueOperation()
    {
        switch (UIModel.CurrentPage)
        {
            case Page.Log:
                Instance.SendMessage(StateMachineStatus.Communication_FuelConsumption);
                break;
            case Page.LiveData:
                Instance.SendMessage(StateMachineStatus.Communication_LV);
                break;
            // The DTC page drops everything already queued and then asks for codes before live
            // values.
            case Page.DTC:
                DataModel.ClearDtcValues();
                Instance.RemoveAllMessage();
                Instance.SendMessage(StateMachineStatus.READ_DTC);
                Instance.SendMessage(StateMachineStatus.Communication_LV);
                break;
            case Page.Valve:
                Instance.SendMessage(StateMachineStatus.Communication_LV);
                break;
            case Page.Shift:
                Instance.SendMessage(StateMachineStatus.Communication_LV);
                break;
            case Page.Setting:
                Instance.SendMessage(StateMachineStatus.Communication_ReadMemory_For_Setting);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Ends the app by killing its own process.
    /// </summary>
    public void CloseApp()
    {
        Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        Java.Lang.JavaSystem.Exit(10);
    }

    /// <summary>
    /// Creates the log folder under external storage. Mkdirs also creates missing parent folders,
    /// and WriteLogBin writes into this folder.
    /// </summary>
    public void CreateDIR()
    {
        File mydir = new File(global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + "/RALVAZA_DB/");
        if (!mydir.Exists())
        {
            mydir.Mkdirs();
        }
    }

    /// <summary>
    /// OpenWrite does not truncate an existing file. SetLength(0) clears it first, so a shorter log
    /// leaves no bytes from an older, longer one.
    /// </summary>
    public void WriteLogBin(string fileName, byte[] RawValues)
    {

        using (var file = System.IO.File.OpenWrite(global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + "/RALVAZA_DB/" + fileName))
        {
            file.SetLength(0);
            file.Write(RawValues, 0, RawValues.Length);
            file.Close();
        }
                
    }

    /// <summary>
    /// Reads through the static DataModel, which is null until InitModels has run.
    /// </summary>
    public Dictionary<int, DmData> GetDmValues()
    {
       return DataModel.DmLorbefenDBHelper.DmValues;
    }
}
