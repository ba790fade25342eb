/*
 * Maps header column names to their positions, then uses reflection to set each public instance
 * int field of the derived class to the position of the column whose normalized name matches the
 * field name. Normalization drops non-alphanumeric characters and upper-cases, so the header "Byte
 * Position" and the field bytePosition both become "BYTEPOSITION". When a header repeats, the last
 * position wins. An unmatched field gets -1 or causes a KeyNotFoundException, depending on
 * ignoreNotFoundField.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

namespace CaldaRel.Utilities {
    public abstract class HeaderIndex {
        public static Regex InvalidCharRemover = new Regex("[^0-9a-zA-Z]+", RegexOptions.Compiled);

        protected HeaderIndex(string[] header, bool ignoreNotFoundField = false) {
            Dictionary<string, int> temp = new Dictionary<string, int>();
            for (int i = 0; i < header.Length; i++) {
                temp[keyPreproccess(header[i])] = i;
            }

            foreach (FieldInfo field in GetType().GetFields()) {
                if (!field.IsStatic && field.FieldType == typeof(int)) {
                    string fieldName = keyPreproccess(field.Name);
                    int i;
                    if (temp.TryGetValue(fieldName, out i)) {
                        field.SetValue(this, i);
                    }
                    else {
                        if (ignoreNotFoundField) {
                            field.SetValue(this, -1);
                        }
                        else {
                            throw new KeyNotFoundException("key: " + fieldName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The base constructor calls this virtual method, so a derived override runs before the
        /// derived constructor body.
        /// </summary>
        protected virtual string keyPreproccess(string target) {
            target = InvalidCharRemover.Replace(target, "");
            return target.ToUpper();
        }
    }
}
