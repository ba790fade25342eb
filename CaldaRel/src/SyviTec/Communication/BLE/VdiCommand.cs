/*
 * Builds byte command frames in three shapes. The first is a header followed by values of a chosen
 * width, with an index byte inserted at each 20-count step, plus a variant that splits that result
 * into 20-byte pieces. The second is a service byte followed by identifiers, or by identifier and
 * value pairs, written through ByteBufferWriter. The third is a frame with a length prefix and a
 * flag, closed by an additive checksum, used for the info and freeze requests.
 * SettingWriteMemoryCommand and SettingReadMemoryCommand also store their result in the public
 * static WriteMemoryValueCmd and ReadMemoryValueCmd fields, so later readers of those fields see
 * the last command built. The other fields are fixed byte sequences shared as public static
 * arrays.
 */
using System.Collections.Generic;
using System.IO;
using CaldaRel;
using CaldaRel.Data;
using CaldaRel.Utilities;

namespace SyviTec.Communication.BLE
{
    /// <summary>
    /// command sets for vdi interaction.
    /// </summary>
    public class VdiCommand
    {
        /// <summary>
        /// Writes hexCommands, then each dataList value in perDataUnitSize bytes. Before a value it
        /// inserts a byte holding i/20 whenever the counter i is a nonzero multiple of 20. The
        /// counter adds one per header byte and one per data item whatever its width, and the
        /// inserted bytes are not counted. Example: a 3-byte header and 20 one-byte values reach i
        /// = 20 before the 18th value, so byte 1 is inserted and the result is 3 + 20 + 1 = 24
        /// bytes. hexCommands is taken by ref but never reassigned.
        /// </summary>
        public static byte[] GetSolneraWriteCmds(ref byte[] hexCommands, List<long> dataList, int perDataUnitSize = 1, bool isBigEndian = false)
        {
            byte[] alltb = null;
            int i = 0;
            int j = 0;
            int startIndex = 0;
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(ms))
                {
                    foreach (byte b in hexCommands)
                    {
                        writer.Write(b);
                        i++;
                    }

                    // ToArray iterates over a copy, so the loop walks the values present at the
                    // moment of the call.
                    foreach (long p in dataList.ToArray())
                    {
                        j = i % 20;
                        // The i != 0 guard keeps an index byte from being written before the first
                        // value when hexCommands is empty and i starts at 0.
                        if (i != 0 && j == 0)
                        {
                            startIndex = i / 20;
                            writer.Write((byte)startIndex);
                        }

                        // Only widths 1, 2 and 4 write bytes. Any other width writes nothing for
                        // the value but still advances i at the end of the loop.
                        if (perDataUnitSize == 1)
                        {
                            // The cast keeps the low 8 bits, so 0x1FF is written as 0xFF.
                            writer.Write((byte)p);
                        }
                        else if (perDataUnitSize == 2)
                        {
                            // The short cast keeps the low 16 bits. BitConverter returns the
                            // machine's byte order and isBigEndian reverses it, so on a
                            // little-endian machine 0x1234 gives 34 12, or 12 34 when reversed.
                            byte[] tbTemp = System.BitConverter.GetBytes((short)p);
                            if (isBigEndian)
                            {
                                System.Array.Reverse(tbTemp);
                            }
                            writer.Write(tbTemp);
                        }
                        else if (perDataUnitSize == 4)
                        {
                            // The same as the two-byte case with a uint cast, which keeps the low
                            // 32 bits, and a four-byte reversal.
                            byte[] tbTemp = System.BitConverter.GetBytes((uint)p);
                            if (isBigEndian)
                            {
                                System.Array.Reverse(tbTemp);
                            }
                            writer.Write(tbTemp);
                        }

                        i++;
                    }

                    // The returned array is independent of the stream that is disposed when the
                    // using blocks end.
                    alltb = ms.ToArray().Clone() as byte[];
                }
            }
            return alltb;
        }

        /// <summary>
        /// Builds the whole command with GetSolneraWriteCmds and passes it to
        /// BytesTools.SplitByteArray with 20 as the piece size.
        /// </summary>
        public static List<byte[]> GetSolneraWriteCmdsList(ref byte[] hexCommands, List<long> dataList, int perDataUnitSize = 1, bool isBigEndian = false)
        {
            return BytesTools.SplitByteArray(GetSolneraWriteCmds(ref hexCommands, dataList, perDataUnitSize, isBigEndian), 20);
        }

        /// <summary>
        /// Produces one service byte, then for each key a single byte followed by its float value,
        /// with ByteBufferWriter set to BIG_ENDIAN. A null or empty map returns null and leaves
        /// WriteMemoryValueCmd untouched. Keys keep only their low byte, so 0x1CD is written as
        /// 0xCD.
        /// </summary>
        public static byte[] SettingWriteMemoryCommand(LinkedHashMap<int, float> IdValueSets)
        {
            if (IdValueSets == null || IdValueSets.Count <= 0)
            {
                return null;
            }
            int headerLen = 1;
            int perLen = 1;
            int perValueLen = 4;
            // Sized as 1 + n × 5, so two entries give an initial capacity of 11. The capacity is
            // only a starting size for the MemoryStream.
            int byteBufferLen = headerLen + IdValueSets.Count * (perLen + perValueLen);

            MemoryStream ms = new MemoryStream(byteBufferLen);
            ByteBufferWriter writer = new ByteBufferWriter(ms, ByteOrder.BIG_ENDIAN);
            writer.Write((byte)ServiceId.WriteDataByLocalIdentifier);
            foreach (int k in IdValueSets.Keys)
            {
                writer.Write((byte)k);
                writer.Write(IdValueSets[k]);
            }

            // Each successful call replaces the shared static field. Any code that reads
            // WriteMemoryValueCmd afterwards gets this command in place of the initial six bytes.
            WriteMemoryValueCmd = ms.ToArray();

            return WriteMemoryValueCmd;

        }

        /// <summary>
        /// Produces one service byte followed by each id cut to a single byte. For example, [1, 2,
        /// 3] gives four bytes ending in 01 02 03. A null or empty list returns null and leaves
        /// ReadMemoryValueCmd unchanged.
        /// </summary>
        public static byte[] SettingReadMemoryCommand(List<int> Ids)
        {
            if (Ids == null || Ids.Count <= 0)
            {
                return null;
            }
            int headerLen = 1;
            int perLen = 1;
            int byteBufferLen = headerLen + Ids.Count * perLen;
            MemoryStream ms = new MemoryStream(byteBufferLen);
            ByteBufferWriter writer = new ByteBufferWriter(ms, ByteOrder.BIG_ENDIAN);
            writer.Write((byte)ServiceId.ReadDataByCommonIdentifier);
            foreach (int i in Ids)
            {
                writer.Write((byte)i);
            }

            // Overwrites the shared ReadMemoryValueCmd, so its initial two-byte value holds only
            // until the first successful call.
            ReadMemoryValueCmd = ms.ToArray();
            // The array was copied out by ToArray before Close, so closing the stream does not
            // affect the returned bytes.
            ms.Close();
            return ReadMemoryValueCmd;
        }

        /// <summary>
        /// The frame is a two-byte length equal to 2n + 2, which covers the flag, the ids and the
        /// checksum but not the length field itself. The length is followed by flag 0x09, each id
        /// as a 16-bit value and one checksum byte. The 16-bit fields use ByteBufferWriter's
        /// default byte order. A null input returns null, and an empty array gives a 4-byte frame.
        /// </summary>
        public static byte[] getInfoDataCmd(int[] infoIds)
        {
            if (infoIds == null)
            {
                return null;
            }
            int headerLen = 2;
            int perLen = 1;
            int tailLen = 1;
            int infoValueLen = infoIds.Length * 2;
            int byteBufferLen = headerLen + perLen + infoValueLen + tailLen;//2 bytes-total length;1 byte- cmd flag;2* (block count) bytes-$81 values;1byte-sum;
            byte sum = 0;
            byte cmdFlag = 0x09;

            MemoryStream ms = new MemoryStream(byteBufferLen);
            ByteBufferWriter writer = new ByteBufferWriter(ms);
            writer.Write((short)(perLen + infoValueLen + tailLen));
            writer.Write(cmdFlag);

            foreach (int id in infoIds)
            {
                writer.Write((short)id);
            }
            // A zero placeholder lets the checksum loop sum the whole buffer. The zero adds
            // nothing to the sum.
            writer.Write(sum);

            byte[] tempTotalValue = ms.ToArray();
            // Byte += wraps modulo 256. For ids {1} the bytes 00 04, 09, 00 01 and 00 sum to 14
            // (0x0E) in either byte order.
            foreach (byte b in tempTotalValue)
            {
                sum += b;
            }

            // Replaces the placeholder with the checksum. The checksum covers the length field and
            // the flag as well as the ids.
            tempTotalValue[tempTotalValue.Length - 1] = sum;
            return tempTotalValue;
        }

        /// <summary>
        /// Builds the same frame as the array overload for any IList, such as List&lt;int&gt;. Ids
        /// outside the short range keep only their low 16 bits, so 0x10001 is written as 1.
        /// </summary>
        public static byte[] getInfoDataCmd(IList<int> infoIds)
        {
            if (infoIds == null)
            {
                return null;
            }
            int headerLen = 2;
            int perLen = 1;
            int tailLen = 1;
            int infoValueLen = infoIds.Count * 2;
            int byteBufferLen = headerLen + perLen + infoValueLen + tailLen;//2 bytes-total length;1 byte- cmd flag;2* (block count) bytes-$81 values;1byte-sum;
            byte sum = 0;
            byte cmdFlag = 0x09;
            MemoryStream ms = new MemoryStream(byteBufferLen);
            ByteBufferWriter writer = new ByteBufferWriter(ms);
            writer.Write((short)(perLen + infoValueLen + tailLen));
            writer.Write(cmdFlag);
            foreach (int id in infoIds)
            {
                writer.Write((short)id);
            }
            writer.Write(sum);

            byte[] tempTotalValue = ms.ToArray();
            foreach (byte b in tempTotalValue)
            {
                sum += b;
            }

            tempTotalValue[tempTotalValue.Length - 1] = sum;
            return tempTotalValue;
        }
        /// <summary>
        /// Builds the same frame layout as getInfoDataCmd but with flag 0x02. For ids {1, 2} the
        /// length is 6 and the checksum is 6 + 2 + 1 + 2 = 11 (0x0B).
        /// </summary>
        public static byte[] getFreezeDataCmd(int[] infoIds)
        {
            if (infoIds == null)
            {
                return null;
            }
            int headerLen = 2;
            int perLen = 1;
            int tailLen = 1;
            int infoValueLen = infoIds.Length * 2;
            int byteBufferLen = headerLen + perLen + infoValueLen + tailLen;//2 bytes-total length;1 byte- cmd flag;2* (block count) bytes-$81 values;1byte-sum;
            byte sum = 0;
            byte cmdFlag = 0x02;
            MemoryStream ms = new MemoryStream(byteBufferLen);
            ByteBufferWriter writer = new ByteBufferWriter(ms);
            writer.Write((short)(perLen + infoValueLen + tailLen));
            writer.Write(cmdFlag);
            foreach (int id in infoIds)
            {
                writer.Write((short)id);
            }
            writer.Write(sum);

            byte[] tempTotalValue = ms.ToArray();
            foreach (byte b in tempTotalValue)
            {
                sum += b;
            }

            tempTotalValue[tempTotalValue.Length - 1] = sum;
            return tempTotalValue;
        }
        /// <summary>
        /// The IList counterpart of the int[] getFreezeDataCmd, with the identical layout, flag and
        /// checksum.
        /// </summary>
        public static byte[] getFreezeDataCmd(IList<int> infoIds)
        {
            if (infoIds == null)
            {
                return null;
            }
            int headerLen = 2;
            int perLen = 1;
            int tailLen = 1;
            int infoValueLen = infoIds.Count * 2;
            int byteBufferLen = headerLen + perLen + infoValueLen + tailLen;//2 bytes-total length;1 byte- cmd flag;2* (block count) bytes-$81 values;1byte-sum;
            byte sum = 0;
            byte cmdFlag = 0x02;
            MemoryStream ms = new MemoryStream(byteBufferLen);
            ByteBufferWriter writer = new ByteBufferWriter(ms);
            writer.Write((short)(perLen + infoValueLen + tailLen));
            writer.Write(cmdFlag);
            foreach (int id in infoIds)
            {
                writer.Write((short)id);
            }
            writer.Write(sum);

            byte[] tempTotalValue = ms.ToArray();
            foreach (byte b in tempTotalValue)
            {
                sum += b;
            }

            tempTotalValue[tempTotalValue.Length - 1] = sum;
            return tempTotalValue;
        }
        
        
        /// <summary>
        /// These arrays are public and static, and one instance is shared by all users. readonly
        /// only prevents the field from being reassigned, so a write into an element changes the
        /// bytes every caller later sends.
        /// </summary>
        public static byte[] InitBaudrate115200 = { 0x00, 0xc2, 0x01, 0x00, 0x08, 0x01, 0x00, 0x00 };
        public static byte[] InitCmd = { 0x10, 0x01, 0xaa, 0x55 };
        public static byte[] GetAllLvIDCmd = { 0x23, 0x00, 0xff };
        /// <summary>
        /// Starts as null, so reading it before anything assigns it gives null.
        /// </summary>
        public static byte[] GetAllLvValCmd = null;
        public static byte[] GetDMItemMultiBlockIdCmd = new byte[1];
        public static byte[] GetDtcItemMultiBlockIdCmd = new byte[1];
        public static byte[] GetLogItemMultiBlockIdCmd = new byte[2];
        public static byte[] GetFuelConsumptionCmd = { 0x0f, 0x3d };
        public static byte[] GetVINCmd = { 0x0f, 0x3f };
        public static byte[] GetEcuIdCmd = { 0x0f, 0x44 };

        public static byte[] SolneraInitCmd = { 0x81, 0x04, 0x89 };
        public static byte[] SolneraOpCmd = new byte[1];

        public static byte[] Setting0_100_ON = { 0x30, 0x20, 0x01, 0x01 };
        public static byte[] Setting0_100_OFF = { 0x30, 0x20, 0x01, 0x00 };
        public static byte[] Setting0_400_ON = { 0x30, 0x20, 0x02, 0x01 };
        public static byte[] Setting0_400_OFF = { 0x30, 0x20, 0x02, 0x00 };

        public static byte[] StartSpeedTimeCalcCmd = { 0x13, 0x88, 0x13, 0x89 };
        public static readonly byte[] StopLVCmd = { 0xff, 0xff };
        public static readonly byte[] DtcSettingCmd = { 0x19, 0xff };
        /// <summary>
        /// ActValveControlCmd and ActAbsorberModeCmd hold equal bytes but are separate arrays, so
        /// writing into one leaves the other unchanged.
        /// </summary>
        public static byte[] ActValveControlCmd = { 0x30, 0x10, 0x00 };
        public static byte[] ActAbsorberModeCmd = { 0x30, 0x10, 0x00 };
        public static byte[] actHornOnCmd = { 0x30, 0x01, 0x01 };
        public static byte[] actHornOffCmd = { 0x30, 0x01, 0x00 };
        public static byte[] actLeftIndicatorOnCmd = { 0x30, 0x02, 0x01 };
        public static byte[] actLeftIndicatorOffCmd = { 0x30, 0x02, 0x00 };
        public static byte[] actRightIndicatorOnCmd = { 0x30, 0x03, 0x01 };
        public static byte[] actRightIndicatorOffCmd = { 0x30, 0x03, 0x00 };

        public static byte[] actRoomLampOnCmd = { 0x30, 0x04, 0x01 };
        public static byte[] actRoomLampOffCmd = { 0x30, 0x04, 0x00 };

        /// <summary>
        /// This initial value is replaced by the result of each successful
        /// SettingWriteMemoryCommand call.
        /// </summary>
        public static byte[] WriteMemoryValueCmd = { 0x3b, 0x00, 0x00, 0x00, 0x00, 0x00 };//IDs then Values
        public static readonly byte[] WriteMemory_ClearFuel = { 0x3b, 0xcd, 0x00, 0x00, 0x00, 0x00 };//IDs then Values
		
        /// <summary>
        /// This initial value is replaced by the result of each successful SettingReadMemoryCommand
        /// call.
        /// </summary>
        public static byte[] ReadMemoryValueCmd = { 0x22, 0x00};
        public static readonly byte[] ReadMemoryTestCmd = { 0x22, 0x00, 0x01, 0x00, 0x02, 0x00, 0x03};  

        /// <summary>
        /// These ReadMemory_ arrays share their first byte with ReadMemoryValueCmd's initial value
        /// and differ only in the second byte.
        /// </summary>
        public static readonly byte[] ReadMemory_SunModeBrightness = { 0x22, 0xc8 };
        public static readonly byte[] ReadMemory_NightModeBrightness = { 0x22, 0xc9 };
        public static readonly byte[] ReadMemory_ValveMode = { 0x22, 0xca };

        public static readonly byte[] ReadMemory_AutoMode1RPM = { 0x22, 0x01 };
        public static readonly byte[] ReadMemory_AutoMode1TPS = { 0x22, 0x02 };
        public static readonly byte[] ReadMemory_AutoMode1DelayTime = { 0x22, 0x03 };

        public static readonly byte[] ReadMemory_AutoMode2RPM = { 0x22, 0x04 };
        public static readonly byte[] ReadMemory_AutoMode2TPS = { 0x22, 0x05 };
        public static readonly byte[] ReadMemory_AutoMode2DelayTime = { 0x22, 0x06 };

        public static readonly byte[] ReadMemory_AutoMode3RPM = { 0x22, 0x07 };
        public static readonly byte[] ReadMemory_AutoMode3TPS = { 0x22, 0x08 };
        public static readonly byte[] ReadMemory_AutoMode3DelayTime = { 0x22, 0x09 };

        /// <summary>
        /// These two arrays differ only in their third byte.
        /// </summary>
        public static readonly byte[] SettingMelsazoAbsorberYearBefore2014 = { 0x41, 0xf0, 0x03, };
        public static readonly byte[] SettingMelsazoAbsorberYearAfter2015 = { 0x41, 0xf0, 0x01, };

        /// <summary>
        /// Absorber Check(solnera version). Year before 2014.
        /// </summary>
        public static readonly byte[] ReadMemory_FrontComfortableCompress = { 0x22, 0x65 };

        /// <summary>
        /// Absorber Check(solnera version). Year before 2014
        /// </summary>
        public static readonly byte[] ReadMemory_FrontComfortableExtend = { 0x22, 0x64 };

        /// <summary>
        /// Absorber Check(solnera version). Year before 2014.
        /// </summary>
        public static readonly byte[] ReadMemory_RearComfortableCompress = { 0x22, 0x67 };

        /// <summary>
        /// Absorber Check(solnera version). Year before 2014
        /// </summary>
        public static readonly byte[] ReadMemory_RearComfortableExtend = { 0x22, 0x66 };

        /// <summary>
        /// Absorber Check(solnera version). Year before 2014.
        /// </summary>
        public static readonly byte[] ReadMemory_FrontNormalCompress = { 0x22, 0x69 };

        /// <summary>
        /// Absorber Check(solnera version). Year before 2014
        /// </summary>
        public static readonly byte[] ReadMemory_FrontNormalExtend = { 0x22, 0x68 };

        /// <summary>
        /// Absorber Check(solnera version). Year before 2014.
        /// </summary>
        public static readonly byte[] ReadMemory_RearNormalCompress = { 0x22, 0x6b };

        /// <summary>
        /// Absorber Check(solnera version). Year before 2014
        /// </summary>
        public static readonly byte[] ReadMemory_RearNormalExtend = { 0x22, 0x6a };

        /// <summary>
        /// Absorber Check(solnera version). Year before 2014.
        /// </summary>
        public static readonly byte[] ReadMemory_FrontSportCompress = { 0x22, 0x6d };

        /// <summary>
        /// Absorber Check(solnera version). Year before 2014
        /// </summary>
        public static readonly byte[] ReadMemory_FrontSportExtend = { 0x22, 0x6c };

        /// <summary>
        /// Absorber Check(solnera version). Year before 2014.
        /// </summary>
        public static readonly byte[] ReadMemory_RearSportCompress = { 0x22, 0x6f };

        /// <summary>
        /// Absorber Check(solnera version). Year before 2014
        /// </summary>
        public static readonly byte[] ReadMemory_RearSportExtend = { 0x22, 0x6e };


        public static readonly byte[] readReferenceMemoryCmd = { 0x22, 0x00, 0xff };

        public static readonly byte[] eraseMemoryCmd = { 0x31, 0x01, 0xff, 0x00 };

        public static readonly byte[] ClearDtcCmd = { 0x14, 0xff };
        public static readonly byte[] exitCmd = { 0x82 };


    }
}
