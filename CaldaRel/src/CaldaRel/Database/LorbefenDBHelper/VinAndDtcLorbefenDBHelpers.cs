/*
 * Loads lookup tables from a DM database into memory for three uses: matching ECU replies to
 * vehicle records, naming the area and maker behind a VIN's WMI, and turning trouble code numbers
 * into names, display codes and image names. MotorVinLorbefenDBHelper reads the decoder and
 * vehicle tables once at construction and groups their rows by ECU id. It serves one group at a
 * time, chosen by its public EcuID, which the id-taking lookups can overwrite. VinLorbefenDBHelper
 * fills two string maps at construction, while DtcLorbefenDBHelper fetches its table lazily and
 * accumulates results across calls until Clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaldaRel.Data;
using SyviTec;

namespace CaldaRel.Database.LorbefenDBHelper
{
    public class MotorVinLorbefenDBHelper : LorbefenDBHelper
    {
        /// <summary>
        /// Selects the group for the parameterless getters; zero means no ECU is chosen, and they
        /// then return null. Callers can set it directly, and the id-taking getters replace it with
        /// any non-zero argument.
        /// </summary>
        public uint EcuID;

        #region singal icmdb members

        /// <summary>
        /// Maps ECU id to module code to vehicle record. GetMotorVinDatas hands out each ECU's
        /// inner dictionary as is.
        /// </summary>
        private Dictionary<uint, Dictionary<string, MotorVinData>> MotorVinDatasMapping = new Dictionary<uint, Dictionary<string, MotorVinData>>();
        /// <summary>
        /// Maps ECU id to its decoders in table row order, which is the order MotorVinUnpacker
        /// tries them in.
        /// </summary>
        private Dictionary<uint, List<EcuDecoder>> MotorVinDecodersMapping = new Dictionary<uint, List<EcuDecoder>>();

        #endregion
        /// <summary>
        /// Decoders load before vehicle rows, and either missing table throws out of the
        /// constructor.
        /// </summary>
        public MotorVinLorbefenDBHelper(string dbPath, string isoCountryCodeStr = null, Encoding encoding = null)
            : base(dbPath, isoCountryCodeStr, encoding)
        {
            GetMotorVinDecoderInfo();
            GetMotorVinInfo();
        }

        public MotorVinLorbefenDBHelper(LorbefenDB db, string isoCountryCodeStr = null, Encoding encoding = null)
            : base(db, isoCountryCodeStr, encoding)
        {
            GetMotorVinDecoderInfo();
            GetMotorVinInfo();
        }

        public MotorVinLorbefenDBHelper(System.IO.Stream stream, string fileName, string isoCountryCodeStr = null, Encoding encoding = null)
            : base(stream, fileName, isoCountryCodeStr, encoding)
        {
            GetMotorVinDecoderInfo();
            GetMotorVinInfo();
        }
        private LorbefenDB.Table GetMotorVinInfoI18NTable()
        {
            return base.GetI18NTable("MOTOR_VIN");
        }

        private LorbefenDB.Table GetMotorVinDecoderInfoI18NTable()
        {
            return base.GetI18NTable("DECODER");
        }

        /// <summary>
        /// Called first by the decoder loader so that a load starts from an empty map.
        /// </summary>
        private void ClearMotorVinDecoderMapping()
        {
            if (MotorVinDecodersMapping.Count > 0)
            {
                foreach (var mappingDecoders in MotorVinDecodersMapping.Values.ToList())
                {
                    foreach (var decoder in mappingDecoders.ToList())
                    {
                        decoder.Clear();
                    }
                }
                MotorVinDecodersMapping.Clear();
            }
        }

        /// <summary>
        /// Disposes each stored vehicle record before emptying the map.
        /// </summary>
        private void ClearMotorVinDataMapping()
        {
            if (MotorVinDatasMapping.Count > 0)
            {
                foreach (var mappingDatas in MotorVinDatasMapping.Values.ToList())
                {
                    foreach (var motorVin in mappingDatas.Values.ToList())
                    {
                        motorVin.Dispose();
                    }
                }
                MotorVinDatasMapping.Clear();
            }
        }

        /// <summary>
        /// One scratch record is filled per row, cloned into the map and then cleared, so stored
        /// entries never share the scratch instance. A row whose field lookup throws is skipped. An
        /// ECU_ID that does not parse becomes 0 through TryParse, which files the row under ECU 0.
        /// A repeated module code within one ECU keeps the later row.
        /// </summary>
        private void GetMotorVinInfo()
        {
            ClearMotorVinDataMapping();
            LorbefenDB.Table motorVinTable = GetMotorVinInfoI18NTable();
            if (motorVinTable == null)
            {
                throw new Exception("NO MOTOR_VIN TABLE.");
            }
            // Every value comes back as text decoded with TextEncoding, which is why the numeric
            // columns are parsed below.
            string[][] values = motorVinTable.GetAll(TextEncoding);
            MotorVinData motorVinData = new MotorVinData();
            uint index;
            uint tempValue = 0;
            for (int rows = 0; rows < values.Length; rows++)
            {
                try
                {
                    index = motorVinTable.GetFeildIndexByName("ECU_ID");
                    uint.TryParse(values[rows][index], out tempValue);
                    motorVinData.EcuID = tempValue;

                    index = motorVinTable.GetFeildIndexByName("MODULE_CODE");
                    motorVinData.ModuleCode = values[rows][index];

                    index = motorVinTable.GetFeildIndexByName("BRAND");
                    motorVinData.Brand = values[rows][index];

                    index = motorVinTable.GetFeildIndexByName("VEHICLE_NAME");
                    motorVinData.VehicleName = values[rows][index];

                    index = motorVinTable.GetFeildIndexByName("VEHICLE_ID");
                    motorVinData.VehicleID = values[rows][index];

                    index = motorVinTable.GetFeildIndexByName("MULTI_LANG");
                    motorVinData.MultipleLangID = values[rows][index];

                    index = motorVinTable.GetFeildIndexByName("IMAGE_NAME");
                    motorVinData.ImgName  = values[rows][index];                   
                }
                catch (Exception ex)
                {
                    continue;
                }


                if (!MotorVinDatasMapping.ContainsKey(motorVinData.EcuID))
                {
                    MotorVinDatasMapping.Add(motorVinData.EcuID, new Dictionary<string, MotorVinData>());
                }
                Dictionary<string, MotorVinData> dmMappings = MotorVinDatasMapping[motorVinData.EcuID];
                if (!dmMappings.ContainsKey(motorVinData.ModuleCode))
                {
                    dmMappings.Add(motorVinData.ModuleCode, motorVinData.Clone() as MotorVinData);
                }
                else
                {
                    dmMappings[motorVinData.ModuleCode] = motorVinData.Clone() as MotorVinData;
                }
                motorVinData.Clear();
            }

            // Prints per-ECU record counts to the console as a load summary.
            Console.WriteLine("EcuId Count : " + MotorVinDatasMapping.Count);
            foreach (var key in MotorVinDatasMapping.Keys.ToList())
            {
                Console.WriteLine("EcuId : {0} , Contain Values : {1}", key, MotorVinDatasMapping[key].Count);
            }
        }

        /// <summary>
        /// Built the same way as the vehicle rows, except that Block_Length is optional: its own
        /// try lets a row without that column keep whatever value the scratch decoder already
        /// holds. A missing ECU_ID, Start_Position or Data_Length column skips the row. Unparsable
        /// numbers become 0; for example, a blank Start_Position means reading from the first
        /// payload byte.
        /// </summary>
        private void GetMotorVinDecoderInfo()
        {
            ClearMotorVinDecoderMapping();
            LorbefenDB.Table decoderTable = GetMotorVinDecoderInfoI18NTable();
            if (decoderTable == null)
            {
                throw new Exception("NO DM TABLE.");
            }
            string[][] values = decoderTable.GetAll(TextEncoding);
            EcuDecoder decoder = new EcuDecoder();
            uint index;
            uint tempValue = 0;
            int tempData = 0;
            for (int rows = 0; rows < values.Length; rows++)
            {
                try
                {
                    index = decoderTable.GetFeildIndexByName("ECU_ID");
                    uint.TryParse(values[rows][index], out tempValue);
                    decoder.EcuID = tempValue;

                    try
                    {
                        index = decoderTable.GetFeildIndexByName("Block_Length");
                        int.TryParse(values[rows][index], out tempData);
                        decoder.BlockLength = tempData;
                    }
                    catch (Exception ex)
                    {
                    }

                    index = decoderTable.GetFeildIndexByName("Start_Position");
                    int.TryParse(values[rows][index], out tempData);
                    decoder.StartPosition = tempData;

                    index = decoderTable.GetFeildIndexByName("Data_Length");
                    int.TryParse(values[rows][index], out tempData);
                    decoder.DataLength = tempData;

                }
                catch(Exception ex)
                {
                    continue;
                }


                if (!MotorVinDecodersMapping.ContainsKey(decoder.EcuID))
                {
                    MotorVinDecodersMapping.Add(decoder.EcuID, new List<EcuDecoder>());
                }
                // Rows are appended, so an ECU with several decoder rows keeps all of them in
                // table order.
                MotorVinDecodersMapping[decoder.EcuID].Add(decoder.Clone() as EcuDecoder);
                decoder.Clear();
            }

            Console.WriteLine("Decoder EcuId Count : " + MotorVinDecodersMapping.Count);
            foreach (var key in MotorVinDecodersMapping.Keys.ToList())
            {
                Console.WriteLine("EcuId : {0} , Contain Decoders : {1}", key, MotorVinDecodersMapping[key].Count);
            }
        }

        /// <summary>
        /// A non-zero argument becomes the helper's EcuID as a side effect, while zero keeps the
        /// current one. Returns the stored list itself, or null when no ECU is selected or it has
        /// no decoders. For example, with EcuID 5, GetDecoders(0) returns ECU 5's list and
        /// GetDecoders(7) switches to ECU 7.
        /// </summary>
        public List<EcuDecoder> GetDecoders(uint ecuId)
        {
            if (ecuId != 0 && this.EcuID != ecuId)
            {
                this.EcuID = ecuId;
            }
            if (this.EcuID == 0)
            {
                return null;
            }
            if (MotorVinDecodersMapping.ContainsKey(EcuID))
            {
                return MotorVinDecodersMapping[EcuID];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Uses whatever EcuID is currently set, so the result depends on earlier calls or
        /// assignments.
        /// </summary>
        public List<EcuDecoder> GetDecoders()
        {
            return GetDecoders(this.EcuID);
        }

        /// <summary>
        /// Same selection rule as GetDecoders. The returned dictionary is the stored one, so
        /// MotorVinUnpacker clones entries before keeping or altering them.
        /// </summary>
        public Dictionary<string, MotorVinData> GetMotorVinDatas(uint ecuId)
        {
            if (ecuId != 0 && this.EcuID != ecuId)
            {
                this.EcuID = ecuId;
            }
            if (this.EcuID == 0)
            {
                return null;
            }
            if (MotorVinDatasMapping.ContainsKey(EcuID))
            {
                return MotorVinDatasMapping[EcuID];
            }
            else
            {
                return null;
            }
        }

        public Dictionary<string, MotorVinData> GetMotorVinDatas()
        {
            return GetMotorVinDatas(this.EcuID);
        }

    }
    /// <summary>
    /// Maps WMI prefixes to area and maker text, both loaded once at construction from the possibly
    /// localized AREA and MANUFACTURE tables.
    /// </summary>
    public class VinLorbefenDBHelper : LorbefenDBHelper
    {


        #region vin Member
        /// <summary>
        /// AREA mapping between area and text data.
        /// </summary>
        Dictionary<string, string> AreaMap = new Dictionary<string, string>();

        /// <summary>
        /// MANUFACTURE mapping between manufacture code and text data.
        /// </summary>
        Dictionary<string, string> ManufactureMap = new Dictionary<string, string>();

        /// <summary>
        /// Either table missing throws here.
        /// </summary>
        public VinLorbefenDBHelper(string dbPath, string isoCountryCodeStr = null, Encoding encoding = null)
            : base(dbPath, isoCountryCodeStr, encoding)
        {

            GetAreaInfo();
            GetManufactureInfo();
        }

        public VinLorbefenDBHelper(LorbefenDB db, string isoCountryCodeStr = null, Encoding encoding = null)
            : base(db, isoCountryCodeStr, encoding)
        {
            GetAreaInfo();
            GetManufactureInfo();
        }

        public VinLorbefenDBHelper(System.IO.Stream stream, string fileName, string isoCountryCodeStr = null, Encoding encoding = null)
            : base(stream, fileName, isoCountryCodeStr, encoding)
        {
            
            GetAreaInfo();
            GetManufactureInfo();
        }
        #endregion
        private LorbefenDB.Table GetAreaI18NTable()
        {
            return base.GetI18NTable("AREA");
        }
        /// <summary>
        /// Reads each row as consecutive key/value pairs. The fields++ inside the body moves to the
        /// value and the loop's own increment moves past it, so a row [k1, v1, k2, v2] gives k1 to
        /// v1 and k2 to v2. A key seen again in a later pair overwrites the earlier text.
        /// </summary>
        private void GetAreaInfo()
        {
            AreaMap.Clear();
            LorbefenDB.Table areaTable = GetAreaI18NTable();
            if (areaTable == null)
            {
                throw new Exception("NO AREA TABLE.");
            }
            string[][] values = areaTable.GetAll(TextEncoding);
            for (int rows = 0; rows < values.Length; rows++)
            {
                for (int fields = 0; fields < values[rows].Length; fields++)
                {
                    if (!AreaMap.ContainsKey(values[rows][fields]))
                    {
                        AreaMap.Add(values[rows][fields++], values[rows][fields]);
                    }
                    else
                    {
                        AreaMap[values[rows][fields++]] = values[rows][fields];
                    }
                }
            }
        }

        private LorbefenDB.Table GetManufactureI18NTable()
        {
            return base.GetI18NTable("MANUFACTURE");
        }
        /// <summary>
        /// Filled with the same pairwise reading as AreaMap. GetManufacture matches its keys at
        /// three, two or one character.
        /// </summary>
        private void GetManufactureInfo()
        {
            ManufactureMap.Clear();
            LorbefenDB.Table manufactureTable = GetManufactureI18NTable();
            if (manufactureTable == null)
            {
                throw new Exception("NO MANUFACTURE TABLE.");
            }
            string[][] values = manufactureTable.GetAll(TextEncoding);
            for (int rows = 0; rows < values.Length; rows++)
            {
                for (int fields = 0; fields < values[rows].Length; fields++)
                {
                    if (!ManufactureMap.ContainsKey(values[rows][fields]))
                    {
                        ManufactureMap.Add(values[rows][fields++], values[rows][fields]);
                    }
                    else
                    {
                        ManufactureMap[values[rows][fields++]] = values[rows][fields];
                    }
                }
            }
        }

        /// <summary>
        /// Area codes and strings mapping info.
        /// </summary>
        public Dictionary<string, string> AreaValues
        {
            // Returns the live map, so changes made by callers affect later GetArea results.
            get
            {
                return AreaMap;
            }
        }

        /// <summary>
        /// Manufacture codes and strings mapping info.
        /// </summary>
        public Dictionary<string, string> ManufactureValues
        {
            get
            {
                return ManufactureMap;
            }
        }

        /// <summary>
        /// get area the WMI belongs to.
        /// </summary>
        /// <param name="WMI"></param>
        /// <returns></returns>
        public string GetArea(string WMI)
        {
            // Only a three-character WMI is accepted, and only its first two characters are looked
            // up; for example, "ABC" checks "AB". Invalid input gives null, but an unknown prefix
            // gives an empty string.
            if (WMI == null || AreaMap == null)
            {
                return null;
            }
            if (WMI.Length != 3)
            {
                return null;
            }
            WMI = WMI.Substring(0, 2);
            string area = "";
            if (AreaMap.ContainsKey(WMI))
            {
                area = AreaMap[WMI];
            }
            return area;
        }

        public string GetManufacture(string WMI)
        {
            // Tries the most specific key first: for "ABC" it checks "ABC", then "AB", then the
            // middle character "B", and returns the first hit or an empty string. A null or
            // wrong-length WMI gives null.
            if (WMI == null || ManufactureMap == null)
            {
                return null;
            }
            if (WMI.Length != 3)
            {
                return null;
            }
            string manufacture = "";
            if (ManufactureMap.ContainsKey(WMI))
            {
                manufacture = ManufactureMap[WMI];
            }
            else if (ManufactureMap.ContainsKey(WMI.Substring(0, 2)))
            {
                manufacture = ManufactureMap[WMI.Substring(0, 2)];
            }
            else if (ManufactureMap.ContainsKey(WMI.Substring(1, 1)))
            {
                manufacture = ManufactureMap[WMI.Substring(1, 1)];
            }
            return manufacture;
        }
    }
    /// <summary>
    /// Turns trouble code numbers into names, display codes and image names from the possibly
    /// localized "Diagnostic Code" table, and caches the results by number in dtcDatas.
    /// </summary>
    public class DtcLorbefenDBHelper : LorbefenDBHelper
    {
        protected bool initOK;
        protected LorbefenDB db;
        /// <summary>
        /// Fetched on the first GetInfoFromLorbefenDB call and reused afterwards.
        /// </summary>
        protected LorbefenDB.Table dtcTable;

        /// <summary>
        /// Results keyed by trouble code number; entries persist across lookups until Clear.
        /// </summary>
        protected Dictionary<int, DtcData> dtcDatas = new Dictionary<int, DtcData>();

        protected string dtcDbPath = "";

        protected string dtcTableName = "Diagnostic Code";    // dtc i18n table name.
        protected readonly string dtcEcuIdFieldStr = "ECU_ID";
        protected readonly string dtcCodeFieldStr = "Diagnosis codes"; // dtc i18n table field name "Diagnosis codes".
        protected readonly string dtcNameFieldStr = "DTC name";        // dtc i18n table field name "DTC name".
        protected readonly string dtcCodeDisplayFieldStr = "DTC code for display";        // dtc i18n table field name "DTC code for display".
        protected readonly string dtcImgName = "ImgName";        // dtc i18n table field name "ImgName".

        protected List<int> DtcIds = new List<int>();

        /// <summary>
        /// Unlike the other helpers, these constructors read nothing, and the table is loaded on
        /// the first lookup.
        /// </summary>
        public DtcLorbefenDBHelper(System.IO.Stream stream, string fileName, string isoCountryCodeStr = null, Encoding encoding = null)
            : base(stream, fileName, isoCountryCodeStr, encoding)
        {
        }

        public DtcLorbefenDBHelper(string dtcLorbefenDbPath, string isoCountryCodeStr = null, Encoding encoding = null) : base(dtcLorbefenDbPath, isoCountryCodeStr, encoding)
        {
        }
        public DtcLorbefenDBHelper(LorbefenDB dtcDB, string isoCountryCodeStr = null, Encoding encoding = null) : base(dtcDB, isoCountryCodeStr, encoding)
        {
        }

        protected LorbefenDB.Table GetDtcI18NTable()
        {
            return GetI18NTable("Diagnostic Code");
        }

        /// <summary>
        /// For each id, searches the code column for an exact match on its four-digit uppercase hex
        /// form; for example, 418 (0x1A2) becomes "01A2". It copies the name, display code and
        /// image name from the first matching row into a clone stored under the id. Ids with no
        /// match are left out, except 0, which gets a "No Trouble Code" placeholder. If the cache
        /// is still empty afterwards, including after an empty id list, a placeholder is stored
        /// under 0.
        /// </summary>
        public virtual void GetInfoFromLorbefenDB(ref List<int> dtcIds)
        {
            // If the table is missing, the method returns without changing dtcDatas, so not even
            // the placeholder is added.
            if (this.dtcTable == null)
            {
                dtcTable = GetDtcI18NTable();
            }
            if (this.dtcTable == null)
            {
                return;
            }
            string dtcCodeKey = "";
            DtcData data = new DtcData();
            uint[] searchResults;
            uint index = 0;
            uint mapIndex = 0;
            foreach (var dtcId in dtcIds)
            {
                // The scratch record is reused for each id and cloned into the cache, so it is
                // cleared first to drop the previous id's fields.
                data.Clear();
                // X04 only sets a minimum width, so ids above 0xFFFF give longer keys; for
                // example, 70000 becomes "11170".
                dtcCodeKey = string.Intern(dtcId.ToString("X04").ToUpper());
                data.DtcHexNumber = dtcId;

                index = dtcTable.GetFeildIndexByName(dtcCodeFieldStr);

                var sr = dtcTable.SearchField(dtcCodeKey, index, LorbefenDB.SearchMode.Match, TextEncoding);
                // A null search result means no row matched, and only id 0 is given an entry in
                // that case.
                if (sr == null)
                {
                    if (dtcId == 0)
                    {
                        data.DtcHexNumber = 0;
                        data.DtcName = "No Trouble Code.";
                        data.DtcCodeForDisplay = "No DTC";
                        data.ImgName = "img_p0000";
                        if (!dtcDatas.ContainsKey(dtcId))
                        {
                            dtcDatas.Add(dtcId, data.Clone() as DtcData);
                        }
                        else
                        {
                            dtcDatas[dtcId] = data.Clone() as DtcData;
                        }
                    }
                }
                else
                {
                    searchResults = sr.ToArray();
                    if (searchResults == null || searchResults.Length == 0)
                    {
                        continue;
                    }
                    mapIndex = searchResults[0];	// only need one (there may be more than one records equal to dtcCodeKey) record to get data.

                    // dtc name
                    index = dtcTable.GetFeildIndexByName(dtcNameFieldStr);
                    data.DtcName = dtcTable.GetItemAt(mapIndex, index, TextEncoding);
					
                    // dtc display
                    index = dtcTable.GetFeildIndexByName(dtcCodeDisplayFieldStr);
                    data.DtcCodeForDisplay = dtcTable.GetItemAt(mapIndex, index, TextEncoding);

                    // dtc img name
                    index = dtcTable.GetFeildIndexByName(dtcImgName);
                    data.ImgName = dtcTable.GetItemAt(mapIndex, index, TextEncoding);

                    if (!dtcDatas.ContainsKey(dtcId))
                    {
                        dtcDatas.Add(dtcId, data.Clone() as DtcData);
                    }
                    else
                    {
                        dtcDatas[dtcId] = data.Clone() as DtcData;
                    }
                }
            }
            // Ensures at least one entry after any call that found the table, so Values stays
            // non-null until Clear.
            if (dtcDatas.Count == 0)
            {
                data.DtcHexNumber = 0;
                data.DtcName = "No Trouble Code.";
                data.DtcCodeForDisplay = "No DTC";
                data.ImgName = "img_p0000";
                if (!dtcDatas.ContainsKey(0))
                {
                    dtcDatas.Add(0, data.Clone() as DtcData);
                }
                else
                {
                    dtcDatas[0] = data.Clone() as DtcData;
                }
            }
        }
        /// <summary>
        /// Returns null rather than an empty array when nothing is cached. The array follows the
        /// dictionary's enumeration order.
        /// </summary>
        public DtcData[] Values
        {
            get
            {
                if (dtcDatas == null)
                {
                    return null;
                }
                if (dtcDatas.Count <= 0)
                {
                    return null;
                }
                return dtcDatas.Values.ToArray();
            }
        }

        /// <summary>
        /// Returns the live cache itself, not a copy.
        /// </summary>
        public Dictionary<int, DtcData> ValuesMap
        {
            get
            {
                return dtcDatas;
            }
        }

        /// <summary>
        /// Empties the cache so the next lookup starts fresh; the loaded table is kept.
        /// </summary>
        public virtual void Clear()
        {
            if (dtcDatas != null)
            {
                dtcDatas.Clear();
            }
        }
    }
}
