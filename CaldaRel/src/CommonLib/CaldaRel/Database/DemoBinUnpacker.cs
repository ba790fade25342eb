/*
 * Parses a binary recording, at construction, into a list of groups, each holding a timestamp and
 * the readings for several PIDs. Each big-endian record is a 1-byte length, a 4-byte float time,
 * then entries of a 2-byte PID and a 4-byte float value. Known PIDs get a display name, unit and
 * decimal count from a fixed switch. Values exposes the same list that parsing fills.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CaldaRel.Data;

namespace CommonLib.CaldaRel.Database
{
    public class DemoBinUnpacker
    {
        private Stream mStream = null;
        private byte[] mDatas = null;

        /// <summary>
        /// The whole stream is copied into memory before parsing. Disposing the StreamReader also
        /// disposes the stream passed in, so the caller cannot use it afterwards.
        /// </summary>
        public DemoBinUnpacker(Stream stream)
        {
            mStream = stream;
            using (var sr = new StreamReader(stream))
            {
                using (var ms = new MemoryStream())
                {
                    sr.BaseStream.CopyTo(ms);
                    mDatas = ms.ToArray();
                }
            }
            this.Unpack(mDatas);
        }

        public DemoBinUnpacker(byte[] datas)
        {
            if (datas == null)
            {
                throw new Exception("Demo File Stream is Null Error.");
            }

            mDatas = datas;
            this.Unpack(mDatas);
        }

        /// <summary>
        /// A field initializer runs before the constructor bodies, so the list already exists when
        /// the constructors call Unpack.
        /// </summary>
        protected List<DmDataGroup> dmList = new List<DmDataGroup>();
        public List<DmDataGroup> Values
        {
            get
            {
                return dmList;
            }
        }

        public class DmDataGroup
        {
            public long TimeStamp;
            public Dictionary<uint, DmData> DmDataDict = new Dictionary<uint, DmData>();
        }

        /// <summary>
        /// Unpack is virtual and runs from the base constructors, so a derived override executes
        /// before the derived constructor body. Any exception stops parsing silently. Groups
        /// already added are kept, but a partly read group is lost, because a group is added only
        /// after all its entries are read.
        /// </summary>
        protected virtual void Unpack(byte[] datas)
        {
            if(datas == null)
            {
                return;
            }

            // A running count of unread bytes, reduced by each read's size; the loop continues
            // while it stays positive.
            long datasLength = datas.Length;
            using (ByteBufferReader reader = new ByteBufferReader(datas, ByteOrder.BIG_ENDIAN))
            {
                try
                {
                    while (datasLength > 0)
                    {
                        DmDataGroup group = new DmDataGroup();

                        byte packetLen = reader.ReadByte();
                        datasLength--;

                        float demoTime = reader.ReadSingle();
                        datasLength -= 4;
                        // The cast truncates toward zero: 12.9 becomes 12.
                        group.TimeStamp = (long)demoTime;

                        // packetLen counts the 4 time bytes but not the length byte itself, so 16
                        // gives (16 - 4) / 6 = 2 entries. Integer division leaves remainder bytes
                        // unread, and those bytes are then taken as the start of the next record.
                        // A packetLen below 10 gives zero entries.
                        int dataCount = packetLen - 4;
             
                        dataCount = dataCount / 6;
                
                        for (int dataIdx = 0; dataIdx < dataCount; dataIdx++)
                        {
                            DmData data = new DmData();

                            UInt16 pid = reader.ReadUInt16();
                            datasLength -= 2;

                            float pidValue = reader.ReadSingle();
                            datasLength -= 4;


                            // Each reading is a single sample, so its minimum and maximum are the
                            // same value.
                            data.ID = pid;
                            data.MinValue = pidValue;
                            data.MaxValue = pidValue;
                            // PIDs not listed keep DmData's default name, unit and decimal count.
                            // Two different PIDs both map to "Battery Voltage".
                            switch ((int)pid)
                            {
                                case 0x2:
                                    data.Name = "RPM";
                                    data.Unit = "rpm";
                                    data.NumberOfDecimals = 0;
                                    break;
                                case 0x387:
                                    data.Name = "Throttle Position";
                                    data.Unit = "%";
                                    data.NumberOfDecimals = 1;
                                    break;
                                case 0x38A:
                                    data.Name = "Engine Temp.<Coiling>";
                                    data.Unit = "℃";
                                    data.NumberOfDecimals = 0;
                                    break;
                                case 0x390:
                                    data.Name = "Battery Voltage";
                                    data.Unit = "V";
                                    data.NumberOfDecimals = 1;
                                    break;
                                case 0x2D9:
                                    data.Name = "Manifold air pressure";
                                    data.Unit = "kPa";
                                    data.NumberOfDecimals = 1;
                                    break;
                                case 0x2ED:
                                    data.Name = "Battery Voltage";
                                    data.Unit = "V";
                                    data.NumberOfDecimals = 1;
                                    break;
                                case 0x2EE:
                                    data.Name = "Lambda sensor voltage up 1";
                                    data.Unit = "V";
                                    data.NumberOfDecimals = 4;
                                    break;
                            }

                            // If a PID repeats within a group, the later entry replaces the
                            // earlier one.
                            if (group.DmDataDict.ContainsKey(pid))
                            {
                                group.DmDataDict[pid] = data;
                            }
                            else
                            {
                                group.DmDataDict.Add(pid, data);
                            }
                        }

                        dmList.Add(group);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

    }
}
