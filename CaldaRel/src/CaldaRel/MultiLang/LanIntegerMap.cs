/*
 * Loads an int-keyed text table for one language. The key comes from column 1 and the text from a
 * column chosen by the language, and a hiding indexer returns an empty string for keys that are
 * missing.
 */
using System;
using System.Collections.Generic;
using CaldaRel.Database;

namespace CaldaRel.MultiLang
{
    public class LanIntegerMap : Dictionary<int, string>
    {
        public LanIntegerMap(string file)
            : this(file, AppLanguage.EN)
        {

        }

        public LanIntegerMap(string file, AppLanguage lan)
        {
            // The text column is the language's numeric value plus 2, so a language with value 0
            // reads column 2.
            int inc = (int)lan + 2;
            int keyCol = 1;
            var table = LorbefenDB00.ReadTable(file);
            foreach (var row in table.Data)
            {
                // If reading the text cell throws, the key is still stored, with an empty string.
                // If the key cell itself fails to parse, the catch parses it again and the
                // exception escapes the constructor. A repeated key keeps the last row's text.
                try
                {
                    base[int.Parse(row[keyCol])] = row[inc];
                }
                catch (Exception)
                {
                    base[int.Parse(row[keyCol])] = string.Empty;
                }
            }
        }

        /// <summary>
        /// This hides the base indexer rather than overriding it, so the empty-string fallback
        /// applies only through a LanIntegerMap reference; through a Dictionary&lt;int, string&gt;
        /// reference, a missing key still throws KeyNotFoundException.
        /// </summary>
        public new string this[int key]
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
                base[key] = value;
            }
        }
    }
}
