/*
 * Builds data-monitor item definitions from the localized DM and READINESS tables and reads the
 * DTC encode type. Each constructor runs GetDmInfo while the database is open and then disposes
 * it, so the dictionaries are the only source afterwards. DM rows go into DmDatas and READINESS
 * rows into ReadinessDatas, keyed by ID. Rows with Support Chart true from both tables are also
 * placed in DmDatasForGauge, as the same objects. Pattern Display text maps raw values to display
 * strings: one overload expands hex ranges into single keys, the other keeps ranges on the item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaldaRel.Data;
using System.IO;

using CommonLib.CaldaRel.Utilities;

namespace CaldaRel.Database.LorbefenDBHelper
{
    /// <summary>简化 Lorbefen Data Monitor Database 操作类.</summary>
    public class DmLorbefenDBHelper : LorbefenDBHelper
    {
        /// <summary>
        /// DM items by ID; a later row with the same ID replaces the earlier one.
        /// </summary>
        private Dictionary<int, DmData> DmDatas = new Dictionary<int, DmData>();
        /// <summary>
        /// Holds the same instances stored in DmDatas or ReadinessDatas, not copies. It gets only
        /// rows whose Support Chart parsed as true.
        /// </summary>
        private Dictionary<int, DmData> DmDatasForGauge = new Dictionary<int, DmData>();
        /// <summary>
        /// READINESS items by ID, filled after DmDatas.
        /// </summary>
        private Dictionary<int, DmData> ReadinessDatas = new Dictionary<int, DmData>();

        public DmLorbefenDBHelper(string dbPath, string iso3CountryCodeStr = null, Encoding encoding = null)
            : base(dbPath, iso3CountryCodeStr, encoding)
        {
            try
            {
                GetDmInfo();
            }
            finally
            {
                // Disposal sits in finally, so a missing DM or READINESS table still closes the
                // database before the exception leaves the constructor.
                DB.Dispose();
            }
        }
        
        public DmLorbefenDBHelper(LorbefenDB db, string iso3CountryCodeStr = null, Encoding encoding = null)
            : base(db, iso3CountryCodeStr, encoding)
        {
            GetDmInfo();
            db.Dispose();
        }
        
        public DmLorbefenDBHelper(Stream stream, string fileName, string iso3CountryCodeStr = null, Encoding encoding = null)
            : base(stream, fileName, iso3CountryCodeStr, encoding)
        {
            try
            {
                GetDmInfo();
            }
            finally
            {
                DB.Dispose();
            }
        }

        /// <summary>
        /// DM is loaded before READINESS, so a readiness item replaces a DM item with the same ID
        /// in the gauge dictionary. Missing DM or READINESS tables throw to the caller. Any failure
        /// while reading DTC_TYPE is swallowed and leaves DmData.DTC_EncodeType as it was.
        /// </summary>
        private void GetDmInfo()
        {
            GetLvDmInfo();
            GetReadinessDmInfo();
            
            try
            {
                GetDtcEncodeTypeInfo();
            }
            catch (Exception)
            {
                // not FDR's db, no need exception...
            }
        }

        private LorbefenDB.Table GetLvI18NTable()
        {
            return GetI18NTable("DM");
        }

        private void GetLvDmInfo()
        {
            // clear the table first...
            DmDatas.Clear();
            
            LorbefenDB.Table dmTable = GetLvI18NTable();
            // Without the DM table no items can be built, so loading stops here.
            if (dmTable == null) throw new Exception("NO DM TABLE.");
            
            string[][] data = dmTable.GetAll(TextEncoding);
            // One scratch object is filled for each row, cloned into the dictionary and cleared.
            // Without the clone, every key would point at the same object holding the last row.
            DmData _dmData = new DmData();
            uint fieldIdx;
            uint lvValue = 0;
            bool chkValue = false;
            double floatingNumber = 0;
            
            for (int i = 0; i < data.Length; ++i) 
            {
                fieldIdx = dmTable.GetFeildIndexByName("ID");
                // An unparsable ID becomes 0, so all such rows share key 0 and the last one wins.
                uint.TryParse(data[i][fieldIdx], out lvValue);
                _dmData.ID = lvValue;
                
                fieldIdx = dmTable.GetFeildIndexByName("Name");
                _dmData.Name = data[i][fieldIdx];
                
                fieldIdx = dmTable.GetFeildIndexByName("Number of Decimals");
                uint.TryParse(data[i][fieldIdx], out lvValue);
                _dmData.NumberOfDecimals = lvValue;
                
                fieldIdx = dmTable.GetFeildIndexByName("Unit");
                _dmData.Unit = data[i][fieldIdx];
                
                fieldIdx = dmTable.GetFeildIndexByName("Pattern Display");
                // Only non-empty text is parsed. This overload stores only the first value of each
                // range as a key and adds the range itself to _dmData.RangeList.
                if (!(data[i][fieldIdx]).Equals(""))
                {
                    _dmData.PatternDisplay = UnpackPatternDisplay(ref _dmData, data[i][fieldIdx]);
                }
                
                fieldIdx = dmTable.GetFeildIndexByName("Support Chart");
                // bool.TryParse accepts only "true" or "false" (any case); text such as "1" gives
                // false, so that item stays out of the gauge list.
                bool.TryParse(data[i][fieldIdx], out chkValue);
                _dmData.SupportChart = chkValue;
                
                fieldIdx = dmTable.GetFeildIndexByName("Short Name");
                _dmData.ShortName = data[i][fieldIdx];
                
                fieldIdx = dmTable.GetFeildIndexByName("Min");
                // double.TryParse follows the current culture, and text it cannot parse becomes 0;
                // the same holds for Max, Scale Interval and Multiple Rate.
                double.TryParse(data[i][fieldIdx], out floatingNumber);
                _dmData.MinValue = floatingNumber;
                
                fieldIdx = dmTable.GetFeildIndexByName("Max");
                double.TryParse(data[i][fieldIdx], out floatingNumber);
                _dmData.MaxValue = floatingNumber;
                
                fieldIdx = dmTable.GetFeildIndexByName("Scale Interval");
                double.TryParse(data[i][fieldIdx], out floatingNumber);
                _dmData.ScaleInterval = floatingNumber;
                
                fieldIdx = dmTable.GetFeildIndexByName("Chart Display Text");
                _dmData.ChartDisplayText = data[i][fieldIdx];
                
                fieldIdx = dmTable.GetFeildIndexByName("Multiple Rate");
                double.TryParse(data[i][fieldIdx], out floatingNumber);
                _dmData.MultipleRate = floatingNumber;
                
                // A missing or unreadable Group Name column is tolerated; the item is still stored
                // without a value read from this row.
                try
                {
                    fieldIdx = dmTable.GetFeildIndexByName("Group Name");
                    _dmData.GroupName = data[i][fieldIdx];
                }
                catch (Exception)
                {
                    //% update Db need one or two version ,so first catch the exception here...
                }

                // Stores a clone, so the scratch object can be cleared and reused for the next
                // row.
                if(DmDatas.ContainsKey((int)_dmData.ID) == false)
                {
                    DmDatas.Add((int)_dmData.ID, _dmData.Clone() as DmData);
                }
                else
                {
                    DmDatas[(int)_dmData.ID] = _dmData.Clone() as DmData;
                }

                // Links the stored DmDatas instance rather than the scratch object, which is about
                // to be cleared.
                if (_dmData.SupportChart == true)
                {
                    if (DmDatasForGauge.ContainsKey((int)_dmData.ID) == false)
                    {
                        DmDatasForGauge.Add((int)_dmData.ID, DmDatas[(int)_dmData.ID]);
                    }
                    else
                    {
                        DmDatasForGauge[(int)_dmData.ID] = DmDatas[(int)_dmData.ID];
                    }
                }
                
                _dmData.Clear();
            }
            
            Console.WriteLine("DmDatas Count : " + DmDatas.Count);
        }

        private LorbefenDB.Table GetReadinessDmI18NTable()
        {
            return GetI18NTable("READINESS");
        }

        /// <summary>
        /// Reads the same columns as the DM loader except Group Name. It uses the overload that
        /// expands each range into one key per value, so no ranges are put on the item.
        /// </summary>
        private void GetReadinessDmInfo()
        {
            // clear the table first...
            ReadinessDatas.Clear();
            
            LorbefenDB.Table dmTable = GetReadinessDmI18NTable();
            // A missing READINESS table throws after DmDatas has already been filled.
            if (dmTable == null) throw new Exception("NO READINESS TABLE.");
            
            string[][] data = dmTable.GetAll(TextEncoding);
            DmData _dmData = new DmData();
            uint fieldIdx;
            uint lvValue = 0;
            bool chkValue = false;
            double floatingNumber = 0;
            
            for (int i = 0; i < data.Length; ++i) 
            {
                fieldIdx = dmTable.GetFeildIndexByName("ID");
                uint.TryParse(data[i][fieldIdx], out lvValue);
                _dmData.ID = lvValue;
                
                fieldIdx = dmTable.GetFeildIndexByName("Name");
                _dmData.Name = data[i][fieldIdx];
                
                fieldIdx = dmTable.GetFeildIndexByName("Number of Decimals");
                uint.TryParse(data[i][fieldIdx], out lvValue);
                _dmData.NumberOfDecimals = lvValue;
                
                fieldIdx = dmTable.GetFeildIndexByName("Unit");
                _dmData.Unit = data[i][fieldIdx];
                
                fieldIdx = dmTable.GetFeildIndexByName("Pattern Display");
                if (!(data[i][fieldIdx]).Equals(""))
                {
                    _dmData.PatternDisplay = UnpackPatternDisplay(data[i][fieldIdx]);
                }
                
                fieldIdx = dmTable.GetFeildIndexByName("Support Chart");
                bool.TryParse(data[i][fieldIdx], out chkValue);
                _dmData.SupportChart = chkValue;
                
                fieldIdx = dmTable.GetFeildIndexByName("Short Name");
                _dmData.ShortName = data[i][fieldIdx];
                
                fieldIdx = dmTable.GetFeildIndexByName("Min");
                double.TryParse(data[i][fieldIdx], out floatingNumber);
                _dmData.MinValue = floatingNumber;
                
                fieldIdx = dmTable.GetFeildIndexByName("Max");
                double.TryParse(data[i][fieldIdx], out floatingNumber);
                _dmData.MaxValue = floatingNumber;
                
                fieldIdx = dmTable.GetFeildIndexByName("Scale Interval");
                double.TryParse(data[i][fieldIdx], out floatingNumber);
                _dmData.ScaleInterval = floatingNumber;
                
                fieldIdx = dmTable.GetFeildIndexByName("Chart Display Text");
                _dmData.ChartDisplayText = data[i][fieldIdx];
                
                fieldIdx = dmTable.GetFeildIndexByName("Multiple Rate");
                double.TryParse(data[i][fieldIdx], out floatingNumber);
                _dmData.MultipleRate = floatingNumber;

                if (ReadinessDatas.ContainsKey((int)_dmData.ID) == false)
                {
                    ReadinessDatas.Add((int)_dmData.ID, _dmData.Clone() as DmData);
                }
                else
                {
                    ReadinessDatas[(int)_dmData.ID] = _dmData.Clone() as DmData;
                }

                // Runs after the DM loader, so an ID present in both tables ends up pointing at
                // the readiness item in the gauge dictionary.
                if (_dmData.SupportChart == true)
                {
                    if (DmDatasForGauge.ContainsKey((int)_dmData.ID) == false)
                    {
                        DmDatasForGauge.Add((int)_dmData.ID, ReadinessDatas[(int)_dmData.ID]);
                    }
                    else
                    {
                        DmDatasForGauge[(int)_dmData.ID] = ReadinessDatas[(int)_dmData.ID];
                    }
                }
                
                _dmData.Clear();
            }
            
            Console.WriteLine("ReadinessDatas Count : " + ReadinessDatas.Count);
        }

        /// <summary>
        /// DTC_TYPE is read without localization and with a null encoding. Every row writes the
        /// static DmData.DTC_EncodeType, so the last row's value is the one kept for all items.
        /// </summary>
        private void GetDtcEncodeTypeInfo()
        {
            LorbefenDB.Table dmTable = DB.GetTableByName("DTC_TYPE");
            if (dmTable == null) throw new Exception("NO DM TABLE.");
            
            string[][] data = dmTable.GetAll(null);
            DmData _dmData = new DmData();
            uint fieldIdx;
            uint lvValue = 0;
            
            for (int i = 0; i < data.Length; ++i)
            {
                fieldIdx = dmTable.GetFeildIndexByName("DTC_TYPE");
                uint.TryParse(data[i][fieldIdx], out lvValue);
                DmData.DTC_EncodeType = (int)lvValue;
            }
            
            Console.WriteLine("DTC_Encode_Type : " + DmData.DTC_EncodeType);
        }

        /// <summary>
        /// Parses comma-separated "key:text" entries with hex keys, an optional '$' and "low~high"
        /// ranges. Every value in a range gets its own key. For example "$00~$03:OFF,FE:ON" gives
        /// 0-3 mapped to OFF and 254 mapped to ON. A later entry overwrites an earlier one for the
        /// same key. An entry without ':' throws when the text is read and is skipped by the catch.
        /// </summary>
        private Dictionary<int, string> UnpackPatternDisplay(string patternStr)
        {
            Dictionary<int, string> patternDisplay = new Dictionary<int, string>();
            string[] _patternDisplay = patternStr.Split(',');
            string[] PattenDataToken;
            
            int PattenKey = 0;
            string PattenValue = "";
            
            foreach (string pattern in _patternDisplay)
            {
                try
                {
                    PattenDataToken = pattern.Split(':');
                    
                    // Removing '$' makes "$FE" and "FE" parse to the same key, 254; hex text that
                    // still fails to parse gives key 0.
                    PattenDataToken[0] = PattenDataToken[0].Replace("$", "");
                    
                    if(PattenDataToken[0].Contains("~"))
                    {
                        string[] RangeData = PattenDataToken[0].Split('~');
                        int lowValue = 0;
                        int highValue = 0;
                        bool iLow = int.TryParse(RangeData[0], System.Globalization.NumberStyles.HexNumber, null, out lowValue);
                        bool iHigh = int.TryParse(RangeData[1], System.Globalization.NumberStyles.HexNumber, null, out highValue);
                        PattenValue = PattenDataToken[1];
                        
                        // A range whose low value is not below its high value, such as "05~05" or
                        // "FD~00", adds nothing.
                        if(lowValue >= highValue)
                        {
                            continue;
                        }
                        
                        // The loop includes both ends, so "00~FF" adds 256 keys; very wide ranges
                        // add one dictionary entry per value.
                        for(int i = lowValue; i <= highValue; ++i)
                        {
                            if(patternDisplay.ContainsKey(i) == false)
                            {
                                patternDisplay.Add(i, PattenValue);
                            }
                            else
                            {
                                patternDisplay[i] = PattenValue;
                            }
                        }
                        
                        var rangeData = new Range<int>(lowValue, highValue);
                    }
                    else
                    {
                        int.TryParse(PattenDataToken[0], System.Globalization.NumberStyles.HexNumber, null, out PattenKey);
                        PattenValue = PattenDataToken[1];
                        
                        if(patternDisplay.ContainsKey(PattenKey) == false)
                        {
                            patternDisplay.Add(PattenKey, PattenValue);
                        }
                        else
                        {
                            patternDisplay[PattenKey] = PattenValue;
                        }
                    }
                }
                catch (Exception)
                {
                    // Do Nothing ...
                }
            }
            
            return patternDisplay;
        }
        
        /// <summary>
        /// Uses the same entry format as the overload above, but a range adds only its minimum as a
        /// key and appends the whole Range to currentDmData.RangeList. For example
        /// "$00~$FD:OFF,FE:ON,$FF:INIT" gives keys 0, 254 and 255, and adds one range from 0 to
        /// 253. Values inside a range are looked up through ConvertValueToPatternDisplayID, as
        /// PatternDisplay1UseProcess shows.
        /// </summary>
        private Dictionary<int, string> UnpackPatternDisplay(ref DmData currentDmData, string patternStr)
        {
            Dictionary<int, string> patternDisplay = new Dictionary<int, string>();
            string[] _patternDisplay = patternStr.Split(',');
            string[] PattenDataToken;
            
            int PattenKey = 0;
            string PattenValue = "";
            
            foreach (string pattern in _patternDisplay)
            {
                try
                {
                    PattenDataToken = pattern.Split(':');
                    
                    PattenDataToken[0] = PattenDataToken[0].Replace("$", "");
                    
                    if(PattenDataToken[0].Contains("~"))
                    {
                        string[] RangeData = PattenDataToken[0].Split('~');
                        int lowValue = 0;
                        int highValue = 0;
                        bool iLow = int.TryParse(RangeData[0], System.Globalization.NumberStyles.HexNumber, null, out lowValue);
                        bool iHigh = int.TryParse(RangeData[1], System.Globalization.NumberStyles.HexNumber, null, out highValue);
                        PattenValue = PattenDataToken[1];
                        
                        if(lowValue >= highValue)
                        {
                            continue;
                        }
                        
                        var rangeData = new Range<int>(lowValue, highValue);
                        currentDmData.RangeList.Add(rangeData);
                        
                        if(patternDisplay.ContainsKey(rangeData.Minimum) == false)
                        {
                            patternDisplay.Add(rangeData.Minimum, PattenValue);
                        }
                        else
                        {
                            patternDisplay[rangeData.Minimum] = PattenValue;
                        }
                    }
                    else
                    {
                        int.TryParse(PattenDataToken[0], System.Globalization.NumberStyles.HexNumber, null, out PattenKey);
                        PattenValue = PattenDataToken[1];
                        
                        if(patternDisplay.ContainsKey(PattenKey) == false)
                        {
                            patternDisplay.Add(PattenKey, PattenValue);
                        }
                        else
                        {
                            patternDisplay[PattenKey] = PattenValue;
                        }
                    }
                }
                catch (Exception)
                {
                    // Do Nothing ...
                }
            }
            
            return patternDisplay;
        }

        /// <summary> Check whether the data monitor id exists... </summary>
        /// <param name="DataMonitorID"> Data Monitor ID.</param>
        public bool Exist(int DataMonitorID)
        {
            return DmDatas.ContainsKey(DataMonitorID);
        }

        /// <summary> Get Data Monitor Item Values.</summary>
        public Dictionary<int, DmData> DmValues
        {
            get { return DmDatas; }
        }
        
        public Dictionary<int, DmData> ReadinessValues
        {
            get { return ReadinessDatas; }
        }
        
        /// <summary> Get Data Monitor Item Values for Gauge.</summary>
        public List<DmData> ValuesForGauge
        {
            // Builds a new list on each call, in the dictionary's enumeration order; the items
            // inside are still shared.
            get { return DmDatasForGauge.Values.ToList(); }
        }

        /// <summary> Get Data Monitor Item Values for Gauge in Dictionary</summary>
        public Dictionary<int, DmData> ValuesForGaugeDictionary
        {
            get { return DmDatasForGauge; }
        }

        /// <summary>
        /// Tries the raw value as a key first, then asks the item to map it through its ranges; -1
        /// means no match and the raw number is printed. With the sample patterns, 100 is not a key
        /// (the keys are 0, 254 and 255), so the range lookup decides the result.
        /// </summary>
        private void PatternDisplay1UseProcess(int feedDmValue, string patternDisplay)
        {
            DmData testDmData = new DmData();
            testDmData.PatternDisplay = UnpackPatternDisplay(ref testDmData, patternDisplay);
            int patternDisplayKey = feedDmValue;
            
            if (testDmData.PatternDisplay.ContainsKey(feedDmValue) == false)
            {
                patternDisplayKey = testDmData.ConvertValueToPatternDisplayID(feedDmValue);
            }
            
            string outputValueStr = patternDisplayKey == -1 ? 
                feedDmValue.ToString() : 
                testDmData.PatternDisplay[patternDisplayKey];
            
            Console.WriteLine("Get Value : {0}", outputValueStr);
        }

        /// <summary>
        /// The two calls differ only in the display text of the first range.
        /// </summary>
        private void PatternDisplay1Test1()
        {
            PatternDisplay1UseProcess(100, "$00~$FD:OFF,FE:ON,$FF:INIT");
            PatternDisplay1UseProcess(100, "$00~$FD:#__VAR,FE:ON,$FF:INIT");
        }
    }
}
