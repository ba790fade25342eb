/*
 * Loads the DECODER table into lists of EcuDecoder grouped by ECU ID when the helper is built, and
 * resolves DTC numbers reported per ECU into DtcData entries when asked. GetInfoFromLorbefenDB
 * looks up each DTC by its hex code in the cached DTC table. It keeps only rows whose ECU column
 * matches that ECU, and gives every ECU that matched nothing a single "No DTC" entry under key 0.
 * GetDecoders remembers the last non-zero ECU ID, so a later call with 0 returns that ECU's
 * decoders again. Unlike the DM helpers, these constructors do not dispose the database.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.Concurrent;
using CaldaRel.Data;

namespace CaldaRel.Database.LorbefenDBHelper
{
    public class MotorDtcLorbefenDBHelper : DtcLorbefenDBHelper
    {
		/// <summary>
		/// Last non-zero ECU ID passed to GetDecoders; it is 0 until such a call.
		/// </summary>
		protected uint EcuID;
		
		/// <summary>
		/// Outer keys are the ECU IDs given to GetInfoFromLorbefenDB; inner keys are DTC numbers,
		/// with 0 for the placeholder entry.
		/// </summary>
		protected Dictionary<uint, ConcurrentDictionary<int, DtcData>> mEcuDtcDatasMapping = new Dictionary<uint, ConcurrentDictionary<int, DtcData>>();

		public MotorDtcLorbefenDBHelper(Stream stream, string fileName, string iso3CountryCodeStr = null, Encoding encoding = null)
			: base(stream, fileName, iso3CountryCodeStr, encoding)
		{
            GetMotorDtcDecoderInfo();
		}

		public MotorDtcLorbefenDBHelper(string dtcLorbefenDbPath, string iso3CountryCodeStr = null, Encoding encoding = null)
			: base(dtcLorbefenDbPath, iso3CountryCodeStr, encoding)
        {
            GetMotorDtcDecoderInfo();
        }
		
		public MotorDtcLorbefenDBHelper(LorbefenDB dtcDB, string iso3CountryCodeStr = null, Encoding encoding = null)
			: base(dtcDB, iso3CountryCodeStr, encoding)
        {
            GetMotorDtcDecoderInfo();
        }

		/// <summary>
		/// Empties each inner dictionary before dropping it, so dictionaries a caller took earlier
		/// through ValuesMap also become empty.
		/// </summary>
		protected void ClearMappingData()
	    {
			if (mEcuDtcDatasMapping.Count > 0)
	        {
	        	foreach (var ecuId in mEcuDtcDatasMapping.Keys.ToList())
	        	{
	        		mEcuDtcDatasMapping[ecuId].Clear();
	        		mEcuDtcDatasMapping[ecuId] = null;
				}
	        	
	        	mEcuDtcDatasMapping.Clear();
	       	}
	    }

		// query DTC data from DB and parse it to EcuDtcDatas...
        public void GetInfoFromLorbefenDB(ref ConcurrentDictionary<uint, List<int>> allEcuDtcDatas)
		{
			// The DTC table is loaded once and cached. If it cannot be loaded, the method returns
			// before clearing, so the earlier results stay in place.
			if (dtcTable == null) dtcTable = GetDtcI18NTable();
            if (dtcTable == null)
            {
                return;
            }
			
			ClearMappingData();

			string ecuIdStr = "";
			string dtcHexStr = "";
			
			uint[] _dtcIndexs;
			uint _eIdx = 0;
			DtcData _dtcData = new DtcData();

			foreach (var ecudtckey in allEcuDtcDatas.Keys.ToList())
			{
				// The ECU ID is formatted as uppercase hex with no padding, for example 2016
				// becomes "7E0". It must equal the ECU column text exactly.
				ecuIdStr = string.Intern(ecudtckey.ToString("X01").ToUpper());

				// Each DTC is formatted as at least four uppercase hex digits, for example 0x0133
				// becomes "0133", and matched against the code column.
				foreach (var dtcValue in allEcuDtcDatas[ecudtckey].ToList())
				{
					// XREFED_DTC!!!
                    dtcHexStr = string.Intern(dtcValue.ToString("X4").ToUpper());
					_eIdx = dtcTable.GetFeildIndexByName(dtcCodeFieldStr);
					// the match mode can't implement for this case... it only used in Lv fieldName ..
					var indexsEnumerable = dtcTable.SearchField(dtcHexStr, _eIdx, LorbefenDB.SearchMode.Match, TextEncoding);
					
					// maybe no need to test .
					if (indexsEnumerable == null) continue;
					
					_dtcIndexs = indexsEnumerable.ToArray();
					
					// DTCs with no row in the table add nothing here; such an ECU may still get
					// the placeholder later.
					if (_dtcIndexs == null || _dtcIndexs.Length == 0) continue;

					// isEcuId!
					foreach (var _findIndex in _dtcIndexs.ToList())
					{
						_eIdx = dtcTable.GetFeildIndexByName(dtcEcuIdFieldStr);
						
						// The same code can appear for several ECUs, so each hit is kept only when
						// its ECU column matches this ECU.
						if (dtcTable.GetItemAt(_findIndex, _eIdx, TextEncoding).Equals(ecuIdStr))
						{
						    // One scratch object is filled for each hit and cloned on insert, so
						    // stored entries do not share state.
						    _dtcData.DtcHexNumber = dtcValue;
						    
                            _eIdx = dtcTable.GetFeildIndexByName(dtcNameFieldStr);
                            _dtcData.DtcName = dtcTable.GetItemAt(_findIndex, _eIdx, TextEncoding);
						    
						    _eIdx = dtcTable.GetFeildIndexByName(dtcCodeDisplayFieldStr);
                            _dtcData.DtcCodeForDisplay = dtcTable.GetItemAt(_findIndex, _eIdx, TextEncoding);
						    
						    _eIdx = dtcTable.GetFeildIndexByName(dtcImgName);
                            _dtcData.ImgName = dtcTable.GetItemAt(_findIndex, _eIdx, TextEncoding);

						    if (!mEcuDtcDatasMapping.ContainsKey(ecudtckey))
						    {
						        mEcuDtcDatasMapping.Add(ecudtckey, new ConcurrentDictionary<int, DtcData>());
						    }

						    var _dict = mEcuDtcDatasMapping[ecudtckey];

                            // When several rows match the same ECU and code, the last one read
                            // replaces the earlier ones.
                            if (!_dict.ContainsKey(dtcValue))
						    {
						        _dict.TryAdd(dtcValue, _dtcData.Clone() as DtcData);
						    }
						    else
						    {
						        _dict[dtcValue] = _dtcData.Clone() as DtcData;
						    }
						}
					}
				}
			}

            // The placeholder values are set only after the lookup loop, so no real entry carries
            // them.
            _dtcData.DtcHexNumber = 0;
            _dtcData.DtcName = "No Trouble Code.";
            _dtcData.DtcCodeForDisplay = "No DTC";
            _dtcData.ImgName = "img_p0000";

		    // Every ECU from the input ends up with a dictionary. Those with no matched DTC,
		    // including an empty DTC list, get exactly one entry under key 0.
		    foreach (var ecudtckey in allEcuDtcDatas.Keys.ToList())
		    {
                if (!mEcuDtcDatasMapping.ContainsKey(ecudtckey))
                {
                    mEcuDtcDatasMapping.Add(ecudtckey, new ConcurrentDictionary<int, DtcData>());
                }

                var _dict = mEcuDtcDatasMapping[ecudtckey];
		        if (_dict.Count == 0)
		        {
                    if (!_dict.ContainsKey(0))
                    {
                        _dict.TryAdd(0, _dtcData.Clone() as DtcData);
                    }
                    else
                    {
                        _dict[0] = _dtcData.Clone() as DtcData;
                    }
		        }
		    }

            _dtcData.Clear();
            _dtcData = null;
		}
        
		/// <summary>
		/// Returns the stored mapping itself; its contents are replaced on the next
		/// GetInfoFromLorbefenDB or Clear.
		/// </summary>
		public Dictionary<uint, ConcurrentDictionary<int, DtcData>> ValuesMap 
		{
		    get { return mEcuDtcDatasMapping; }
		}

	    /// <summary>
	    /// Clears only the DTC results; the decoder mapping built at construction is kept.
	    /// </summary>
	    public override void Clear()
	    {
            ClearMappingData();
	    }
	    
	    private LorbefenDB.Table GetMotorDtcDecoderInfoI18NTable()
	    {
	        return GetI18NTable("DECODER");
	    }
	    
	    private Dictionary<uint, List<EcuDecoder>> MotorDtcDecodersMapping = new Dictionary<uint, List<EcuDecoder>>();
	    
	    /// <summary>
	    /// Clears each decoder before dropping the lists, so lists a caller got from GetDecoders
	    /// are emptied of cleared decoders.
	    /// </summary>
	    private void ClearMotorDtcDecoderMapping()
	    {
			if (MotorDtcDecodersMapping.Count > 0)
	        {
	        	foreach (var decoderList in MotorDtcDecodersMapping.Values.ToList())
	        	{
	        		foreach (var decoder in decoderList.ToList())
	        		{
	        			decoder.Clear();
					}
				}
	        	
	        	MotorDtcDecodersMapping.Clear();
	       	}
	    }

	    /// <summary>
	    /// Reads ECU_ID, an optional Block_Length, Start_Position and Data_Length from each row. A
	    /// row that fails on a required column is skipped. Decoders for one ECU keep the table's
	    /// row order. Unparsable numbers become 0, so such rows are grouped under ECU 0.
	    /// </summary>
	    private void GetMotorDtcDecoderInfo()
        {
            ClearMotorDtcDecoderMapping();
            
            LorbefenDB.Table decoderTable = GetMotorDtcDecoderInfoI18NTable();
            if (decoderTable == null) throw new Exception("NO DM TABLE.");
            
            string[][] data = decoderTable.GetAll(null);
            EcuDecoder _decoder = new EcuDecoder();
            uint fieldIdx;
            uint lvValue = 0;
            int iValue = 0;
            
            for (int i = 0; i < data.Length; ++i)
            {
                try
                {
                    fieldIdx = decoderTable.GetFeildIndexByName("ECU_ID");
                    uint.TryParse(data[i][fieldIdx], out lvValue);
                    _decoder.EcuID = lvValue;
                    
                    // NOTE: older databases may lack the Block_Length column, so it is optional.
                    try
                    {
                        // A missing Block_Length column does not skip the row; only the required
                        // columns do.
                        fieldIdx = decoderTable.GetFeildIndexByName("Block_Length");
                        int.TryParse(data[i][fieldIdx], out iValue);
                        _decoder.BlockLength = iValue;
                    }
                    catch (Exception)
                    {
                        // no Block_Length column...from icmdb!!!
                    }

                    fieldIdx = decoderTable.GetFeildIndexByName("Start_Position");
                    int.TryParse(data[i][fieldIdx], out iValue);
                    _decoder.StartPosition = iValue;
                    
                    fieldIdx = decoderTable.GetFeildIndexByName("Data_Length");
                    int.TryParse(data[i][fieldIdx], out iValue);
                    _decoder.DataLength = iValue;
                }
                catch (Exception)
                {
                    continue;
                }

                if (MotorDtcDecodersMapping.ContainsKey(_decoder.EcuID) == false)
                {
                    MotorDtcDecodersMapping.Add(_decoder.EcuID, new List<EcuDecoder>());
                }
                
                // A clone is stored so the scratch decoder can be cleared and reused for the next
                // row.
                MotorDtcDecodersMapping[_decoder.EcuID].Add(_decoder.Clone() as EcuDecoder);
                
                _decoder.Clear();
            }
            
            Console.WriteLine("Decoder EcuId Count : " + MotorDtcDecodersMapping.Count);
            
            foreach (var ecuId in MotorDtcDecodersMapping.Keys.ToList())
            {
                Console.WriteLine("EcuId : {0} , Contain Decoders : {1}", ecuId, MotorDtcDecodersMapping[ecuId].Count);
            }
        }

	    /// <summary>
	    /// A non-zero ecuId is remembered; 0 reuses the remembered one. For example,
	    /// GetDecoders(0x10) followed by GetDecoders(0) returns the 0x10 list twice. It returns
	    /// null when no ECU has been given yet or the ECU has no decoders, and otherwise the stored
	    /// list itself.
	    /// </summary>
	    public List<EcuDecoder> GetDecoders(uint ecuId)
	    {
	    	if (ecuId != 0)
	    	{
			    if (EcuID != ecuId)
			    {
			        EcuID = ecuId;
			    }
			}

			if (EcuID == 0)
			    return null;

			if (MotorDtcDecodersMapping.ContainsKey(EcuID))
			    return MotorDtcDecodersMapping[EcuID];
			
			return null;
	    }
	}
}
