/*
 * Adds a row search to LorbefenDB.Table. It walks rows 0 to TbRow - 1 of one field and collects
 * the indices whose text matches the target, so the result comes out in ascending row order.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CaldaRel.Database
{
    public partial class LorbefenDB
    {
        public partial class Table
        {
            /// <summary>
            /// Rows whose item equals the target when case and surrounding blanks are ignored, ascending.
            /// </summary>
            private IEnumerable<UInt32> GetSimilar(string target, UInt32 fieldIndex, Encoding encoding = null)
            {
                List<UInt32> result = new List<UInt32>();
                for (UInt32 row = 0; row < TbRow; row++)
                {
                    string item = GetItemAt(row, fieldIndex);
                    // Both sides are trimmed and compared ordinally without case, so " abc "
                    // matches "ABC". An empty target matches only items that are empty or all
                    // blanks.
                    if (string.Equals(item.Trim(), target.Trim(), StringComparison.OrdinalIgnoreCase))
                    {
                        result.Add(row);
                    }
                }
                return result;
            }
        }
    }
}
