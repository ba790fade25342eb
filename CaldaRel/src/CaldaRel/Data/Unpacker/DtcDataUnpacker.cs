/*
 * Turns raw diagnostic trouble code bytes into a list of integer codes and passes it to
 * DtcLorbefenDBHelper, which resolves them into the DtcData exposed by Values and ValuesMap. The
 * general Unpack splits the buffer into fixed-size blocks and reads one code from each block at a
 * given offset and width. The other overloads choose that layout, and the default is 2-byte blocks
 * that each hold a 2-byte code. Firmware 23 data arrives as length-prefixed records, whose
 * payloads are joined first and then parsed the same way.
 */
using CaldaRel.Data;
using CaldaRel.Database;
using CaldaRel.Database.LorbefenDBHelper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace CaldaRel.Data.Unpacker
{
    public class DtcDataUnpacker : IDataUnpacker
    {

        protected DtcLorbefenDBHelper dtcDBHelper;
        protected Encoding mEncoding;

        /// <summary>
        /// Codes from the latest block parse, with 0 excluded and each code kept once; it holds
        /// only 0 when none were found. Subclasses read it after calling Unpack.
        /// </summary>
        protected List<Int32> dtcs = new List<Int32>();

        /// <summary>
        /// Each constructor builds the lookup helper from a different source: a stream with a file
        /// name, a file path, or an opened LorbefenDB.
        /// </summary>
        public DtcDataUnpacker(System.IO.Stream stream, String fileName,
            String iso3CountryCodeStr = null, Encoding encoding = null)
        {
            if (dtcDBHelper == null)
            {
                dtcDBHelper = new DtcLorbefenDBHelper(stream, fileName, iso3CountryCodeStr, encoding);
            }
        }

        public DtcDataUnpacker(String dtcLorbefenDbPath,
            String iso3CountryCodeStr = null, Encoding encoding = null)
        {
            if (dtcDBHelper == null)
            {
                dtcDBHelper = new DtcLorbefenDBHelper(dtcLorbefenDbPath, iso3CountryCodeStr, encoding);
            }
        }

        public DtcDataUnpacker(LorbefenDB dtcDB,
            String iso3CountryCodeStr = null, Encoding encoding = null)
        {
            if (dtcDBHelper == null)
            {
                dtcDBHelper = new DtcLorbefenDBHelper(dtcDB, iso3CountryCodeStr, encoding);
            }
        }

        /// <summary>
        /// Default layout: every 2 bytes of the buffer are one code.
        /// </summary>
        public virtual Boolean Unpack(byte[] datas)
        {
            return Unpack(datas, 2, 0, 2);
        }

        /// <summary>
        /// Returns the helper's values as a new array, or null when none are loaded.
        /// </summary>
        public DtcData[] Values
        {
            get
            {
                if (dtcDBHelper == null ||
                    dtcDBHelper.Values == null)
                {
                    return null;
                }

                return dtcDBHelper.Values.ToArray();
            }
        }

        public Dictionary<Int32, DtcData> ValuesMap
        {
            get
            {
                return dtcDBHelper.ValuesMap;
            }
        }

        public void Clear()
        {
            if (dtcDBHelper == null)
            {
                return;
            }
            dtcDBHelper.Clear();
        }

        /// <summary>
        /// Returns false, leaving dtcs untouched, when the code would not fit inside its block;
        /// datas must not be null, because its length is read before the try.
        /// </summary>
        public virtual Boolean Unpack(byte[] datas, Int32 perDtcDataBlockLen, Int32 startPos, Int32 dataLen,
            Int32 firmwareNum = 0, String customerCompanyName = "")
        {
            if (dataLen + startPos > perDtcDataBlockLen)
            {
                return false;
            }
            Boolean isSuccess = false;
            // Only whole blocks are parsed: 10 bytes with 4-byte blocks give 2 blocks, and the
            // last 2 bytes are ignored.
            Int32 length = datas.Length / perDtcDataBlockLen;

            dtcs.Clear();
            Int32 dtc = 0;
            using (LorbefenBinaryReader br = new LorbefenBinaryReader(datas))
            {
                try
                {
                    for (Int32 index = 0; index < length; ++index)
                    {
                        if (startPos != 0)
                        {
                            //Remove n bytes
                            br.ReadBytes(startPos);
                        }

                        // dataLen 1, 3 and 4 have their own reads; any other value, including 2,
                        // reads 16 bits.
                        if (dataLen == 1)
                        {
                            dtc = br.ReadByte();
                        }
                        else if (dataLen == 3)
                        {
                            // For 3-byte codes the first byte becomes bits 16-23 and the following
                            // 16-bit read fills the low bits.
                            dtc = br.ReadByte();
                            dtc <<= 16;
                            dtc += br.ReadUInt16();
                        }
                        else if (dataLen == 4)
                        {
                            dtc = (Int32)br.ReadUInt32();
                        }
                        else
                        {
                            dtc = br.ReadUInt16();
                        }

                        // Example: with block length 4, startPos 1 and dataLen 2, the parser skips
                        // 1 byte, reads 2 and skips 1 more, ending at the start of the next block.
                        Int32 removeSize = perDtcDataBlockLen - (startPos + dataLen);

                        //Remove (4 - dataLen - firstPos) bytes
                        if (removeSize > 0)
                        {
                            br.ReadBytes(removeSize);
                        }

                        // A code of 0 is not stored, and a repeated code keeps its first position.
                        if (dtc != 0)
                        {
                            if (!dtcs.Contains(dtc))
                            {
                                dtcs.Add(dtc);
                            }
                            else
                            {
                                dtcs[dtcs.IndexOf(dtc)] = dtc;
                            }
                        }
                    }

                    isSuccess = true;
                }
                catch (System.Exception)
                {
                    // A read failure stops the parse, but the codes found so far are kept and
                    // still looked up below.
                    isSuccess = false;
                }

                if (dtcs.Count == 0)
                {
                    //0x0 used for default displaying "No DTC Detected"
                    dtcs.Add(0);
                }

                // The helper resolves the codes, passed by ref, into its Values and ValuesMap;
                // this happens after failed parses as well.
                dtcDBHelper.GetInfoFromLorbefenDB(ref dtcs);

                return isSuccess;
            }
        }

        /// <summary>
        /// Joins the fragments in list order. Firmware 23 uses the record format and every other
        /// value uses the default 2-byte layout; customerCompanyName is not used.
        /// </summary>
        public virtual Boolean Unpack(List<byte[]> datasList, Int32 firmwareNum, String customerCompanyName)
        {
            byte[] rowDataBuffer = null;
            if (firmwareNum == 23)
            {
                return UnpackForFirmwareVer23(datasList.SelectMany(a => a).ToArray());
            }

            rowDataBuffer = datasList.SelectMany(a => a).ToArray();

            return Unpack(rowDataBuffer, 2, 0, 2);
        }

        /// <summary>
        /// Returns a copy without the first n bytes; an n larger than the array makes the new
        /// length negative, which throws.
        /// </summary>
        public byte[] RemoveFirstNBytes(byte[] oldArray, Int32 removeFirstNBytesNum)
        {
            byte[] newArray = new byte[oldArray.Length - removeFirstNBytesNum];

            Buffer.BlockCopy(oldArray, removeFirstNBytesNum, newArray, 0, newArray.Length);

            return newArray;
        }

        /// <summary>
        /// Each record is a 2-byte ID, a 1-byte size and then that many bytes of fault data; the ID
        /// is read only to move past it. Example: 00 01 04 AA BB CC DD contributes AA BB CC DD,
        /// which is parsed as two 2-byte codes.
        /// </summary>
        public Boolean UnpackForFirmwareVer23(byte[] rawDatas)
        {
            Boolean isComplete = true;
            List<byte[]> dataBytesTmp = new List<byte[]>();
            using (LorbefenBinaryReader br = new LorbefenBinaryReader(rawDatas))
            {
                try
                {
                    Int32 length = rawDatas.Length;
                    Int32 foreachLoopLen = 0;
                    while (length > 0)
                    {
                        foreachLoopLen = 0;

                        //DTC
                        UInt16 lorbefenID = br.ReadUInt16();
                        foreachLoopLen += 2;

                        //Len
                        byte size = br.ReadByte();
                        foreachLoopLen += 1;

                        //Fault Data
                        byte[] dtcBytes = br.ReadBytes(size);
                        foreachLoopLen += size;

                        dataBytesTmp.Add(dtcBytes);

                        // length counts the bytes not yet consumed, so the loop ends once every
                        // record has been read.
                        length -= foreachLoopLen;
                    }
                }
                catch (System.Exception)
                { isComplete = false; }
            }

            // Records read before a truncation are still parsed; in that case isComplete makes the
            // result false.
            byte[] rowDtcDataBuffer = dataBytesTmp.SelectMany(a => a).ToArray();

            // Unpack is evaluated first, so the codes are always looked up; isComplete affects
            // only the returned value.
            return Unpack(rowDtcDataBuffer, 2, 0, 2) && isComplete;
        }
    }
}
