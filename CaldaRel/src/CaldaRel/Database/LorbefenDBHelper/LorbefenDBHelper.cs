/*
 * Opens a DM database from a path, an open LorbefenDB or a stream, and keeps it together with a
 * text encoding and a country code. Subclasses read their tables through GetI18NTable, which
 * prefers a localized copy of a table and falls back to the plain one.
 */
using System;
using System.IO;
using System.Text;

using CaldaRel.Data;

namespace CaldaRel.Database.LorbefenDBHelper
{
    public class LorbefenDBHelper
	{
		protected LorbefenDB DB;
		protected Encoding TextEncoding;
		protected string AppIsoCountryStr;
        
		/// <summary>
		/// All three constructors throw when no database is obtained, so DB is never null after
		/// construction.
		/// </summary>
		public LorbefenDBHelper(string dbPath, string isoCountryCodeStr , Encoding encoding = null)
		{
			DB = LorbefenDB.OpenLorbefenDB(dbPath);
			if (DB == null)
			{
				throw new Exception("NO DB FILE.");
			}
            
			AppIsoCountryStr = isoCountryCodeStr;
			
			InitEncoding(encoding);
		}
        
		public LorbefenDBHelper(LorbefenDB db, string isoCountryCodeStr = null, Encoding encoding = null)
		{
			DB = db;
			if (DB == null)
			{
				throw new Exception("NO DB FILE.");
			}
            
			AppIsoCountryStr = isoCountryCodeStr;
			
			InitEncoding(encoding);
		}
        
		public LorbefenDBHelper(Stream stream, string fileName, string isoCountryCodeStr = null, Encoding encoding = null)
		{
			DB = LorbefenDB.OpenLorbefenDB(stream, fileName);
			if (DB == null)
			{
				throw new Exception("NO DB FILE.");
			}
            
			AppIsoCountryStr = isoCountryCodeStr;
			
			InitEncoding(encoding);
		}
        
        /// <summary>
        /// A null encoding falls back to Big5, which the subclasses then pass to every table read
        /// and search.
        /// </summary>
        protected void InitEncoding(Encoding encoding)
        {
            TextEncoding = encoding;
            
            if (encoding == null)
            {
                TextEncoding = Encoding.GetEncoding("big5");
            }
        }

    	/// <summary>
    	/// A three-letter code is compared with TWN or CHN, and a code of any other length with TW
    	/// or CN, case-sensitively; for example, "TWN" or "TW" on "AREA" asks for "AREA_ZHTW". An
    	/// unmatched or null code, or a missing localized table, yields the plain table, which may
    	/// itself be null.
    	/// </summary>
    	protected LorbefenDB.Table GetI18NTable(string tableName)
	    {
            LorbefenDB.Table dmTable = null;
            
            if (AppIsoCountryStr != null)
            {
                if(AppIsoCountryStr.Length == 3)
                {
                    if(AppIsoCountryStr.Equals(ISO3CountryCode.TWN.ToString()))
                    {
                        dmTable = DB.GetTableByName(tableName + "_ZHTW");
                    }
                    else if(AppIsoCountryStr.Equals(ISO3CountryCode.CHN.ToString()))
                    {
                        dmTable = DB.GetTableByName(tableName + "_ZHCN");
                    }
                }
                else
                {
                    if(AppIsoCountryStr.Equals(ISO2CountryCode.TW.ToString()))
                    {
                        dmTable = DB.GetTableByName(tableName + "_ZHTW");
                    }
                    else if(AppIsoCountryStr.Equals(ISO2CountryCode.CN.ToString()))
                    {
                        dmTable = DB.GetTableByName(tableName + "_ZHCN");
                    }
                }
            }

            if (dmTable == null)
            {
                dmTable = DB.GetTableByName(tableName);
            }

	        return dmTable;
	    }
	}
}
