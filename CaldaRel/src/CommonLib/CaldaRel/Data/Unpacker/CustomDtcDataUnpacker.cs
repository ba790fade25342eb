/*
 * Decodes a raw diagnostic trouble code buffer into the inherited dtcs list, choosing the record
 * layout from DmData.DTC_EncodeType, and then asks the inherited dtcDBHelper to attach diagnostic
 * information for those codes. Each decoder clears the list, reads fixed-size records and keeps
 * one entry per code in first-seen order. A read failure makes the method return false but leaves
 * the codes read so far in place. When nothing is kept, a single 0 is added, so the database
 * lookup always receives a non-empty list.
 */
namespace CommonLib.CaldaRel.Data.Unpacker
{
    using global::CaldaRel.Data;
    using global::CaldaRel.Data.Unpacker;
    using global::CaldaRel.Database;
    using System;
    using System.IO;

    public class CustomDtcDataUnpacker : DtcDataUnpacker
    {
        /// <summary>
        /// All three constructors forward their source to the base unpacker and pass null for its
        /// last two arguments.
        /// </summary>
        public CustomDtcDataUnpacker(Stream stream, string fileName)
            : base(stream, fileName, null, null)
        {

        }

        public CustomDtcDataUnpacker(string dtcLorbefenDbPath)
                : base(dtcLorbefenDbPath, null, null)
        {

        }

        public CustomDtcDataUnpacker(LorbefenDB dtcDB)
            : base(dtcDB, null, null)
        {

        }

        /// <summary>
        /// Keihin and TVS select their own layouts; any other encode type falls through to the
        /// two-byte layout.
        /// </summary>
        public override bool Unpack(byte[] datas)
        {
            if (DmData.DTC_EncodeType == global::CaldaRel.Data.DtcEncodeType.Keihin)
            {
                return this.UnpackKeihin(datas);
            }
            else if (DmData.DTC_EncodeType == global::CaldaRel.Data.DtcEncodeType.TVS)
            {
                return this.UnpackTvs(datas);
            }

            return this.UnpackOriginal(datas);
        }

        /// <summary>
        /// Unpack keihin
        /// </summary>
        /// <param name="datas">Datas.</param>
        private bool UnpackKeihin(byte[] datas)
        {
            var result = false;
            var lorbefenReader = new LorbefenBinaryReader(datas);
            // Records are three bytes, a 16-bit code then one skipped byte; a 7-byte buffer gives
            // count 2 and its last byte is never read.
            int count = datas.Length / 3;
            this.dtcs.Clear();
            int dtc = 0;

            try
            {
                for (int i = 0; i < count; i++)
                {
                    dtc = lorbefenReader.ReadUInt16();
                    lorbefenReader.ReadByte();   // High byte
                    
                    if (!this.dtcs.Contains(dtc))
                    {
                        this.dtcs.Add(dtc);
                    }
                    else
                    {
                        // A repeated code keeps its first position, so the list holds each code
                        // once.
                        this.dtcs[this.dtcs.IndexOf(dtc)] = dtc;
                    }
                }

                result = true;
            }
            catch (Exception)
            {
                result = false;
            }

            // An empty buffer gives count 0, no reads, a true result and the list [0].
            if (this.dtcs.Count == 0)
            {
                this.dtcs.Add(0);
            }

            // 取得目前DTC對應的診斷資訊
            this.dtcDBHelper.GetInfoFromLorbefenDB(ref this.dtcs); 

            return result;
        }

        /// <summary>
        /// Unpack TVS
        /// </summary>
        /// <param name="datas">Datas.</param>
        private bool UnpackTvs(byte[] datas)
        {
            bool result = false;
            LorbefenBinaryReader lorbefenReader = new LorbefenBinaryReader(datas);
            // Records are four bytes, a 16-bit code followed by a 16-bit value that is read and
            // dropped, so a 10-byte buffer yields two codes; unlike the two-byte layout, a zero
            // code is kept here.
            int count = datas.Length / 4;
            this.dtcs.Clear();
            int dtc = 0;
            try
            {
                for (int i = 0; i < count; i++)
                {
                    dtc = lorbefenReader.ReadUInt16();
                    lorbefenReader.ReadUInt16();

                    if (!this.dtcs.Contains(dtc))
                    {
                        this.dtcs.Add(dtc);
                    }
                    else
                    {
                        this.dtcs[this.dtcs.IndexOf(dtc)] = dtc;
                    }
                }

                result = true;
            }
            catch (Exception)
            {
                result = false;
            }

            if (this.dtcs.Count == 0)
            {
                this.dtcs.Add(0);
            }

            // 取得目前DTC對應的診斷資訊
            this.dtcDBHelper.GetInfoFromLorbefenDB(ref this.dtcs);

            return result;
        }

        /// <summary>
        /// Unpack original
        /// </summary>
        /// <param name="datas">Datas.</param>
        private bool UnpackOriginal(byte[] datas)
        {
            var result = false;
            LorbefenBinaryReader lorbefenReader = new LorbefenBinaryReader(datas);
            // Records are two bytes, each one a code.
            int count = datas.Length / 2;
            this.dtcs.Clear();
            int dtcBig;

            try
            {
                for (int i = 0; i < count; i++)
                {
                    dtcBig = lorbefenReader.ReadUInt16();

                    // Zero codes are skipped, so a buffer of only zeros ends with just the
                    // placeholder 0 added below.
                    if (dtcBig != 0)
                    {
                        if (!this.dtcs.Contains(dtcBig))
                        {
                            this.dtcs.Add(dtcBig);
                        }
                        else
                        {
                            this.dtcs[this.dtcs.IndexOf(dtcBig)] = dtcBig;
                        }
                    }
                }

                result = true;
            }
            catch (Exception)
            {
                result = false;
            }

            if (this.dtcs.Count == 0)
            {
                this.dtcs.Add(0);
            }

            // 取得目前DTC對應的診斷資訊
            this.dtcDBHelper.GetInfoFromLorbefenDB(ref this.dtcs);

            return result;
        }
    }
}
