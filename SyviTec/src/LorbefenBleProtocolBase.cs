/*
 * Base for protocols that talk to a single BLE peripheral through a BLEWrapper that all instances
 * share. Each protocol is named by three four-hex-digit codes, one each for the service, write and
 * read characteristics. The UUID properties build full UUIDs from those codes on first use and
 * then cache them. WriteValueProcess sends a command and blocks until the reply arrives.
 * ReadValueProcess acts as the characteristic callback and keeps a copy of any value read from the
 * read characteristic.
 */
using Android.Bluetooth;
using SyviTec.Communication.BLE;
using SyviTec.Communication.BLE.AndroidBLE;
using Java.Util;
using System;

public abstract class LorbefenBleProtocolBase
{
    /// <summary>
    /// Static, so every protocol instance uses the wrapper passed to the most recently run
    /// constructor.
    /// </summary>
    protected static BLEWrapper BLEPeripheral = null;

    /// <summary>
    /// "XXXX" is replaced by a four-digit code. For example, "f802" gives
    /// "6274f802-506f-7765-7265-64627949434d".
    /// </summary>
    protected static readonly string LORBEFEN_UUID_BASE_STR = "6274XXXX-506f-7765-7265-64627949434d";

    protected string mServiceUuid4Code;
    protected string mWriteUuid4Code;
    protected string mReadUuid4Code;

    protected UUID _ServiceUuid;
    protected UUID _WriteUuid;
    protected UUID _ReadUuid;

    public UUID ServiceUuid
    {
        get
        {
            if (mServiceUuid4Code == null)
                return null;

            // Built once and cached. The code fields are set only in the constructor, so the
            // cached value never goes stale.
            if (_ServiceUuid == null)
                _ServiceUuid = UUID.FromString( LorbefenBleProtocolBase.LORBEFEN_UUID_BASE_STR.Replace("XXXX", mServiceUuid4Code));

            return _ServiceUuid;
        }
    }
    public UUID WriteUuid
    {
        get
        {
            if (mWriteUuid4Code == null)
                return null;

            if (_WriteUuid == null)
                _WriteUuid = UUID.FromString(LorbefenBleProtocolBase.LORBEFEN_UUID_BASE_STR.Replace("XXXX", mWriteUuid4Code));

            return _WriteUuid;
        }
    }
    public UUID ReadUuid
    {
        get
        {
            if (mReadUuid4Code == null)
                return null;

            if (_ReadUuid == null)
                _ReadUuid = UUID.FromString(LorbefenBleProtocolBase.LORBEFEN_UUID_BASE_STR.Replace("XXXX", mReadUuid4Code));

            return _ReadUuid;
        }
    }

    private static System.Text.RegularExpressions.Regex regex = null;
    /// <summary>
    /// Matches one or more complete groups of four hex digits in either case. "f800" and "F800f801"
    /// pass, while "f80" and "" fail.
    /// </summary>
    private static readonly string regPattern = @"^([0-9a-fA-F]{4})+$";

    private byte[] writeVal = null;
    private byte[] readVal = null;

    public byte[] WriteValue
    {
        get { return writeVal; }
        set { writeVal = value; }
    }

    public byte[] ReadValue
    {
        get { return readVal; }
        set { readVal = value; }
    }

    public int WriteLength = -1;
    public int ReadLength = -1;

    public LorbefenBleProtocolBase(BLEWrapper Peripheral,
        string ServiceUuid4Code, string WriteUuid4Code, string ReadUuid4Code)
    {
        if (Peripheral == null)
            throw new Exception("NULL BLEWrapper Instance");

        // The shared wrapper is replaced before the codes are checked, so a constructor that
        // throws on a bad code has still changed BLEPeripheral.
        BLEPeripheral = Peripheral;

        // The regex is compiled once and shared by all instances.
        if (regex == null)
            regex = new System.Text.RegularExpressions.Regex(regPattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        if(regex.IsMatch(ServiceUuid4Code) == false) throw new Exception("Error ServiceUuid4Code !");
        if(regex.IsMatch(WriteUuid4Code) == false) throw new Exception("Error WriteUuid4Code !");
        if(regex.IsMatch(ReadUuid4Code) == false) throw new Exception("Error ReadUuid4Code !");

        mServiceUuid4Code = ServiceUuid4Code;
        mWriteUuid4Code = WriteUuid4Code;
        mReadUuid4Code = ReadUuid4Code;
    }

    public virtual void InitWriteValue()
    {
        WriteValue = null;
    }

    public virtual void InitReadValue()
    {
        ReadValue = null;
    }

    /// <summary>
    /// write value process
    /// </summary>
    /// <param name="cmd"></param>
    /// <returns></returns>
    public virtual int WriteValueProcess(byte[] cmd)
    {
        if(BLEPeripheral == null)
            return -1;
        // Keeps a copy of the command in WriteValue, sends the caller's array, and waits on
        // .Result. It returns -1 for a null or empty reply and 1 otherwise.
        WriteValue = cmd.Clone() as byte[];
        BLEPeripheral.Setting(ProtocolType.COMMAND);            
        ReadValue = BLEPeripheral.SendAndReadDataAsync(cmd).Result;
        if (ReadValue == null || ReadValue.Length == 0)
            return -1;
        
        return 1;
    }

    /// <summary>
    /// read value process
    /// </summary>
    /// <param name="characteristic"></param>
    public virtual void ReadValueProcess(BluetoothGattCharacteristic characteristic)
    {            
        if (characteristic == null)
            return;

        // Only values from the read characteristic are stored. All other characteristics on the
        // same callback are skipped.
        if (characteristic.Uuid.Equals(ReadUuid) == false)
            return;

        ReadValue = characteristic.GetValue()?.Clone() as byte[];
    }
}
