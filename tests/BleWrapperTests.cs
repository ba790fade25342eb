using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Bluetooth;
using CaldaRel.Data;
using CaldaRel.Data.Unpacker;
using CaldaRel.Database.LorbefenDBHelper;
using CommonLib.CaldaRel.Data;
using SyviTec.Communication.BLE;
using SyviTec.Communication.BLE.AndroidBLE;
using Xunit;

// 002_SyviTec's BLEWrapper against the device stand-in, driven as CommunicationModel.ComProcess drives it (same calls,
// same arguments, same waits), from a non-UI thread while a UI thread runs the main looper.
public sealed class BleLink : IDisposable
{
    public const string Name = "V.Dialogue_BLE_4321";
    public const string Address = "00:11:22:33:44:21";
    public const string Vin = "ZDM1RADN0WB012345";
    public static readonly byte[] Log = Enumerable.Range(0, 45).Select(i => (byte)(i * 7 + 3)).ToArray();

    private readonly string dataFolder = Path.Combine(Path.GetTempPath(), "ble-test-" + Guid.NewGuid().ToString("N"));
    private readonly Thread ui;
    public readonly VdiDevice.Device Device;
    public readonly BLEWrapper Ble;
    public readonly BleVdiDataUnpacker Lv;
    public readonly DtcDataUnpacker Dtc;
    public readonly RALVAZAReadWriteMemoryValue Memory = new RALVAZAReadWriteMemoryValue();
    public readonly BleDeviceInfo Info = new BleDeviceInfo();
    public string FoundName, FoundAddress;
    public bool ScanOk, ConnectOk;
    public int InitResult;
    public byte[] LogBytes;

    public BleLink()
    {
        Directory.CreateDirectory(dataFolder);
        string state = Path.Combine(dataFolder, "device.txt");
        File.WriteAllLines(state, new[]
        {
            "name " + Name, "address " + Address, "serial VDB4321", "firmware B26", "software 3.01,0042", "vin " + Vin,
            "lv 2 2750", "lv 5 91.5", "lv 13 42", "lv 66 12.75", "dtc 0301", "dtc 0171", "mem 0xC8 80",
            "log " + Convert.ToHexString(Log),
        });
        Device = VdiDevice.Device.Load(state);
        lock (BlePeripherals.All)
        {
            BlePeripherals.All.Clear();
            BlePeripherals.All.Add(Device);
        }
        Activity activity = null;
        using (ManualResetEventSlim ready = new ManualResetEventSlim())
        {
            ui = new Thread(() =>
            {
                AndroidHostRuntime.Init(dataFolder, "TheUI.TheUI");
                AndroidHostRuntime.BluetoothEnabled = true;
                activity = new Activity();
                ready.Set();
                AndroidHostRuntime.Loop(Timeout.InfiniteTimeSpan);
            }) { IsBackground = true };
            ui.Start();
            ready.Wait();
        }
        DmLorbefenDBHelper dm = new DmLorbefenDBHelper(Asset("DM.dat"), "ble/DM.dat", "USA", Encoding.Unicode);
        Lv = new BleVdiDataUnpacker(dm);
        Dtc = new DtcDataUnpacker(Asset("DTC.dat"), "ble/DTC.dat", "USA", Encoding.Unicode);

        // CommunicationModel's constructor and BindDataModel; StateMachine's callbacks.
        Ble = new BLEWrapper(activity, "V.Dialogue_BLE_");
        Ble.BindLVUnpacker(Lv);
        Ble.BindDtcUnpacker(Dtc);
        Ble.BindRALVAZAReadWriteMemoryValue(Memory);
        Ble.BindBleDeviceInfo(Info);
        Ble.BLEDiscoveredDeviceAction = (name, mac, rssi) => { FoundName = name; FoundAddress = mac; };
        Ble.BLEGetLogRawValueAction = (index, all, block, total, ok) => { if (ok && total != null) LogBytes = total; };
        Ble.BLEConnectOverTime = () => { };

        Com(() =>
        {
            // StateMachine DeviceSynchronous: CommMode.Scan (INIT).
            Ble.SetScanTimeout(10 * 1000);
            ScanOk = Ble.InitAsync().Result;
            // DeviceConnect: CommMode.Connect (BLEDEVICECONNECT), then DoSomething reads the device info until all are in.
            ConnectOk = !Ble.IsConnected && Ble.Connect();
            DateTime end = DateTime.UtcNow.AddSeconds(20);
            while ((!Ble.IsConnected || Info.SerialNumber == null || Info.FirmwareRevision == null || Info.SoftwareRevision == null)
                && DateTime.UtcNow < end)
            {
                if (Info.FirmwareRevision == null) Ble.ReadFirmwareRevision();
                if (Info.SoftwareRevision == null) Ble.ReadSoftwareRevision();
                if (Info.SerialNumber == null) Ble.ReadSerialNumber();
                Thread.Sleep(100);
            }
            // DeviceSynchronousWithConvertInfo: CommMode.InitByApp (INIT_CMD).
            if (Ble.IsConnected)
            {
                VdiCommand.GetDMItemMultiBlockIdCmd[0] = 0x00;
                VdiCommand.GetDtcItemMultiBlockIdCmd[0] = 0x00;
                Ble.Setting(ProtocolType.CONTROLLER);
                byte[] resultVal = Ble.SendAndReadDataAsync(VdiCommand.InitCmd).Result;
                InitResult = resultVal == null ? -1 : resultVal.Length;
            }
            return 0;
        });
    }

    private static Stream Asset(string name) => File.OpenRead(Path.Combine(AppContext.BaseDirectory, "LorbefenDB", name));

    // ComProcess runs on the StateMachine's thread: no synchronization context, blocking on .Result.
    public static T Com<T>(Func<T> job)
    {
        return Task.Run(job).Result;
    }

    // CommMode.INFO_CMD / IPD_RW: the buffer set by SettingCmd goes to the Info / RW service.
    public int SendBuffer(ProtocolType type, byte[] cmdBuffer)
    {
        return Com(() =>
        {
            Ble.Setting(type);
            byte[] resultVal = Ble.SendAndReadDataAsync(cmdBuffer).Result;
            return resultVal == null ? -1 : resultVal.Length;
        });
    }

    public void Dispose()
    {
        Com(() => Ble.Disconnect());
        lock (BlePeripherals.All)
        {
            BlePeripherals.All.Remove(Device);
        }
        Device.Disconnect();
        AndroidHostRuntime.Quit();
        ui.Join(TimeSpan.FromSeconds(5));
        Directory.Delete(dataFolder, true);
    }
}

[Collection("AndroidHostRuntime")]
public class BleWrapperTests : IClassFixture<BleLink>
{
    private readonly BleLink link;

    public BleWrapperTests(BleLink link)
    {
        this.link = link;
    }

    [Fact]
    public void ScanConnectAndDiscoveryReadTheInterfaceThenInitIsAccepted()
    {
        Assert.True(link.ScanOk && link.ConnectOk);
        Assert.Equal(BleLink.Name, link.FoundName);
        Assert.Equal(BleLink.Address, link.FoundAddress);
        Assert.True(link.Ble.IsConnected);
        Assert.Equal("VDB4321", link.Info.SerialNumber);
        Assert.Equal("B26", link.Info.FirmwareRevision);
        Assert.Equal(26, link.Ble.FirmwareRevisionNum);
        Assert.Equal("3.01", link.Info.SoftwareRevision);
        Assert.Equal("0042", link.Info.DatabaseRevision);
        Assert.Equal(1, link.InitResult);
    }

    [Fact]
    public void VinComesBack()
    {
        Assert.Equal(BleLink.Vin.Length, link.SendBuffer(ProtocolType.INFO, VdiCommand.GetVINCmd));

        Assert.Equal(BleLink.Vin, Encoding.ASCII.GetString(link.Ble.GetInfoValue()));
    }

    [Fact]
    public void LiveDataIdListArrivesThenSelectedIdsGetTheirValues()
    {
        BLEWrapper ble = link.Ble;
        BleLink.Com(() =>
        {
            // CommMode.GetVin (GET_LVIDS_CMD): the count, then blocks 1..N.
            ble.Setting(ProtocolType.CONNECTION);
            byte[] resultVal = ble.SendAndReadDataAsync(VdiCommand.GetDMItemMultiBlockIdCmd).Result;
            int lvIdCount = resultVal == null ? 0 : ble.GetLvIdCount();
            for (int i = 0; i < lvIdCount; i++)
            {
                VdiCommand.GetDMItemMultiBlockIdCmd[0]++;
                resultVal = ble.SendAndReadDataAsync(VdiCommand.GetDMItemMultiBlockIdCmd).Result;
                if (resultVal != null)
                    link.Lv.Add((byte[])ble.GetLvIdValue().Clone()); // DataModel.CollectSupportedEcuLvIds
                else
                    i = i <= 1 ? 1 : i - 1;
            }
            return 0;
        });
        Assert.Equal(new[] { 2, 5, 13, 66 }, link.Lv.AllDmIDValues.Values);

        // LV_STOP_CMD, then LV_RUN_CMD (SettingAndNotWaitRspMode) with big-endian ids 2 and 66.
        BleLink.Com(() =>
        {
            link.Lv.ClearLVData();
            ble.Setting(ProtocolType.READ);
            ble.SendAndReadDataAsync(VdiCommand.StopLVCmd).Wait();
            byte[] cmdBuffer = { 0x00, 0x02, 0x00, 0x42 };
            link.Lv.Setting(cmdBuffer);
            ble.Setting(ProtocolType.READ);
            return ble.SendAndReadDataAsync((byte[])cmdBuffer.Clone()).Result;
        });
        for (int wait = 0; wait < 100 && link.Lv.Values.Count < 2; wait++)
        {
            Thread.Sleep(50);
        }
        Assert.Equal(2750f, link.Lv.Values[2]);
        Assert.Equal(12.75f, link.Lv.Values[66]);
        Assert.False(link.Lv.Values.ContainsKey(5));
    }

    [Fact]
    public void DtcReadReturnsTheDeviceCodes()
    {
        BLEWrapper ble = link.Ble;
        int result = BleLink.Com(() =>
        {
            // CommMode.GetChart30 (DTC_CMD): 19 FF on the setting service, then count (FF while busy) and blocks.
            ble.Setting(ProtocolType.CONTROLLER);
            if (ble.SendAndReadDataAsync(VdiCommand.DtcSettingCmd).Result == null || ble.GetSettingValue()[0] != 0x01)
            {
                return -1;
            }
            ble.Setting(ProtocolType.DATA);
            int dtcBlockCount;
            do
            {
                if (ble.SendAndReadDataAsync(VdiCommand.GetDtcItemMultiBlockIdCmd).Result == null)
                {
                    return -1;
                }
                dtcBlockCount = ble.GetDTCBlocksCount();
            } while (dtcBlockCount == 255);
            link.Dtc.Clear();
            for (int i = 1; i <= dtcBlockCount; i++)
            {
                VdiCommand.GetDtcItemMultiBlockIdCmd[0] = (byte)i;
                if (ble.SendAndReadDataAsync(VdiCommand.GetDtcItemMultiBlockIdCmd).Result == null)
                {
                    i = i <= 2 ? 1 : i - 1; // CM: i--, at least 1
                }
            }
            VdiCommand.GetDtcItemMultiBlockIdCmd[0] = 0x00;
            return 1;
        });

        Assert.Equal(1, result);
        Assert.Equal(new[] { 0x0171, 0x0301 }, link.Dtc.ValuesMap.Keys.OrderBy(k => k));
        Assert.Equal("P0171", link.Dtc.ValuesMap[0x0171].DtcCodeForDisplay);
    }

    [Fact]
    public void MemoryWriteThenReadReturnsTheWrittenValue()
    {
        // WriteMemory (IPD_RW) with the sun-mode brightness cell (200 = 0xC8), then the Settings page's read of it.
        LinkedHashMap<int, float> writeMemoryKeyValues = new LinkedHashMap<int, float>();
        writeMemoryKeyValues.Add(200, 65);
        Assert.Equal(1, link.SendBuffer(ProtocolType.RALVAZA, VdiCommand.SettingWriteMemoryCommand(writeMemoryKeyValues)));
        Assert.True(link.Memory.IsReadWriteOK);

        Assert.Equal(5, link.SendBuffer(ProtocolType.RALVAZA, VdiCommand.ReadMemory_SunModeBrightness));
        Assert.Equal(65, link.Memory.SunModeBrightnessValue);
    }

    [Fact]
    public void LogDownloadReturnsTheDeviceLogBytes()
    {
        BLEWrapper ble = link.Ble;
        BleLink.Com(() =>
        {
            // LOG_GET_FULL_CMD: 00 00 for the count, then 00 i for block i.
            ble.Setting(ProtocolType.GENERAL);
            byte[] resultVal = ble.SendAndReadDataAsync(VdiCommand.GetLogItemMultiBlockIdCmd).Result;
            int logBlockCount = resultVal == null ? 0 : ble.GetLogBlocksCount();
            for (int i = 0; i < logBlockCount; i++)
            {
                VdiCommand.GetLogItemMultiBlockIdCmd[1] = (byte)i;
                if (ble.SendAndReadDataAsync(VdiCommand.GetLogItemMultiBlockIdCmd).Result == null)
                {
                    i = i <= 1 ? 1 : i - 1;
                }
            }
            VdiCommand.GetLogItemMultiBlockIdCmd[0] = 0x00;
            VdiCommand.GetLogItemMultiBlockIdCmd[1] = 0x00;
            return logBlockCount;
        });

        Assert.Equal(BleLink.Log, link.LogBytes);
    }
}
