/*
 * Keeps the app's vehicle data state for one Activity and exposes it to the UI. The constructor
 * reads the locale's ISO3 country and opens the preferences wrapper, then InitLorbefenDB loads
 * four database files from the app assets. The DM helper it builds backs the live-value unpacker,
 * while the VIN, DTC and DM icon helpers serve the lookups. Live values come in as byte arrays,
 * are unpacked by BleVdiDataUnpacker, and are joined with DM metadata into display strings. Most
 * unpacker accessors assume the constructor has already built vdiUnpacker, and several settings
 * are cached in fields and also written through to shared preferences.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

using Android.App;
using Android.OS;

using Java.IO;
using Java.Util;

using CommonLib;
using CommonLib.CaldaRel.Data;

using SyviTec.Utils.AndroidOS;

using CaldaRel;
using CaldaRel.Data;
using CaldaRel.Data.Unpacker;
using CaldaRel.Database.LorbefenDBHelper;

using File = Java.IO.File;

namespace TheUI.SRC
{
    public class DataModel
    {
        #region Property


        #region About Language


        /// <summary>
        /// ISO3 country code taken from the Activity's locale and passed to every database helper
        /// built in InitLorbefenDB; it stays empty when the constructor gets no Activity.
        /// </summary>
        private string mAppIso3CountryStr = "";   //APP的Iso3Country    

        #endregion
        /// <summary>
        /// Preferences wrapper, created only when an Activity is given; the preference properties
        /// below reach it through ?. for that reason.
        /// </summary>
        RALVAZASharedPreferencesExtractor spf;
        private Locale mAppLocale;           //APP的Locale
        


        #region About Activity


        /// <summary>
        /// Static, so one lock object is shared by every DataModel instance. The Synchronized
        /// accessors in this class lock on the instance, not on this object.
        /// </summary>
        public static readonly object DataModelOpLocker = new object();       //數據處理的鎖
        private Activity mActivity = null;    //預留實例

        #endregion


        #region About VDIP


        /// <summary>
        /// Built in InitLorbefenDB on top of the DM database helper; it holds the LV ids and the
        /// unpacked live values that most VDiP members read.
        /// </summary>
        private BleVdiDataUnpacker vdiUnpacker = null;

        /// <summary>各型號ECU存在的LVID</summary>
        private List<int> allEcuLvIds = new List<int>();

        /// <summary>各型號ECU存在的LVID的Name</summary>
        private List<string> allEcuLvNameList = new List<string>();

        #endregion


        #region About LORBEFEN-DB


        /// <summary>
        /// These names are used under the "LorbefenDB" asset folder and under the same folder on
        /// external storage.
        /// </summary>
        private readonly string DM_DB_FileName = "DM.dat";
        private readonly string VIN_DB_FileName = "VIN.dat";
        private readonly string DTC_DB_FileName = "DTC.dat";
        private readonly string DM_ICON_DB_FileName = "DM_ICON.dat";

        private readonly Java.IO.File SDCard = Android.OS.Environment.ExternalStorageDirectory;   //SD卡路徑
        private readonly string icmdbPath = "LorbefenDB";     //LorbefenDB路徑

        /// <summary>
        /// File handles created on first use by the Is*Exist checks and then reused; only the
        /// existence test runs again on each call.
        /// </summary>
        File icmdbDir = null;     //LorbefenDB路徑
        File icmdbDmPath = null;     //指向IcmDB的DM.dat
        File icmdbDtcPath = null;     //指向IcmDB的DTC.dat
        File icmdbVinPath = null;     //指向IcmDB的VIN.dat

        private DmLorbefenDBHelper dmLorbefenDBHelper = null;   //DM對接DB
        private VinLorbefenDBHelper vinLorbefenDBHelper = null;   //VIN對接DB
        private VINDecoder vinDecoder = null;   //VIN Decoder
        private string vin = null;


        #endregion


        #region About RALVAZA


        /// <summary>
        /// Created with the object and not reassigned anywhere in this class, so the memory-value
        /// accessors below always reach the same instance.
        /// </summary>
        private RALVAZAReadWriteMemoryValue ralvazaReadWriteMemoryValue = new RALVAZAReadWriteMemoryValue();

        /// <summary>
        /// Raw bytes from the device; ConvertInfoValue2FuelConsumption turns them into
        /// fuelConsumption.
        /// </summary>
        private byte[] infoValue = null;   //Info For Fuel IO
        /// <summary>
        /// Stored in the device's unit; the FuelConsumption getter divides by 1000 to give litres.
        /// </summary>
        private float fuelConsumption;     //耗油量

        #endregion


        #region About DeviceInfo


        public BleDeviceInfo BleDeviceInfo = new BleDeviceInfo();


        #endregion

        #region CloudSync Prop
        /// <summary>
        /// -1 means not read from preferences yet; the private properties below load the value on
        /// first access.
        /// </summary>
        private int mODOCompensationPercent = -1;
        private int mFuelConsumptionCompensationPercent = -1;
        #endregion


        #endregion


        #region Constructor


        /// <summary>
        /// Stores the Activity, then reads locale and preferences only when it is non-null. The
        /// database load runs last because the unpacker and helpers it builds need the country code
        /// set here.
        /// </summary>
        public DataModel(Activity activity)
        {
            mActivity = activity;
            if (mActivity != null)
            {
                spf = new RALVAZASharedPreferencesExtractor(mActivity);
                mAppLocale = mActivity.Resources.Configuration.Locale;
                mAppIso3CountryStr = mAppLocale.ISO3Country;
            }
            InitLorbefenDB();
        }


        #endregion


        #region Function


        #region VDiP


        /// <summary>Get the BleVdiDataUnpacker instance</summary>
        public BleVdiDataUnpacker VdiUnpacker
        {
            // Synchronized on an instance member takes the lock on this DataModel, so the getter
            // is serialised with every other Synchronized member of the same object.
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return vdiUnpacker; }
        }

        /// <summary>Record the supported ECU LVIDs</summary>
        public void CollectSupportedEcuLvIds(byte[] lvIds)
        {
            // Ignored until InitLorbefenDB has built the unpacker. The array is cloned so a caller
            // reusing its receive buffer cannot change the ids already stored.
            if (vdiUnpacker == null) return;
            VdiUnpacker.Add((byte[])lvIds.Clone());
        }

        /// <summary>Clear the supported ECU LVIDs</summary>
        public void ClearSupportedEcuLvIds()
        {
            // Clears the id list kept inside the unpacker; the live values are cleared separately
            // by ClearLvDatas.
            VdiUnpacker.ClearLVIDs();
        }

        /// <summary>Get all SelectedLvIds.</summary>
        public List<int> SelectedLvIds
        {
            // The LV ids are the values of the unpacker's current map, not its keys. A new list is
            // built on each call.
            get { return (vdiUnpacker.CurrentDmIDValues.Values).ToList<int>(); }
        }

        /// <summary>Setting the SelectedLvIds</summary>
        public void SettingSelectedLvIds(byte[] currentLvIds)
        {
            // Sets the unpacker's current LV id selection from the raw id bytes; SelectedLvIds
            // reads the result back.
            vdiUnpacker.Setting(currentLvIds);
        }

        /// <summary>Clear the LvValues</summary>
        public void ClearLvDatas()
        {
            VdiUnpacker.ClearLVData();
        }

        /// <summary>Unpack the LvDatas</summary>
        public void UnpackLvDatas(byte[] lvDatas)
        {
            // Decodes one packet of live data into the unpacker's value map that LvValues and
            // LvValuesString read.
            VdiUnpacker.Unpack(lvDatas);
        }

        /// <summary>Get the LvValues</summary>
        public ConcurrentDictionary<int, float> LvValues
        {
            // Returns the unpacker's own concurrent map, so callers see values that later Unpack
            // calls write.
            get { return vdiUnpacker.Values; }
        }

        /// <summary>Get the LvDatas for Gauge</summary>
        public List<DmData> LvDatasForGauge
        {
            get
            {
                // Goes through the synchronized VdiUnpacker getter and yields null before the
                // unpacker exists.
                if (VdiUnpacker == null) return null;
                else return VdiUnpacker.AllLvDatasForGauge;
            }
        }

        /// <summary>Get the LvValues mapping to String</summary>
        public List<string> LvValuesString
        {
            get
            {
                // The map is read once into a local so the null test and the conversion use the
                // same instance.
                ConcurrentDictionary<int, float> pointer = vdiUnpacker.Values;
                if (pointer == null) return null;
                return ConvertLvValuesToStrings(pointer);
            }
        }


        /// <summary>Get Lv string List</summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private List<string> ConvertLvValuesToStrings(ConcurrentDictionary<int, float> dmVals)
        {
            // Id-to-metadata map from the DM database; it supplies names, units, decimals and
            // pattern texts for each live value.
            Dictionary<int, DmData> dataStore = DmLorbefenDBHelper.DmValues;

            if ((dmVals == null) || (dataStore == null)) return null;

            List<string> Results = new List<string>();

            string strPatternDisplay = "";
            string strData = "";

            DmData dmData = null;

            // Keys are copied to a list before the loop. Ids that the DM database does not know
            // are skipped, so the result can be shorter than the value map.
            foreach (int dmLvId in dmVals.Keys.ToList<int>())
            {
                // True only when a pattern text replaces the number; such lines get no unit.
                bool isIndexedDisplay = false;

                if (dataStore.ContainsKey(dmLvId))
                {
                    strData = "";
                    dmData = dataStore[dmLvId];

                    //說明是指示板型 (DisplayPattern = PD)
                    //DisplayPattern 說明三種表現形式
                    //1. <#__VAR>, --> PatternDisplay 必須有值
                    //2. <#0000>, --> PatternDisplay
                    //3  <....>, --> PatternDisplay
                    if (dmData.PatternDisplay.Count > 0)
                    {
                        isIndexedDisplay = true;
                        
                        // The float value is cast to int, which drops the fraction: 2.7 looks up
                        // key 2.
                        if (dmData.PatternDisplay.ContainsKey((int)dmVals[dmLvId]))
                        {
                            //如是則表示是PD指定的值, 直接用Description, 例如檔位
                            strData = dmData.PatternDisplay[(int)dmVals[dmLvId]];
                        }
                        else
                        {
                            //如不是則試看看有沒有指定的原始值落在Int32範圍內 => 資料來到ECU一個位元組佔一個位元的現象
                            int index = (int)dmVals[dmLvId];
                            // Second try: the helper maps the integer value to a pattern key, and
                            // -1 means no match, so the number is shown with its unit.
                            int patternDisplayKey = dmData.ConvertValueToPatternDisplayID(index);
                            if (patternDisplayKey == -1)
                            {
                                isIndexedDisplay = false;
                                // Formats with the item's decimal count: with NumberOfDecimals 1,
                                // the value 87.26 becomes "87.3".
                                strData = dmVals[dmLvId].ToString("F" + dmData.NumberOfDecimals);
                            }
                            else
                            {
                                strData = dmData.PatternDisplay[patternDisplayKey];
                                // A "#__VAR" entry stands for the value itself, so the number is
                                // printed and the unit is kept instead of showing the pattern
                                // text.
                                if (strData.Equals("#__VAR"))
                                {
                                    isIndexedDisplay = false;
                                    strData = dmVals[dmLvId].ToString("F" + dmData.NumberOfDecimals);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Items with no pattern table are always numeric.
                        strData = dmVals[dmLvId].ToString("F" + dmData.NumberOfDecimals);
                    }

                    strPatternDisplay = "";
                    // Indexed texts carry their meaning in the text, so the unit column stays
                    // empty for them.
                    if (isIndexedDisplay)
                    {
                        strPatternDisplay = "";
                    }
                    else
                    {
                        strPatternDisplay = dmData.Unit;
                    }

                    // ShortName is used when it is not empty, otherwise Name. Each line is id,
                    // name, value and unit separated by tabs and ended by CRLF, for example id 12,
                    // "RPM", "850.0", "rpm".
                    if (!dmData.ShortName.Equals(""))
                    {
                        strData = dmData.ID + "\t" + dmData.ShortName + "\t" + strData + "\t" + strPatternDisplay + "\r\n";
                    }
                    else
                    {
                        strData = dmData.ID + "\t" + dmData.Name + "\t" + strData + "\t" + strPatternDisplay + "\r\n";
                    }
                    Results.Add(strData);
                }
            }
            return Results;
        }

        #endregion


        #region LorbefenDB

        /// <summary>DM Databast Pointer</summary>
        public DmLorbefenDBHelper DmLorbefenDBHelper
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return dmLorbefenDBHelper; }
        }


        /// <summary>Get the AllEcuLvIds</summary>
        public List<int> AllEcuLvIds
        {
            get
            {
                // Builds a new list from the values of the unpacker's full id map on every call
                // and keeps it in the field.
                allEcuLvIds = (VdiUnpacker.AllDmIDValues.Values).ToList<int>();
                return allEcuLvIds;
            }
        }

        /// <summary>取得支援的LVDatas</summary>
        public List<DmData> AllLvDatasForGauge
        {
            get
            {
                if (VdiUnpacker == null) return null;
                else return VdiUnpacker.AllLvDatasForGauge;
            }
        }

        /// <summary>取得支援的LVDatas</summary>
        public List<DmData> CurrentLvDatasForGauge
        {
            get
            {
                if (VdiUnpacker == null) return null;
                else return VdiUnpacker.CurrentLvDatasForGauge;
            }
        }

        /// <summary>Get the AllEcuLvNames</summary>
        public List<string> AllEcuLvNames
        {
            get
            {
                // Both maps must exist, otherwise the result is null.
                Dictionary<int, int> DmIDValues = vdiUnpacker.AllDmIDValues;
                Dictionary<int, DmData> dataStore = dmLorbefenDBHelper.DmValues;

                if ((DmIDValues == null) || (dataStore == null)) return null;

                // The same list instance is cleared and refilled on each call, so a list returned
                // earlier changes when this getter runs again.
                allEcuLvNameList.Clear();
                foreach (int id in DmIDValues.Values)
                {
                    // Ids without a DM record are left out, so names do not line up by index with
                    // AllEcuLvIds when some ids are unknown.
                    if (dataStore.ContainsKey(id))
                    {
                        allEcuLvNameList.Add(dataStore[id].Name);
                    }
                }
                return allEcuLvNameList;
            }
        }

        /// <summary>VIN Databast Pointer</summary>
        public VinLorbefenDBHelper VinLorbefenDBHelper
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return vinLorbefenDBHelper; }
        }

        #region LorbefenDBPath

        /// <summary>創建/sdcard/LorbefenDB目錄</summary>
        private void CreateLorbefenDBDir()
        {
            // Builds the folder handle under external storage the first time it is needed.
            if (icmdbDir == null)
            {
                icmdbDir = new File(SDCard, icmdbPath);
            }

            if (!icmdbDir.Exists())
            {
                // Mkdirs also creates missing parent folders; its boolean result is not checked.
                icmdbDir.Mkdirs();
            }
        }

        /// <summary>判斷是否有/sdcard/LorbefenDB/DM.dat</summary>
        private bool IsDmIcmdbFileExist()
        {
            // Resolves and caches the DM.dat handle under the LorbefenDB folder, then reports
            // whether the file is there right now.
            bool fileExist = false;

            if (icmdbDir == null)
            {
                icmdbDir = new File(SDCard, icmdbPath);
            }

            if (icmdbDmPath == null)
            {
                icmdbDmPath = new File(icmdbDir, DM_DB_FileName);
            }

            if (icmdbDmPath.Exists())
            {
                fileExist = true;
            }
            return fileExist;
        }

        /// <summary>判斷是否有/sdcard/LorbefenDB/DTC.dat</summary>
        private bool IsDtcIcmdbFileExist()
        {
            // Same pattern as the DM check, for DTC.dat.
            bool fileExist = false;

            if (icmdbDir == null)
            {
                icmdbDir = new File(SDCard, icmdbPath);
            }

            if (icmdbDtcPath == null)
            {
                icmdbDtcPath = new File(icmdbDir, DTC_DB_FileName);
            }

            if (icmdbDtcPath.Exists())
            {
                fileExist = true;
            }
            return fileExist;
        }

        /// <summary>判斷是否有/sdcard/LorbefenDB/VIN.dat</summary>
        private bool IsVinIcmdbFileExist()
        {
            // Same pattern as the DM check, for VIN.dat.
            bool fileExist = false;

            if (icmdbDir == null)
            {
                icmdbDir = new File(SDCard, icmdbPath);
            }

            if (icmdbVinPath == null)
            {
                icmdbVinPath = new File(icmdbDir, VIN_DB_FileName);
            }

            if (icmdbVinPath.Exists())
            {
                fileExist = true;
            }
            return fileExist;
        }

        /// <summary>檢查/sdcard/LorbefenDB是否存在還是要創建</summary>
        private bool CheckLorbefenDBDirExistAndCreate()
        {
            bool isExist = false;

            if (icmdbDir == null)
            {
                icmdbDir = new File(SDCard, icmdbPath);
            }

            // Makes sure the folder exists on external storage; the returned flag is not used by
            // InitLorbefenDB.
            CreateLorbefenDBDir();

            return isExist;
        }

        #endregion

        #region InitLorbefenDB
        /// <summary>初始化預置DB</summary>
        private void InitLorbefenDB()
        {
            // The folder on external storage is created here, but every database below is read
            // from the packaged assets.
            CheckLorbefenDBDirExistAndCreate();

            string path = "LorbefenDB/" + DM_DB_FileName;
            // Opens the DM asset; the stream goes to the helper and is not closed in this method.
            Stream input = mActivity.Assets.Open(path);      //讀預設的DM.dat

            dmLorbefenDBHelper = new DmLorbefenDBHelper(
                input,
                "file:///android.assets/" + path,
                mAppIso3CountryStr,
                Encoding.Unicode);

            path = "LorbefenDB/" + VIN_DB_FileName;
            input = mActivity.Assets.Open(path);      //讀預設的VIN.dat

            vinLorbefenDBHelper = new VinLorbefenDBHelper(
                input,
                "file:///android.assets/" + path,
                mAppIso3CountryStr,
                Encoding.Unicode);

            // Must follow the DM helper, because the unpacker is built on it and uses its records.
            vdiUnpacker = new BleVdiDataUnpacker(dmLorbefenDBHelper);

            path = "LorbefenDB/" + DTC_DB_FileName;
            input = mActivity.Assets.Open(path);      //讀預設的DTC.dat
            // dtcUnpacker is declared in the DTC region further down; DtcValues and DtcValuesMap
            // stay null only if this step never runs.
            dtcUnpacker = new DtcDataUnpacker(
                input,
                "file:///android.assets/" + path,
                mAppIso3CountryStr,
                Encoding.Unicode);

            path = "LorbefenDB/" + DM_ICON_DB_FileName;          
            input = mActivity.Assets.Open(path);
            // Backs the LvIcon_* properties at the end of the class.
            dmIconLorbefenDBHelper = new DmIconLorbefenDBHelper(input,
                "file:///android.assets/" + path,
                mAppIso3CountryStr,
                Encoding.Unicode);
        }
        #endregion

        #endregion

        #region VIN & Area & Manufacture & Device_VIN

        /// <summary>取得VIN</summary>
        public string VIN
        {
            get { return vin; }
        }

        /// <summary>解析VIN</summary>
        public void DecodeVIN(string VIN)
        {
            // The raw VIN is stored before decoding; the decoder is created once and then reset
            // with each new VIN.
            vin = VIN;
            if (vinDecoder == null)
            {
                vinDecoder = new VINDecoder(VIN);
            }
            else
            {
                vinDecoder.Setting(VIN);
            }            
        }

        /// <summary>取得車輛販售地區</summary>
        public string AreaValue
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                // Null until DecodeVIN has run once; after that the lookup uses the WMI part of
                // the decoded VIN.
                if (vinDecoder == null) return null;
                else return vinLorbefenDBHelper.GetArea(vinDecoder.VIN.WMI);
            }
        }

        /// <summary>取得車廠類別</summary>
        public string ManufactureValue
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                // Uses the same WMI as AreaValue, looked up in the VIN database.
                if (vinDecoder == null) return null;
                else return vinLorbefenDBHelper.GetManufacture(vinDecoder.VIN.WMI);
            }
        }

        #endregion

        #region FuelConsumption

        /// <summary>設置/取得耗油量資訊</summary>
        public byte[] InfoValue
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return infoValue; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { infoValue = value; }
        }

        /// <summary>
        /// Decodes the info bytes with Encoding.Default, and returns "" for null input or a
        /// decoding error.
        /// </summary>
        private string InfoValueString
        {
            get
            {
                if (infoValue == null)
                {
                    return "";
                }
                else
                {
                    try
                    {
                        return Encoding.Default.GetString(infoValue);
                    }
                    catch (Exception)
                    {
                        return "";
                    }
                }
            }
        }

        /// <summary>將ECU傳來的Info資訊轉換為耗油量(單位為升)</summary>
        public void ConvertInfoValue2FuelConsumption()
        {
            // No info received yet means a consumption of zero.
            if (InfoValue == null)
            {
                fuelConsumption = 0;
                return;
            }

            try
            {
                // Cloned so the reversal does not change the stored bytes. The bytes are reversed
                // to big-endian order and read as a float on a little-endian device: 44 7A 00 00
                // becomes 00 00 7A 44, which is 1000.0f, so FuelConsumption then returns 1.0.
                byte[] value = (byte[])InfoValue.Clone();
                Array.Reverse(value);
                fuelConsumption = BitConverter.ToSingle(value, 0);
            }
            catch
            {
                fuelConsumption = 0;
            }
        }

        /// <summary>取得耗油量(單位為公升)</summary>
        public float FuelConsumption
        {
            // The setter stores its value without scaling, so writing 5 and then reading gives
            // 0.005.
            get { return fuelConsumption / 1000f; }
            set { fuelConsumption = value; }
        }

        #endregion

        #region About Valve

        /// <summary>
        /// Public field read by ValveValue; its enum value is the integer the UI receives.
        /// </summary>
        public ValveMode ValveMode;

        /// <summary>取得目前的Valve Mode。</summary>
        public int ValveValue
        {
            get
            {
                return (int)ValveMode;
            }
        }

        #endregion

        #region DTC
        private DtcDataUnpacker dtcUnpacker = null;

        /// <summary>Get the DtcDataUnpacker instance</summary>
        public DtcDataUnpacker DtcUnpacker
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return dtcUnpacker; }
        }

        /// <summary>Get the DtcValues</summary>
        public DtcData[] DtcValues
        {
            // Null before the DTC database is loaded, otherwise the unpacker's current array.
            get
            {
                if (dtcUnpacker == null) return null;
                return dtcUnpacker.Values;
            }
        }
        public Dictionary<int, DtcData> DtcValuesMap
        {
            get
            {
                if (dtcUnpacker == null) return null;
                return dtcUnpacker.ValuesMap;
            }
        }

        /// <summary>清除之前所有讀入的DTC資料</summary>
        public void ClearDtcValues()
        {
            // Does nothing before InitLorbefenDB has created the DTC unpacker.
            if (dtcUnpacker == null) return;
            dtcUnpacker.Clear();
        }
        #endregion

        #region Gesture
        /// <summary>取得手勢磁軌感應器的數值</summary>
        public GesturePos GestureValue
        {
            get
            {
                // The literal 0 converts to the GesturePos enum, so the default before the
                // unpacker exists is the enum's zero member.
                if (vdiUnpacker == null) return 0;
                else return vdiUnpacker.GesturePosValue;
            }
        }
        #endregion

        #region Hardware Status
        /// <summary>取得硬體是否異常</summary>
        public bool HardwareStatus
        {
            get
            {
                // Reports false (no fault flagged) until the unpacker exists.
                if ( vdiUnpacker == null)  return false;
                else  return vdiUnpacker.HardwareStatus;
            }
        }
        #endregion

        #region Readiness
        public Dictionary<int, int> AllReadinessIDValues
        {
            get
            {
                // Null before the unpacker exists; otherwise the unpacker's own readiness map.
                if (vdiUnpacker == null)  return null;
                else  return  vdiUnpacker.AllReadinessIDValues;
            }
        }
        #endregion

        #region 讀寫自訂記憶體

        /// <summary>取得IPEReadWriteMemoryValue物件(讀取自訂記憶體值的資訊)</summary>
        public RALVAZAReadWriteMemoryValue RALVAZAReadWriteMemoryValue
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return ralvazaReadWriteMemoryValue; }
        }

        /// <summary>清除讀取自訂記憶體值的資訊</summary>
        public void InitReadWriteMemoryValues()
        {
            // Resets the memory values read back from the device before a new read.
            if (RALVAZAReadWriteMemoryValue != null)
            {
                RALVAZAReadWriteMemoryValue.Clear();
            }
        }

        /// <summary>日間模式亮度</summary>
        public int ReadMemory_SunModeBrightnessValue
        {
            get
            {
                // Each ReadMemory_* property returns 0 (0f for TPS) when the holder is missing,
                // otherwise the value last read into it.
                if (RALVAZAReadWriteMemoryValue == null) return 0;
                else return RALVAZAReadWriteMemoryValue.SunModeBrightnessValue;
            }
        }

        /// <summary>夜間模式亮度</summary>
        public int ReadMemory_NightModeBrightnessValue
        {
            get
            {
                if (RALVAZAReadWriteMemoryValue == null) return 0;
                else return RALVAZAReadWriteMemoryValue.NightModeBrightnessValue;
            }
        }

        /// <summary>Valve 正常開關模式</summary>
        public int ReadMemory_ValveNormalOpenCloseMode
        {
            get
            {
                if (RALVAZAReadWriteMemoryValue == null) return 0;
                else return RALVAZAReadWriteMemoryValue.ValveNormalOpenCloseMode;
            }
        }

        /// <summary>
        /// Each auto mode (1 to 3) has an RPM, a TPS and a delay value, read the same way.
        /// </summary>
        public int ReadMemory_ValveAutoMode1RpmValue
        {
            get
            {
                if (RALVAZAReadWriteMemoryValue == null) return 0;
                else return RALVAZAReadWriteMemoryValue.AutoMode1RPM;
            }
        }

        public float ReadMemory_ValveAutoMode1TpsValue
        {
            get
            {
                if (RALVAZAReadWriteMemoryValue == null) return 0f;
                else return RALVAZAReadWriteMemoryValue.AutoMode1TPS;
            }
        }

        public int ReadMemory_ValveAutoMode1DelayTime
        {
            get
            {
                if (RALVAZAReadWriteMemoryValue == null) return 0;
                else return RALVAZAReadWriteMemoryValue.AutoMode1DelayTime;
            }
        }

        public int ReadMemory_ValveAutoMode2RpmValue
        {
            get
            {
                if (RALVAZAReadWriteMemoryValue == null) return 0;
                else return RALVAZAReadWriteMemoryValue.AutoMode2RPM;
            }
        }

        public float ReadMemory_ValveAutoMode2TpsValue
        {
            get
            {
                if (RALVAZAReadWriteMemoryValue == null) return 0f;
                else return RALVAZAReadWriteMemoryValue.AutoMode2TPS;
            }
        }

        public int ReadMemory_ValveAutoMode2DelayTime
        {
            get
            {
                if (RALVAZAReadWriteMemoryValue == null) return 0;
                else return RALVAZAReadWriteMemoryValue.AutoMode2DelayTime;
            }
        }

        public int ReadMemory_ValveAutoMode3RpmValue
        {
            get
            {
                if (RALVAZAReadWriteMemoryValue == null) return 0;
                else return RALVAZAReadWriteMemoryValue.AutoMode3RPM;
            }
        }

        public float ReadMemory_ValveAutoMode3TpsValue
        {
            get
            {
                if (RALVAZAReadWriteMemoryValue == null) return 0f;
                else return RALVAZAReadWriteMemoryValue.AutoMode3TPS;
            }
        }

        public int ReadMemory_ValveAutoMode3DelayTime
        {
            get
            {
                if (RALVAZAReadWriteMemoryValue == null) return 0;
                else return RALVAZAReadWriteMemoryValue.AutoMode3DelayTime;
            }
        }

        #endregion

        #region DeviceInfo

        public string DeviceInfo_FirmwareRevistion
        {
            // These getters pass through the public BleDeviceInfo field, which callers can replace
            // or fill.
            get { return BleDeviceInfo.FirmwareRevision; }
        }

        public string DeviceInfo_SoftwareRevision
        {
            get { return BleDeviceInfo.SoftwareRevision; }
        }

        public string DeviceInfo_Name
        {
            get { return BleDeviceInfo.DeviceName; }
        }

        public string DeviceInfo_SerialNumber
        {
            get { return BleDeviceInfo.SerialNumber; }
        }

        #endregion

        #region CloudSync Prop
        private int ODOCompensationPercent
        {
            get
            {
                // Loaded from preferences on first read and cached. If the stored value itself is
                // -1, the preferences are read again on each access.
                if (mODOCompensationPercent == -1)
                    mODOCompensationPercent = (int)(spf?.GetODOCompensationPercent());
                return mODOCompensationPercent;
            }
            set
            {
                // Writes to preferences only when the value changes, and the cache is updated at
                // the same time.
                if (value != mODOCompensationPercent)
                {
                    spf?.SetODOCompensationPercent(value);
                    mODOCompensationPercent = value;
                }
            }
        }

        private int FuelConsumptionCompensationPercent
        {
            get
            {
                // Same lazy load and -1 rule as ODOCompensationPercent.
                if (mFuelConsumptionCompensationPercent == -1)
                    mFuelConsumptionCompensationPercent = (int)(spf?.GetFuelConsumptionCompensationPercent());
                return mFuelConsumptionCompensationPercent;
            }
            set
            {
                if (value != mFuelConsumptionCompensationPercent)
                {
                    // Same change-only write-through as ODOCompensationPercent.
                    spf?.SetFuelConsumptionCompensationPercent(value);
                    mFuelConsumptionCompensationPercent = value;
                }
            }
        }

        #endregion

        #region 在提醒表記錄品牌Logo路徑
        public string RemindLogoPath
        {
            // Not cached: each access reads or writes preferences directly, and the getter yields
            // null without preferences.
            get { return spf?.GetLogoPath(); }
            set { spf?.SetLogoPath(value); }
        }

        #region 功能性綱要表

        #region 提醒ODO
        private int RemindODOValue
        {
            // Read directly from preferences on each access; the nullable result is cast to int.
            get { return (int)spf?.GetRemindODOValue(); }
            set { spf?.SetRemindODOValue(value); }
        }
        #endregion

        #region 提醒Trip
        private int RemindTripValue
        {
            get { return (int)spf?.GetRemindTripValue(); }
            set { spf?.SetRemindTripValue(value); }
        }
        #endregion

        #region 保養週期
        private int MaintenancePeriodValue
        {
            get { return (int)spf?.GetMaintenancePeriodValue(); }
            set { spf?.SetMaintenancePeriodValue(value); }
        }
        #endregion

        #region 保養歸0
        private int MaintenanceResetValue
        {
            get { return (int)spf?.GetMaintenanceResetValue(); }
            set { spf?.SetMaintenanceResetValue(value); }
        }
        #endregion
        #endregion

        #region 使用公里數 在設定裡的偏好設定
        private bool IsUseKmUnit
        {
            // Kilometres are the default when no preferences object exists.
            get { return spf == null || spf.GetUnitKmFlag(); }
            set { spf?.SetUnitKmFlag(value); }
        }
        #endregion

        #endregion

        #region DM Icon

        /// <summary>DM Icon 資料 DB</summary>
        public DmIconLorbefenDBHelper DmIconDBHelper
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return dmIconLorbefenDBHelper; }
        }

        /// <summary>
        /// Set in InitLorbefenDB from the DM_ICON.dat asset.
        /// </summary>
        private DmIconLorbefenDBHelper dmIconLorbefenDBHelper = null;

        /// <summary>LV Icon 機油溫度: 取得其通訊規格ID</summary>
        public List<uint> LvIcon_OilTemperature_CommunicationIDs
        {
            // Each LvIcon_* property asks the icon database for the communication ids of one icon
            // item, and is null when the helper is missing.
            get {  return DmIconDBHelper?.GetLvIconIdList(LiveDataIconItemNames.OIL_TEMPERATURE); }
        }

        /// <summary>LV Icon 車速: 取得其通訊規格ID</summary>
        public List<uint> LvIcon_Speed_CommunicationIDs
        {
            get {  return DmIconDBHelper?.GetLvIconIdList(LiveDataIconItemNames.SPEED); }
        }

        /// <summary>LV Icon 轉速: 取得其通訊規格ID</summary>
        public List<uint> LvIcon_Rpm_CommunicationIDs
        {
            get { return DmIconDBHelper?.GetLvIconIdList(LiveDataIconItemNames.RPM); }
        }

        /// <summary>LV Icon 水溫: 取得其通訊規格ID</summary>
        public List<uint> LvIcon_WaterTemperature_CommunicationIDs
        {
            get { return DmIconDBHelper?.GetLvIconIdList(LiveDataIconItemNames.WATER_TEMPERATURE); }
        }

        /// <summary>LV Icon 進氣歧管壓力: 取得其通訊規格ID</summary>
        public List<uint> LvIcon_Boost_CommunicationIDs
        {
            get { return DmIconDBHelper?.GetLvIconIdList(LiveDataIconItemNames.BOOST); }
        }

        /// <summary>LV Icon 油軌壓力: 取得其通訊規格ID</summary>
        public List<uint> LvIcon_FuelPressure_CommunicationIDs
        {
            get { return DmIconDBHelper?.GetLvIconIdList(LiveDataIconItemNames.FUEL_PRESSURE); }
        }

        /// <summary>LV Icon 蓄電池電壓: 取得其通訊規格ID</summary>
        public List<uint> LvIcon_Battery_CommunicationIDs
        {
            get { return DmIconDBHelper?.GetLvIconIdList(LiveDataIconItemNames.BATTERY); }
        }

        /// <summary>LV Icon 排氣溫度: 取得其通訊規格ID</summary>
        public List<uint> LvIcon_ExhaustTemperature_CommunicationIDs
        {
            get { return DmIconDBHelper?.GetLvIconIdList(LiveDataIconItemNames.EXHAUST_TEMPERATURE); }
        }

        /// <summary>LV Icon 空燃比: 取得其通訊規格ID</summary>
        public List<uint> LvIcon_AFR_CommunicationIDs
        {
            get { return DmIconDBHelper?.GetLvIconIdList(LiveDataIconItemNames.AFR); }
        }

        /// <summary>LV Icon 機油壓力: 取得其通訊規格ID</summary>
        public List<uint> LvIcon_OilPressure_CommunicationIDs
        {
            get { return DmIconDBHelper?.GetLvIconIdList(LiveDataIconItemNames.OIL_PRESSURE); }
        }

        /// <summary>LV Icon 節氣門開度: 取得其通訊規格ID</summary>
        public List<uint> LvIcon_ThrottlePosition_CommunicationIDs
        {
            // The item constant is used under its given name TROTTLE.
            get { return DmIconDBHelper?.GetLvIconIdList(LiveDataIconItemNames.TROTTLE); }
        }

        /// <summary>LV Icon 進氣溫度: 取得其通訊規格ID</summary>
        public List<uint> LvIcon_IntakeTemperature_CommunicationIDs
        {
            get { return DmIconDBHelper?.GetLvIconIdList(LiveDataIconItemNames.INTAKE_TEMP); }
        }
        #endregion


        #endregion
    }
}
