/*
 * Loads a string-keyed text table for one language, with the key from column 0 and the text from
 * the language's column. A hiding indexer maps missing keys to an empty string.
 */
using System;
using System.Collections.Generic;
using CaldaRel.Database;

namespace CaldaRel.MultiLang
{
    public class LanStringMap : Dictionary<string, string>
    {
        public LanStringMap(string file)
            : this(file, AppLanguage.EN)
        {

        }

        public LanStringMap(string file, AppLanguage lan)
        {
            // As in LanIntegerMap, the text column sits one past the key column plus the language
            // value, so language value 0 reads column 1.
            int inc = (int)lan + 1;
            int keyCol = 0;
            var table = LorbefenDB00.ReadTable(file);
            foreach (var row in table.Data)
            {
                // Assigns through this class's indexer, not base, so the " -" and "--"
                // placeholders are stored as empty strings; a repeated key keeps the last row.
                this[row[keyCol]] = row[inc];
            }
        }

        /// <summary>
        /// Hides the base indexer, so the fallback and placeholder rules apply only through a
        /// LanStringMap reference.
        /// </summary>
        public new string this[string key]
        {
            get
            {
                try
                {
                    return base[key];
                }
                catch (KeyNotFoundException)
                {
                    return string.Empty;
                }
            }
            set
            {
                if (value.Equals(" -") || value.Equals("--"))
                {
                    base[key] = string.Empty;
                }
                else
                {

                    base[key] = value;
                }
            }
        }
    }
}
