/*
 * Runs a command exchange that returns its data in several blocks. WriteValueProcess sends the
 * command and waits for a one-byte 0xAA acknowledgement. RunCommandRecvProcess then asks for the
 * total block count and requests blocks 1 to N, putting each block's index into the first byte of
 * the shared VdiCommand.GetDtcItemMultiBlockIdCmd array. Replies arrive through ReadValueProcess,
 * the characteristic callback, which adds each multi-byte reply to ReadValueList. IsCompleted
 * compares that list's length with the block count, so WriteValueProcess must start each exchange:
 * it resets both counters and clears the list.
 */
using Android.Bluetooth;

using System.Collections.Generic;

using SyviTec.Communication.BLE;
using SyviTec.Communication.BLE.AndroidBLE;

public class CommandProtocol : LorbefenBleProtocolBase
{
    /// <summary>
    /// WriteValueProcess sets this to -1, which no list count can match, so IsCompleted stays false
    /// until a real block count has been read.
    /// </summary>
    private int totalBlocks = 0; // 總Block數
    private int currentBlock = 0; // 目前的Block數

    /// <summary>
    /// Each entry is a separate copy of one multi-byte reply, kept in the order the callbacks
    /// delivered them.
    /// </summary>
    public List<byte[]> ReadValueList;

    public CommandProtocol(BLEWrapper Peripheral,
        string ServiceUuid4Code = "f800", string WriteUuid4Code = "f801", string ReadUuid4Code = "f802")
        : base(Peripheral,
        ServiceUuid4Code, WriteUuid4Code, ReadUuid4Code)
    {
        ReadValueList = new List<byte[]>();
    }

    public bool IsCompleted
    {
        get
        {
            // Before any WriteValueProcess call, totalBlocks is 0 and the list is empty, so this
            // already returns true.
            if (ReadValueList?.Count == totalBlocks)
                return true;
            else
                return false;
        }
    }
    /// <summary>
    /// Returns -1 if there is no peripheral, the reply is empty, or the reply is anything other
    /// than the single byte 0xAA. Otherwise it returns the result of the block-reading loop.
    /// </summary>
    public override int WriteValueProcess(byte[] cmd)
    {
        if(BLEPeripheral == null)
            return -1;
        totalBlocks = -1;
        currentBlock = -1;
        ReadValueList.Clear();

        WriteValue = cmd.Clone() as byte[];
        BLEPeripheral.Setting(ProtocolType.COMMAND);
        // Blocks the calling thread on the async send until the reply arrives.
        ReadValue = BLEPeripheral.SendAndReadDataAsync(WriteValue).Result;

        if (ReadValue.Length == 0)
            return -1;

        //3. Check allways get ACK = 0xAA                                             
        if ((ReadValue?.Length == 1) && (ReadValue[0] == 0xAA))
        {
            // The acknowledgement is accepted only when it is exactly one byte long and equal to
            // 0xAA. A longer reply that starts with 0xAA is rejected.
            return RunCommandRecvProcess();
        }
        return -1;
    }

    /// <summary>
    /// Keeps sending the block-count request while the reply's first byte is 0xFF (busy); a count of
    /// 0 means no blocks. It returns -1 only if a count reply is empty, and returns 1 after the block loop.
    /// </summary>
    private int RunCommandRecvProcess()
    {
        // 2. Get Total BlockNum 
        while ((WriteValue = SyviTec.Communication.BLE.VdiCommand.GetDtcItemMultiBlockIdCmd.Clone() as byte[]) != null)
        {
            ReadValue = BLEPeripheral.SendAndReadDataAsync(WriteValue).Result;

            if (ReadValue.Length == 0)
                return -1;

            if (ReadValue != null)
            {
                // For example, a reply of {0x03} gives three blocks, which the loop below requests
                // with indices 1, 2 and 3.
                totalBlocks = ReadValue[0];
                if (totalBlocks != 0xff)
                    break;                    
            }
        }
        
        // 3. Start command process
        for (int index = 1; index <= totalBlocks; index++)
        {
            if(totalBlocks == 0xff)
            {
                index--;// 將原本index往後退一格
                if(index <= 1)
                {
                    index = 1;
                }
                currentBlock = index;
            }

            // This changes the shared static array itself; it is set back to 0x00 after the loop,
            // so the next exchange's count request is again the single byte 0x00.
            SyviTec.Communication.BLE.VdiCommand.GetDtcItemMultiBlockIdCmd[0] = (byte)index;
            
            WriteValue = SyviTec.Communication.BLE.VdiCommand.GetDtcItemMultiBlockIdCmd.Clone() as byte[];

            ReadValue = BLEPeripheral.SendAndReadDataAsync(SyviTec.Communication.BLE.VdiCommand.GetDtcItemMultiBlockIdCmd).Result;
            WriteLength = (ReadValue == null ? -1 : ReadValue.Length);

            // When WriteLength is zero or below (no reply), the index steps back one, so the
            // loop's increment asks for the same block again. For example, index 3 becomes 2 and
            // the next pass sends 3 again; index 1 becomes 0 and block 1 is sent again.
            if(this.WriteLength <= 0)
            {
                index--;// 將原本index往後退一格
                if(index <= 0)
                {
                    index = 0;
                }
                currentBlock = index;
            }
        }
        SyviTec.Communication.BLE.VdiCommand.GetDtcItemMultiBlockIdCmd[0] = 0x00;

        return 1;
    }

    /// <summary>
    /// read value process
    /// </summary>
    /// <param name="characteristic"></param>
    public override void ReadValueProcess(Android.Bluetooth.BluetoothGattCharacteristic characteristic)
    {
        // Replies from any characteristic other than the read UUID are ignored.
        if (characteristic == null)
            return;

        if (characteristic.Uuid.Equals(ReadUuid) == false)
            return;

        // A one-byte reply is taken as the block count only when the last write was the single
        // byte 0x00 and the value is not 0xFF. Other one-byte replies are dropped.
        ReadValue = characteristic.GetValue()?.Clone() as byte[];

        // 1. Get target TotalBlockNum
        if(ReadValue.Length == 1)
        {
            // 第一次讀到 Length=1
            if (WriteValue != null && WriteValue.Length == 1 && WriteValue[0] == 0x00 
                && ReadValue[0] != 0xff)
            {
                totalBlocks = ReadValue[0];
                return;
            }
        }
        else // 之後讀取 TotalBlockNum
        {
            // Stores a copy so that later assignments to ReadValue cannot change entries already
            // in the list.
            if (ReadValue != null)
                ReadValueList.Add(ReadValue.Clone() as byte[]);
        }            
    }
}
