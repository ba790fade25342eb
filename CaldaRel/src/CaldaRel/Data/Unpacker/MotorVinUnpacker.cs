/*
 * Identifies which vehicle model an ECU belongs to by matching bytes from a raw reply against
 * module codes loaded from the database. An Unpack call stores the ECU id and payload, asks the
 * helper for that ECU's decoder list, and tries each decoder's slice of the payload in turn. The
 * first slice whose text is a known module code wins, and a clone of its record becomes
 * MotorVinData. If no slice matches, a fallback record is built from the payload's hex text. The
 * getters then read the stored record, or look codes up directly in the current ECU's table.
 */
using CaldaRel.Database;
using CaldaRel.Database.LorbefenDBHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CaldaRel.Data.Unpacker
{
    public class MotorVinUnpacker : IDataUnpacker
    {
        /// <summary>
        /// ECU id from the most recent Unpack. Zero means nothing has been unpacked yet, and the
        /// record getters then return empty strings.
        /// </summary>
        private UInt32 EcuID;

        protected MotorVinLorbefenDBHelper motorVinDBHelper;

        /// <summary>
        /// When set, the two ECU-level Unpack overloads discard their input and parse
        /// SimulateVinRawData instead.
        /// </summary>
        private Boolean IsSimulateModeEnable = false;
        private byte[] SimulateVinRawData = new byte[] { 0x00, 0x07, 0x54, 0x58, 0x48, 0x2D, 0x30, 0x32, 0x45 };

        private byte[] motorVinRawDatas;
        private MotorVinData mMotorVinData;
        private String mModuleCode;

        /// <summary>
        /// Module-code table for the ECU id held here. Reading it passes EcuID to the helper, which
        /// adopts it as its own selector when non-zero; the result is null when the id is zero or
        /// unknown.
        /// </summary>
        protected Dictionary<String, MotorVinData> CurrentMotorVinDatas
        {
            get
            {
                return motorVinDBHelper == null ?
                    null : motorVinDBHelper.GetMotorVinDatas(EcuID);
            }
        }

        private readonly String UnknownModuleCodeStr = "UNKNOWN";

        /// <summary>
        /// Each constructor builds a helper that loads the decoder and module-code tables at once,
        /// so a missing database or table throws here rather than during Unpack.
        /// </summary>
        public MotorVinUnpacker(System.IO.Stream stream, String fileName,
            String iso3CountryCodeStr = null, Encoding encoding = null)
        {
            if (motorVinDBHelper == null)
            {
                motorVinDBHelper = new MotorVinLorbefenDBHelper(stream, fileName,
                    iso3CountryCodeStr, encoding);
            }
        }

        public MotorVinUnpacker(String motorVinLorbefenDbPath,
            String iso3CountryCodeStr = null, Encoding encoding = null)
        {
            if (motorVinDBHelper == null)
            {
                motorVinDBHelper = new MotorVinLorbefenDBHelper(motorVinLorbefenDbPath,
                    iso3CountryCodeStr, encoding);
            }
        }

        public MotorVinUnpacker(LorbefenDB motorVinDB,
            String iso3CountryCodeStr = null, Encoding encoding = null)
        {
            if (motorVinDBHelper == null)
            {
                motorVinDBHelper = new MotorVinLorbefenDBHelper(motorVinDB,
                    iso3CountryCodeStr, encoding);
            }
        }

        public MotorVinLorbefenDBHelper VinLorbefenDBHelper
        {
            get
            {
                return motorVinDBHelper;
            }
        }

        /// <summary>
        /// Used when the database has no UNKNOWN entry. It builds a fresh record with a fixed brand
        /// and the UNKNOWN vehicle name, while ModuleCode reports the payload as dash-separated
        /// hex; for example, bytes 0x41 0x42 give "41-42". The record's own ModuleCode is not set.
        /// </summary>
        private void CreateUnknownVinData(UInt32 ecuId, byte[] data)
        {
            if (mMotorVinData != null)
            {
                mMotorVinData.Dispose();
                mMotorVinData = null;
            }
            mMotorVinData = new MotorVinData();

            mMotorVinData.EcuID = ecuId;
            mModuleCode = BitConverter.ToString(data);
            mMotorVinData.Brand = "PELVETRO";
            mMotorVinData.VehicleName = UnknownModuleCodeStr;
        }

        /// <summary>
        /// Looks for an UNKNOWN row in the current ECU's table and, if one exists, clones it so the
        /// shared entry is untouched, then stamps the payload's hex text on both the copy and
        /// ModuleCode. Returns false, with the previous record already released, when no such row
        /// exists.
        /// </summary>
        private Boolean GetUnknownVinData(UInt32 ecuId, byte[] data)
        {
            Boolean isSuccess = false;
            if (mMotorVinData != null)
            {
                mMotorVinData.Dispose();
                mMotorVinData = null;
            }

            Dictionary<String, MotorVinData> currentMotorVinDatas = motorVinDBHelper.GetMotorVinDatas();
            if (currentMotorVinDatas != null && currentMotorVinDatas.ContainsKey(UnknownModuleCodeStr))
            {
                mMotorVinData = currentMotorVinDatas[UnknownModuleCodeStr]?.Clone() as MotorVinData;
                mMotorVinData.VehicleName = UnknownModuleCodeStr;
                mModuleCode = BitConverter.ToString(data);
                mMotorVinData.ModuleCode = mModuleCode;

                isSuccess = true;
            }

            return isSuccess;
        }

        /// <summary>
        /// Expects two leading bytes of ECU id followed by the payload, so a 9-byte input gives a
        /// 7-byte payload. Returns true only when some decoder slice matches a module code. On no
        /// match the fallback record is still set, so MotorVinData is usable even after false.
        /// </summary>
        public virtual Boolean Unpack(byte[] datas)
        {
            if (IsSimulateModeEnable)
            {
                datas = SimulateVinRawData;
            }

            using (LorbefenBinaryReader br = new LorbefenBinaryReader(datas))
            {
                // Fewer than three bytes leaves no payload to match, so the call fails before
                // touching any state.
                Int32 absLength = datas.Count() - 2;
                if (absLength <= 0)
                {
                    return false;
                }

                //Parse ECU ID
                UInt16 ecuId = br.ReadUInt16();

                byte[] rawElementValueBuffer = null;

                try
                {
                    rawElementValueBuffer = br.ReadBytes(absLength);
                    EcuID = ecuId;

                    //Keep RAW Datas for SYMCAN
                    motorVinRawDatas = rawElementValueBuffer;
                }
                catch (System.Exception e)
                {
                    br.Dispose();
                    return false;
                }

                // The helper takes this ECU id only when it has none yet; later calls keep
                // querying the id it already holds.
                if (motorVinDBHelper.EcuID == 0)
                {
                    motorVinDBHelper.EcuID = EcuID;
                }

                List<EcuDecoder> decoders = motorVinDBHelper.GetDecoders();
                if (decoders == null)
                {
                    return false;
                }

                // Decoders are tried in database row order, each on its own copy of the payload
                // and with the payload length as the block bound, so the first matching row
                // decides the result.
                foreach (EcuDecoder decoder in decoders)
                {
                    if (Unpack(rawElementValueBuffer.Clone() as byte[],
                      absLength, decoder.StartPosition, decoder.DataLength))
                    {
                        return true;
                    }
                }

                if (!GetUnknownVinData(ecuId, rawElementValueBuffer))
                {
                    CreateUnknownVinData(ecuId, rawElementValueBuffer);
                }
                return false;
            }
        }

        /// <summary>
        /// Same flow as the prefixed overload, but the ECU id comes from the caller and the whole
        /// buffer is the payload.
        /// </summary>
        public Boolean Unpack(byte[] datas, UInt32 ecuId)
        {
            if (IsSimulateModeEnable)
            {
                datas = SimulateVinRawData;
            }

            using (LorbefenBinaryReader br = new LorbefenBinaryReader(datas))
            {
                Int32 absLength = datas.Count();
                if (absLength <= 0)
                {
                    return false;
                }

                byte[] rawElementValueBuffer = null;

                try
                {
                    rawElementValueBuffer = br.ReadBytes(absLength);
                    EcuID = ecuId;

                    //Keep RAW Datas for SYMCAN
                    motorVinRawDatas = rawElementValueBuffer;
                }
                catch (System.Exception e)
                {
                    br.Dispose();
                    return false;
                }

                if (motorVinDBHelper.EcuID == 0)
                {
                    motorVinDBHelper.EcuID = EcuID;
                }

                List<EcuDecoder> decoders = motorVinDBHelper.GetDecoders();
                if (decoders == null)
                {
                    return false;
                }

                foreach (EcuDecoder decoder in decoders)
                {
                    if (Unpack(rawElementValueBuffer.Clone() as byte[],
                      absLength, decoder.StartPosition, decoder.DataLength))
                    {
                        return true;
                    }
                }

                if (!GetUnknownVinData(ecuId, rawElementValueBuffer))
                {
                    CreateUnknownVinData(ecuId, rawElementValueBuffer);
                }
                return false;
            }
        }

        /// <summary>
        /// Matches one decoder slice: it skips startPos bytes, reads dataLen bytes, decodes them
        /// with the system default encoding and looks the text up as a module code. A slice that
        /// runs past the block is rejected first: with a 7-byte block, start 2 and length 5 fit
        /// exactly, while length 6 would need 8 bytes. On a hit the previous record is disposed and
        /// replaced by a clone.
        /// </summary>
        public virtual Boolean Unpack(byte[] datas, Int32 perMotorVinDataBlockLen, Int32 startPos, Int32 dataLen,
            Int32 firmwareNum = 0, String customerCompanyName = "")
        {
            if (dataLen + startPos > perMotorVinDataBlockLen)
            {
                return false;
            }

            Boolean isSuccess = false;

            byte[] rawElementValueBuffer = null;

            using (LorbefenBinaryReader br = new LorbefenBinaryReader(datas))
            {
                try
                {
                    if (startPos != 0)
                    {
                        //Remove n bytes
                        br.ReadBytes(startPos);
                    }

                    rawElementValueBuffer = br.ReadBytes(dataLen);

                }
                catch (System.Exception e)
                {
                    br.Dispose();
                }
            }

            Dictionary<String, MotorVinData> currentMotorVinDatas = motorVinDBHelper.GetMotorVinDatas();
            if (currentMotorVinDatas != null)
            {
                String ascll = String.Intern(System.Text.Encoding.Default.GetString(rawElementValueBuffer));
                if (currentMotorVinDatas.ContainsKey(ascll))
                {
                    if (mMotorVinData != null)
                    {
                        mMotorVinData.Dispose();
                        mMotorVinData = null;
                    }
                    mMotorVinData = currentMotorVinDatas[ascll].Clone() as MotorVinData;
                    mModuleCode = String.Intern(ascll);
                    isSuccess = true;
                }
            }

            return isSuccess;
        }

        public MotorVinData MotorVinData
        {
            get
            {
                return mMotorVinData;
            }
        }

        public String ModuleCode
        {
            get
            {
                return mModuleCode;
            }
        }

        /// <summary>
        /// Returns an empty string, not null, when no ECU id is stored or no record was produced.
        /// </summary>
        public String GetVehicleName()
        {
            if (EcuID == 0 || MotorVinData == null)
            {
                return "";
            }
            return MotorVinData.VehicleName;
        }

        public String GetVehicleId()
        {
            if (EcuID == 0 || MotorVinData == null)
            {
                return "";
            }
            return MotorVinData.VehicleID;
        }

        /// <summary>
        /// Reads the current ECU's table directly without changing the unpacked record. An unknown
        /// code or ECU gives an empty string.
        /// </summary>
        public String GetVehicleName(String moduleCode)
        {
            if (CurrentMotorVinDatas == null)
            {
                return "";
            }

            if (CurrentMotorVinDatas.ContainsKey(moduleCode))
            {
                return CurrentMotorVinDatas[moduleCode].VehicleName;
            }

            return "";
        }

        public String GetManufacture()
        {
            if (EcuID == 0 || MotorVinData == null)
            {
                return "";
            }
            return MotorVinData.Brand;
        }

        public String GetManufacture(String moduleCode)
        {
            if (CurrentMotorVinDatas == null)
            {
                return "";
            }

            if (CurrentMotorVinDatas.ContainsKey(moduleCode))
            {
                return CurrentMotorVinDatas[moduleCode].Brand;
            }

            return "";
        }

        /// <summary>
        /// Concatenates the chunks in list order and parses the result as one ECU-id-prefixed
        /// reply.
        /// </summary>
        public virtual Boolean Unpack(List<byte[]> datasList, Int32 firmwareNum = -1, String customerCompanyName = "")
        {
            byte[] rawDataBuffer = datasList.SelectMany(a => a).ToArray();

            return Unpack(rawDataBuffer);
        }
    }
}
