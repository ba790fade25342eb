/*
 * Loads the icon-to-ID mapping from the localized DM_ICON table into an IconIDsManager while the
 * helper is being built. Each constructor lets the base class open the database, runs
 * GetLvIconInfo and then disposes the database, so later calls only read the manager. A row is
 * kept only when its LV_ICON_SN value matches an icon name the manager already knows. Its
 * COMMUNICATION_ID text can hold one ID or several separated ones.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Linq;

using CommonLib.CaldaRel.Utilities;

namespace CaldaRel.Database.LorbefenDBHelper
{
    /// <summary>
    /// Dm Icon Lorbefen Database helper.
    /// </summary>
    public class DmIconLorbefenDBHelper : LorbefenDBHelper
    {
        /// <summary>
        /// Rebuilt by GetLvIconInfo; every public query reads from it after construction, once the
        /// database has been disposed.
        /// </summary>
        private LiveDataIconIDsManager IconIDsManager = new LiveDataIconIDsManager();
        // 44
        private readonly byte[] mSplitSymbolBytesUnicode = { 0x2C, 0x00 };

        public DmIconLorbefenDBHelper(string dbPath, string isoCountryCodeStr = null, Encoding encoding = null)
            : base(dbPath, isoCountryCodeStr, encoding)
        {
            // The finally block disposes the database even when loading throws, for example when
            // DM_ICON is missing.
            try
            {
                GetLvIconInfo();
            }
            finally
            {
                DB.Dispose();
            }
        }
        
        public DmIconLorbefenDBHelper(LorbefenDB db, string isoCountryCodeStr = null, Encoding encoding = null)
            : base(db, isoCountryCodeStr, encoding)
        {
            GetLvIconInfo();
            db.Dispose();
        }
        
        public DmIconLorbefenDBHelper(Stream stream, string fileName, string isoCountryCodeStr = null, Encoding encoding = null)
            : base(stream, fileName, isoCountryCodeStr, encoding)
        {
            try
            {
                GetLvIconInfo();
            }
            finally
            {
                DB.Dispose();
            }
        }

        private LorbefenDB.Table GetLvIconI18NTable()
        {
            return GetI18NTable("DM_ICON");
        }

        private void GetLvIconInfo()
        {
            // clear the tables first...
            IconIDsManager.Clear();
            
            LorbefenDB.Table dmIconTable = GetLvIconI18NTable();
            if (dmIconTable == null) throw new Exception("NO DM TABLE.");
            
            string[][] data = dmIconTable.GetAll(TextEncoding);
            uint fieldIdx;
            uint lvValue = 0;
            string lvValues;
            uint cIDValue = 0;
            
            for (int i = 0; i < data.Length; ++i)
            {
                fieldIdx = dmIconTable.GetFeildIndexByName("LV_ICON_SN");
                // When the serial cannot be parsed, TryParse leaves 0, so that row is checked as
                // icon name 0.
                uint.TryParse(data[i][fieldIdx], out lvValue);
                
                // Rows whose serial is not an icon name the manager already holds are skipped
                // whole.
                if (IconIDsManager.ContainsIconName((LiveDataIconItemNames)lvValue))
                {
                    fieldIdx = dmIconTable.GetFeildIndexByName("COMMUNICATION_ID");
                    lvValues = data[i][fieldIdx];
                    
                    try
                    {
                        // 44
                        var symbolText = string.Intern(",");
                        // With Unicode text the separator is taken from the two-byte array instead
                        // of the literal; otherwise the literal is used.
                        if (TextEncoding == Encoding.Unicode)
                        {
                            symbolText = string.Intern(Encoding.Unicode.GetString(mSplitSymbolBytesUnicode));
                        }
                        
                        // With the separator present, each piece is parsed on its own. For example
                        // "12,34" adds 12 and 34, while an empty or non-numeric piece parses to 0
                        // and is not added.
                        if (lvValues.Contains(symbolText))
                        {
                            foreach (var lvIDStr in lvValues.Split(symbolText.ToCharArray()))
                            {
                                cIDValue = 0;
                                uint.TryParse(lvIDStr, out cIDValue);
                                
                                if (cIDValue != 0)
                                {
                                    IconIDsManager.AddIDs((LiveDataIconItemNames)lvValue, cIDValue, true);
                                }
                            }
                        }
                        else
                        {
                            cIDValue = 0;
                            // A value without separators is parsed whole; 0 or unparsable text
                            // adds nothing.
                            uint.TryParse(lvValues, out cIDValue);
                            
                            if (cIDValue != 0)
                            {
                                IconIDsManager.AddIDs((LiveDataIconItemNames)lvValue, cIDValue, true);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // can't split, just ignore !!!
                    }
                }
            }
        }

        // this method is responsible for selecting the right ID string in specific group sepratated by ','...
        public List<uint> GetLvIconIdList(LiveDataIconItemNames idName)
        {
            return IconIDsManager.GetIDs(idName);
        }

        // this method is responsible for checking icon name is avaible for selecting or not...
        public bool ContainsIconName(LiveDataIconItemNames idName)
        {
            return IconIDsManager.ContainsIconName(idName);
        }
    }
}
