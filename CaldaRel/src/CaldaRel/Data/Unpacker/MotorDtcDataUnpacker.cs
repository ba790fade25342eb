/*
 * Parses motor DTC data for one ECU, chosen by EcuID, using the block layout of that ECU's first
 * decoder from MotorDtcLorbefenDBHelper. The input is a series of records, each a length byte
 * followed by that many bytes. The inherited block parser handles each record, and its dtcs list
 * is then copied under the ECU ID. After the last record all codes go to the motor helper, and
 * ValuesMap exposes them keyed by ECU ID and then by code.
 */
using CaldaRel.Database;
using CaldaRel.Database.LorbefenDBHelper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace CaldaRel.Data.Unpacker
{
    public class MotorDtcDataUnpacker : DtcDataUnpacker
    {
        protected MotorDtcLorbefenDBHelper motorDtcDBHelper;

        /// <summary>
        /// Must be set before Unpack: it selects the decoders and is the only key that records are
        /// stored under; it starts at 0.
        /// </summary>
        protected UInt32 ecuId;
        public UInt32 EcuID
        {
            get
            {
                return ecuId;
            }
            set
            {
                ecuId = value;
            }
        }

        /// <summary>
        /// The base constructor builds the plain DTC helper first, and then the motor helper is
        /// built from the same source.
        /// </summary>
        public MotorDtcDataUnpacker(System.IO.Stream stream, String fileName,
            String iso3CountryCodeStr = null, Encoding encoding = null)
            : base(stream, fileName, iso3CountryCodeStr, encoding)
        {
            if (motorDtcDBHelper == null)
            {
                motorDtcDBHelper = new MotorDtcLorbefenDBHelper(stream,
                    fileName, iso3CountryCodeStr, encoding);
            }
        }

        public MotorDtcDataUnpacker(String dtcLorbefenDbPath,
            String iso3CountryCodeStr = null, Encoding encoding = null)
            : base(dtcLorbefenDbPath, iso3CountryCodeStr, encoding)
        {
            if (motorDtcDBHelper == null)
            {
                motorDtcDBHelper = new MotorDtcLorbefenDBHelper(dtcLorbefenDbPath,
                   iso3CountryCodeStr, encoding);
            }
        }

        public MotorDtcDataUnpacker(LorbefenDB dtcDB,
            String iso3CountryCodeStr = null, Encoding encoding = null)
            : base(dtcDB, iso3CountryCodeStr, encoding)
        {
            if (motorDtcDBHelper == null)
            {
                motorDtcDBHelper = new MotorDtcLorbefenDBHelper(dtcDB,
                 iso3CountryCodeStr, encoding);
            }
        }

        /// <summary>
        /// Returns false on null or empty input, when no decoder exists for ecuId, and on any read
        /// or lookup error.
        /// </summary>
        public override Boolean Unpack(byte[] datas)
        {
            if (datas == null)
            {
                return false;
            }

            if (datas.Length < 1)
            {
                return false;
            }

            Boolean isSuccess = false;
            // This local dtcs hides the inherited field; this.dtcs below refers to the base list,
            // which each record's parse fills.
            ConcurrentDictionary<UInt32, List<int>> dtcs = new ConcurrentDictionary<UInt32, List<int>>();
            using (LorbefenBinaryReader br = new LorbefenBinaryReader(datas))
            {
                try
                {
                    Int32 length = datas.Length;
                    while (length > 0)
                    {
                        Int32 mdl = 0;

                        //Parse Total Data Length
                        byte ElementSizeAndTypes = br.ReadByte();
                        mdl++;

                        // mdl is the record's full size, the length byte plus its payload; for
                        // example, a length byte of 0x04 means 5 bytes are consumed.
                        mdl += ElementSizeAndTypes;

                        List<EcuDecoder> decoders = motorDtcDBHelper.GetDecoders(ecuId);
                        if (decoders == null)
                        {
                            throw new Exception("DTC UNPACK NO ANY DECODER EXIST !");
                        }

                        // Only the first decoder is used; an empty list throws here and Unpack
                        // returns false.
                        EcuDecoder decoder = decoders[0];

                        byte[] rawElementValueBuffer = br.ReadBytes(ElementSizeAndTypes);

                        // The inherited parser also runs the plain DTC lookup for this record; a
                        // record whose parse fails is skipped and the loop goes on.
                        if (Unpack(rawElementValueBuffer,
                                    decoder.BlockLength, decoder.StartPosition, decoder.DataLength))
                        {
                            if (!dtcs.ContainsKey(ecuId))
                            {
                                dtcs.TryAdd(ecuId, new List<Int32>());
                            }

                            if (this.dtcs.Count <= 0)
                            {
                                throw new Exception("DTC ID UNPACK FAILED !");
                            }

                            // The codes are copied because the next record's parse clears the base
                            // list; the 0 placeholder is copied too when a record held no codes.
                            dtcs[ecuId].AddRange(new List<Int32>(this.dtcs));
                        }

                        length -= mdl;
                    }

                    // Runs once after all records, and is skipped if any earlier step threw.
                    motorDtcDBHelper.GetInfoFromLorbefenDB(ref dtcs);

                    isSuccess = true;
                }
                catch (System.Exception e)
                {
                    br.Dispose();
                    isSuccess = false;
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// Hides the inherited ValuesMap instead of overriding it, so a DtcDataUnpacker reference
        /// still returns the base helper's map.
        /// </summary>
        public Dictionary<UInt32, ConcurrentDictionary<Int32, DtcData>> ValuesMap
        {
            get
            {
                return motorDtcDBHelper.ValuesMap;
            }
        }

        /// <summary>
        /// Clears only the motor helper; the base helper's data stays, and the inherited Clear is
        /// what a DtcDataUnpacker reference calls.
        /// </summary>
        public void Clear()
        {
            motorDtcDBHelper.Clear();
        }

    }
}
