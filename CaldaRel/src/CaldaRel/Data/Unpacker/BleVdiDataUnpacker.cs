/*
 * Decodes live-value frames received over BLE into float readings keyed by live-value ID. Add
 * registers the IDs the device reports, keeps only nonzero ones that also appear in the DM
 * database, and marks the unpacker ready. Setting then fixes the ordered list of IDs currently
 * being sent, whose positions 0-15 match the bits of the mask that starts each frame. Unpack reads
 * that mask and one big-endian float per set bit into mVdiLvData, which callers read live through
 * Values or as a snapshot through CloneVdiLvData. ClearLVData empties both the readings and the
 * send order, so frames with any mask bit set fail until Setting runs again.
 */
using CaldaRel.Data;
using CaldaRel.Database.LorbefenDBHelper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace CaldaRel.Data.Unpacker
{
    public class BleVdiDataUnpacker : IDataUnpacker
    {
        /// <summary>
        /// Guards mVdiLvData and mCurrentSendLvIdTable across Unpack, ClearLVData, ShowData and
        /// Values. Synchronized members also lock on the instance, and members that take both locks
        /// take the instance first and this object second, so keep that order when adding such
        /// members.
        /// </summary>
        private readonly object VdiUnpackerLocker = new object();

        /// <summary>
        /// Each of Add, Setting and Unpack builds a fresh big-endian reader over its own buffer, so
        /// no read position carries over between calls.
        /// </summary>
        ByteBufferReader beReader = null;

        /// <summary>
        /// Set by Add and not reset anywhere here; Unpack returns false until Add has finished once
        /// with a non-null buffer.
        /// </summary>
        private bool isInit = false;

        /// <summary>
        /// The constructor throws on null, so the null checks below are not reached with a null
        /// helper.
        /// </summary>
        private DmLorbefenDBHelper mDmHelper = null;

        /// <summary>
        /// Accepted device IDs keyed by arrival order 0, 1, 2 and so on; mAllLvIdTableCurrentIndex
        /// holds the next key, and ClearLVIDs resets it together with the table.
        /// </summary>
        private Dictionary<Int32, Int32> mAllLvIdTable = new Dictionary<Int32, Int32>();
        private Int32 mAllLvIdTableCurrentIndex = 0;

        private Dictionary<Int32, Int32> mAllReadinessIdTable = new Dictionary<Int32, Int32>();

        /// <summary>
        /// Current send order: the key is the slot position that matches a mask bit in Unpack, and
        /// the value is the live-value ID.
        /// </summary>
        private Dictionary<Int32, Int32> mCurrentSendLvIdTable = new Dictionary<Int32, Int32>();

        /// <summary>
        /// Latest decoded reading per live-value ID. A frame carrying that ID overwrites it, and it
        /// is kept until ClearLVData.
        /// </summary>
        private ConcurrentDictionary<Int32, Single> mVdiLvData = new ConcurrentDictionary<Int32, Single>();
        /// <summary>
        /// Distinct DM IDs keyed by sequential index; Add uses only its values, as the set of known
        /// IDs.
        /// </summary>
        private Dictionary<Int32, Int32> dmLorbefenDBLvIds = new Dictionary<Int32, Int32>();
        /// <summary>
        /// Every ID the device reported to Add, including 0 and IDs missing from the DM database;
        /// AllReadinessIDValues filters it.
        /// </summary>
        private HashSet<int> EcuIdsFromEcu = new System.Collections.Generic.HashSet<int>();
        private GesturePos mGesturePos = new GesturePos();
        private Boolean mHardwareStatus = false;

        public BleVdiDataUnpacker(DmLorbefenDBHelper dmHelper)
        {
            this.mDmHelper = dmHelper;

            if (mDmHelper == null)
            {
                throw new System.Exception("DmLorbefenDBHelper is NULL.");
            }

            // Only the first occurrence of each ID is kept, so the keys stay contiguous; for
            // example, IDs 5, 7, 5 give {0:5, 1:7}.
            Int32 dmIndex = 0;
            foreach (DmData dmData in dmHelper.DmValues.Values)
            {
                if (!dmLorbefenDBLvIds.ContainsValue((Int32)dmData.ID))
                {
                    dmLorbefenDBLvIds.Add(dmIndex++, (Int32)dmData.ID);
                }
            }
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public void Add(byte[] lvIds)
        {
            if (lvIds == null || mDmHelper == null)
            {
                return;
            }

            MemoryStream memoryStream = new MemoryStream(lvIds);
            beReader = new ByteBufferReader(memoryStream, ByteOrder.BIG_ENDIAN);

            // Each ID takes two bytes, so an odd trailing byte is ignored.
            Int32 len = lvIds.Length / 2;
            Int16 ecuId = 0;

            try
            {
                //Need init ECU ID
                Int32 from = mAllLvIdTable.Count;
                // from only offsets the counter; the loop reads one ID per pass, len times in all.
                for (Int32 index = from; index < from + len; ++index)
                {
                    ecuId = beReader.ReadInt16();

                    // The ID is recorded before any filtering, so readiness lookups also see IDs
                    // that are rejected below.
                    if (!EcuIdsFromEcu.Contains(ecuId))
                    {
                        EcuIdsFromEcu.Add(ecuId);
                    }

                    //Avoid duplicate ECU ID
                    if (mAllLvIdTable.ContainsValue(ecuId) ||
                       ecuId == 0)
                    {
                        continue;
                    }

                    //Avoid duplicate ECU ID
                    if (mAllLvIdTable.ContainsValue(ecuId))
                    {
                        continue;
                    }

                    //Avoid SPECIAL ECU ID from DM
                    if (!dmLorbefenDBLvIds.ContainsValue(ecuId))
                    {
                        continue;
                    }

                    // Example: bytes 00 05 00 00 00 05 add 5 once, if 5 is a DM ID, and skip the 0
                    // and the repeat.
                    mAllLvIdTable.Add(mAllLvIdTableCurrentIndex++, ecuId);
                }
            }
            catch (System.Exception e)
            {
                // A failure, such as reading past the end, is rethrown wrapped; isInit keeps its
                // previous value and IDs accepted before the failure stay in the table.
                throw new System.Exception("BleVdiDataUnpacker", e);
            }

            isInit = true;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public void Setting(byte[] currentLvIds)
        {
            if (currentLvIds == null)
            {
                return;
            }

            MemoryStream memoryStream = new MemoryStream(currentLvIds);
            beReader = new ByteBufferReader(memoryStream, ByteOrder.BIG_ENDIAN);

            Int32 len = currentLvIds.Length / 2;

            try
            {
                // An ID read as -1 (bytes FF FF) is skipped, as is a repeat. Skipped entries take
                // no slot, so the IDs after them move to lower positions.
                for (Int32 index = 0; index < len; ++index)
                {
                    Int16 ecuId = beReader.ReadInt16();

                    //Avoid duplicate ECU ID
                    if (ecuId == -1 ||
                       mCurrentSendLvIdTable.ContainsValue(ecuId))
                    {
                        continue;
                    }

                    //Avoid duplicate ECU ID
                    if (mCurrentSendLvIdTable.ContainsValue(ecuId))
                    {
                        continue;
                    }

                    // The key is the current Count, so the slots stay 0..n-1. Repeated calls
                    // append to the table until ClearLVData empties it; for example, bytes 00 0A
                    // FF FF 00 0B give {0:10, 1:11}.
                    mCurrentSendLvIdTable.Add(mCurrentSendLvIdTable.Count, ecuId);
                }
            }
            catch (System.Exception e)
            {
                throw new System.Exception("BleVdiDataUnpacker", e);
            }
        }
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public void ClearLVIDs()
        {
            // Resets only the device-reported IDs; the send order, the stored readings and isInit
            // are left as they are.
            mAllLvIdTableCurrentIndex = 0;
            EcuIdsFromEcu.Clear();
            mAllLvIdTable.Clear();
            mAllReadinessIdTable.Clear();
        }

        /// <summary>
        /// Returns false before initialization, on null input, on a buffer of 2 bytes or fewer, and
        /// when a mask bit has no slot in the send order.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public Boolean Unpack(byte[] datas)
        {
            // This takes the same monitor the Synchronized attribute already holds, so the lock is
            // simply reentered.
            lock (this)
            {
                if (!isInit)
                {
                    return false;
                }

                if (datas == null)
                {
                    return false;
                }

                if (datas.Length <= 2)
                {
                    return false;
                }

                MemoryStream memoryStream = new MemoryStream(datas);
                beReader = new ByteBufferReader(memoryStream, ByteOrder.BIG_ENDIAN);

                // The first two bytes form a big-endian mask, and bit i selects slot i of
                // mCurrentSendLvIdTable; sign extension from Int16 leaves bits 0-15 unchanged.
                Int32 enabledBit = beReader.ReadInt16();

                Int32 fetchBit = 1;
                Int32 swapEnableBit = 0;

                try
                {
                    lock (VdiUnpackerLocker)
                    {
                        // IDs are collected before any float is read, so a missing slot throws
                        // KeyNotFoundException here and nothing from this frame is stored.
                        List<Int32> currentLVsList = new List<Int32>();

                        // Example: mask 0x0005 selects slots 0 and 2, so the frame needs 2 + 2*4 =
                        // 10 bytes, with the floats in ascending bit order.
                        for (Int32 index = 0; index < 16; ++index)
                        {
                            swapEnableBit = fetchBit << index;
                            if ((enabledBit & swapEnableBit) != 0)
                            {
                                currentLVsList.Add(mCurrentSendLvIdTable[index]);
                            }
                        }

                        foreach (Int32 lvId in currentLVsList.ToList())
                        {
                            // In a short frame each failed read is printed and the loop continues,
                            // so earlier values stay stored and Unpack still returns true.
                            try
                            {
                                if (!mVdiLvData.ContainsKey(lvId))
                                {
                                    mVdiLvData.TryAdd(lvId, beReader.ReadSingle());
                                }
                                else
                                {
                                    mVdiLvData[lvId] = beReader.ReadSingle();
                                }
                            }
                            catch (System.Exception e)
                            {
                                System.Console.WriteLine(e.StackTrace);
                                System.Console.WriteLine(mVdiLvData.Count);
                            }
                        }
                    }
                }
                catch (System.Exception e)
                {
                    System.Console.WriteLine("BleVdiDataUnpacker : " + e.StackTrace);

                    beReader.Dispose();
                    memoryStream.Dispose();

                    return false;
                }

                beReader.Dispose();
                memoryStream.Dispose();

            }

            return true;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public void ClearLVData()
        {
            // Empties the readings and the send order together under the data lock.
            lock (VdiUnpackerLocker)
            {
                mVdiLvData.Clear();
                mCurrentSendLvIdTable.Clear();
            }
        }

        /// <summary>
        /// Copies the current readings into a new dictionary, so later frames do not change what
        /// the caller holds.
        /// </summary>
        public Dictionary<Int32, Single> CloneVdiLvData()
        {
            return new Dictionary<int, float>(this.mVdiLvData);
        }
        /// <summary>
        /// Returns the live table rather than a copy, so later calls to Add or ClearLVIDs change
        /// what callers hold.
        /// </summary>
        public Dictionary<Int32, Int32> AllDmIDValues
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            get
            {
                return mAllLvIdTable;
            }
        }

        public Dictionary<Int32, Int32> CurrentDmIDValues
        {
            get
            {
                return mCurrentSendLvIdTable;
            }
        }

        /// <summary>
        /// Rebuilt on every read from the reported IDs that have readiness entries, keyed 0..n-1 in
        /// HashSet enumeration order. With no reported IDs the previous table is returned, and
        /// ClearLVIDs leaves that table empty.
        /// </summary>
        public Dictionary<Int32, Int32> AllReadinessIDValues
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            get
            {
                if (mDmHelper == null ||
                    EcuIdsFromEcu.Count == 0)
                {
                    return mAllReadinessIdTable;
                }

                mAllReadinessIdTable.Clear();

                IEnumerator<Int32> ecuIdEnumerator = EcuIdsFromEcu.GetEnumerator();

                Int32 readinessIdTableCurrentIndex = 0;
                while (ecuIdEnumerator.MoveNext())
                {
                    if (mDmHelper.ReadinessValues.ContainsKey(ecuIdEnumerator.Current))
                    {
                        mAllReadinessIdTable.Add(readinessIdTableCurrentIndex++, ecuIdEnumerator.Current);
                    }
                }
                return mAllReadinessIdTable;
            }
        }

        /// <summary>
        /// Returns the live dictionary; the lock covers only fetching the reference, not the
        /// caller's later reads.
        /// </summary>
        public ConcurrentDictionary<Int32, Single> Values
        {
            get
            {
                lock (VdiUnpackerLocker)
                {
                    return mVdiLvData;
                }
            }
        }

        /// <summary>
        /// Builds one line per slot in send order, such as "ID : 10 , VAL : 3.5", and shows 0 for a
        /// slot without a reading. An exception ends the loop and returns the lines built so far.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public String ShowData()
        {
            if (mCurrentSendLvIdTable == null ||
                mVdiLvData == null ||
                mVdiLvData.Count == 0)
            {
                return "";
            }

            String str = "";
            Int32 currentId = 0;
            Int32 currentSendLvIdTableCount = mCurrentSendLvIdTable.Count;

            try
            {
                lock (VdiUnpackerLocker)
                {
                    for (Int32 index = 0; index < currentSendLvIdTableCount; ++index)
                    {
                        currentId = mCurrentSendLvIdTable[index];

                        str += "ID : " + currentId;
                        str += " , ";

                        if (mVdiLvData.ContainsKey(currentId))
                        {
                            str += "VAL : " + mVdiLvData[currentId] + "\r\n";
                        }
                        else
                        {
                            str += "VAL : 0" + "\r\n";
                        }
                    }
                }
            }
            catch (Exception)
            { }
            return str;
        }

        public Boolean Unpack(byte[] datas, Int32 perDataBlockLen, Int32 startPos, Int32 dataLen, Int32 firmwareNum = -1, String customerCompanyName = "")
        {
            return true;
        }

        /// <summary>
        /// Joins the fragments in list order and decodes them as one frame; firmwareNum and
        /// customerCompanyName are not used.
        /// </summary>
        public Boolean Unpack(List<byte[]> datasList, Int32 firmwareNum = -1, String customerCompanyName = "")
        {
            byte[] rowDataBuffer = datasList.SelectMany(a => a).ToArray();

            return Unpack(rowDataBuffer);
        }

        public GesturePos GesturePosValue
        {
            get
            {
                return mGesturePos;
            }
            set
            {
                mGesturePos = value;
            }
        }

        public Boolean HardwareStatus
        {
            get
            {
                return mHardwareStatus;
            }
            set
            {
                mHardwareStatus = value;
            }
        }

        /// <summary>
        /// The constructor rejects a null helper, so these getters always reach the helper's
        /// collections.
        /// </summary>
        public Dictionary<Int32, DmData> LvDatas
        {
            get
            {
                if (mDmHelper == null)
                {
                    return null;
                }
                return mDmHelper.DmValues;
            }
        }

        public Dictionary<Int32, DmData> ReadinessDatas
        {
            get
            {
                if (mDmHelper == null)
                {
                    return null;
                }
                return mDmHelper.ReadinessValues;
            }
        }

        /// <summary>
        /// Each read of CurrentLvDatasForGauge clears and refills this list, so a list obtained
        /// earlier changes as well.
        /// </summary>
        private List<DmData> currentLvDatasForGauge = new System.Collections.Generic.List<DmData>();

        public List<DmData> AllLvDatasForGauge
        {
            get
            {
                if (mDmHelper == null)
                {
                    return null;
                }
                return mDmHelper.ValuesForGauge;
            }
        }

        /// <summary>
        /// Returns the gauge entries whose ID is in the current send order, in the gauge
        /// dictionary's key order.
        /// </summary>
        public List<DmData> CurrentLvDatasForGauge
        {
            get
            {
                if (mDmHelper == null ||
                    mCurrentSendLvIdTable == null)
                {
                    return null;
                }
                currentLvDatasForGauge.Clear();

                foreach (int lvId in this.mDmHelper.ValuesForGaugeDictionary.Keys)
                {
                    if (mCurrentSendLvIdTable.ContainsValue(lvId))
                    {
                        currentLvDatasForGauge.Add(mDmHelper.ValuesForGaugeDictionary[lvId]);
                    }
                }

                return currentLvDatasForGauge;
            }
        }
    }
}
