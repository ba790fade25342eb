/*
 * Turns a numeric key into display text using a pattern string. The factory picks one of three
 * forms: a lookup table for entries like "$00:NG,$01:OK", ranges for entries like
 * "$0000~$0F00:text", or a constant text when neither regex matches. The indexer passes the chosen
 * text through the Global.lan translation and returns "invalid value" when any exception occurs.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace CaldaRel.Utilities {
    /// <summary>
    /// expression is like "00:NG,01:OK,02:ERROR"
    /// or "0000~0F00:中等域の容量所持設定ID,0001~0F00:位置ドット打ち点"
    /// </summary>
    public abstract class PatternDisplay {


        /// <summary>
        /// The key group is one '$' followed by 2 to 8 alphanumeric characters, or the word Other.
        /// The greedy text group runs up to the next '$' and so also captures the separating comma,
        /// which is why the values are later trimmed with TrimEnd(',').
        /// </summary>
        private static readonly Regex r1 = new Regex(@"\$([0-9a-zA-Z]{2,8}|Other):([^\$]+),?", RegexOptions.Compiled);
        // 0000~0F00:xxx
        private static readonly Regex r2 = new Regex(@"\$([0-9a-zA-z]{2,8})(~\$([0-9a-zA-Z]{2,8}))?:([^\$]+),?", RegexOptions.Compiled);

        private const string INVALID_VALUE = "invalid value";

        protected abstract string getItem(uint key);

        public string this[uint key] {
            get {
                try {
                    return getLan(getItem(key));
                }
                catch (Exception) {
                    return INVALID_VALUE;
                }
            }
        }

        /// <summary>
        /// Returns the key unchanged when there is no translation table or the table lacks the key.
        /// </summary>
        private static string getLan(string key) {
            try {
                return Global.lan != null ? Global.lan[key] : key;
            }
            catch (KeyNotFoundException) {
                return key;
            }
        }

        public static PatternDisplay newInstance(string src, bool inRange) {
            if (inRange)
                return new PatternDisplayInRange(src);
            return new PatternDisplayNormal(src);
        }

        /// <summary>
        /// r1 is tested first, so any string that contains a plain "$key:" entry takes the lookup
        /// form.
        /// </summary>
        public static PatternDisplay newInstance(string src) {
            if (r1.IsMatch(src))
                return new PatternDisplayNormal(src);
            if (r2.IsMatch(src))
                return new PatternDisplayInRange(src);
            return new PatternDisplayConst(src);

        }

        private sealed class PatternDisplayConst : PatternDisplay {
            private readonly string constPattern;

            public PatternDisplayConst(string pattern) {
                constPattern = pattern;
            }

            protected override string getItem(uint key) {
                return constPattern;
            }
        }

        private sealed class PatternDisplayNormal : PatternDisplay {
            private readonly Dictionary<uint, string> data = new Dictionary<uint, string>();

            /// <summary>
            /// Keys are parsed as hex. "Other" is stored under uint.MaxValue as the fallback. For
            /// example, "$00:NG,$01:OK,$Other:?" gives {0:"NG", 1:"OK", MaxValue:"?"}, so key 5
            /// yields "?". A repeated key keeps its later text. A pattern with no entries becomes
            /// the fallback text itself.
            /// </summary>
            public PatternDisplayNormal(string pattern) {
                MatchCollection matches = r1.Matches(pattern);
                if (matches.Count > 0) {
                    foreach (Match m in matches) {
                        string tmp = m.Groups[1].ToString();
                        uint k;
                        if (tmp == "Other") {
                            k = uint.MaxValue;
                        }
                        else {
                            k = uint.Parse(tmp, System.Globalization.NumberStyles.HexNumber);
                        }

                        string v = m.Groups[2].ToString().TrimEnd(',');
                        v = getLan(v);
                        data[k] = v;
                    }
                }
                else {
                    data[uint.MaxValue] = pattern;
                }
            }

            /// <summary>
            /// Lookup order is exact key, then fallback, then an exception, which the indexer turns
            /// into "invalid value".
            /// </summary>
            protected override string getItem(uint key) {
                if (data.ContainsKey(key)) {
                    return data[key];
                }
                else if (data.ContainsKey(uint.MaxValue))
                {
                    return data[uint.MaxValue];
                }
                else {
                    throw new KeyNotFoundException("not found key=" + key);
                }
            }
        }

        private class PatternDisplayInRange : PatternDisplay {
            private RangePair[] rangePairs;
            private readonly Dictionary<int, string> data = new Dictionary<int, string>();

            /// <summary>
            /// Each match becomes the inclusive range [k1, k2], with its text stored under the
            /// match's index. An entry like "$10~$05:x" makes the RangePair constructor throw, and
            /// that exception escapes the constructor. A pattern with no entries becomes one range
            /// covering every uint value.
            /// </summary>
            public PatternDisplayInRange(string pattern) {
                MatchCollection matches = r2.Matches(pattern);
                if (matches.Count > 0) {
                    List<RangePair> listp = new List<RangePair>();
                    for (int idx = 0; idx < matches.Count; idx++) {
                        Match m = matches[idx];

                        uint k1 = uint.Parse(m.Groups[1].ToString(), System.Globalization.NumberStyles.HexNumber);
                        uint k2;
                        if (m.Groups[3].Length > 0) {
                            k2 = uint.Parse(m.Groups[3].ToString(), System.Globalization.NumberStyles.HexNumber);
                        }
                        else {
                            k2 = k1;
                        }

                        listp.Add(new RangePair(k2, k1));

                        string v = m.Groups[4].ToString().TrimEnd(',');
                        data[idx] = v;
                    }
                    rangePairs = listp.ToArray();
                }
                else {
                    rangePairs = new RangePair[1];
                    rangePairs[0] = new RangePair(uint.MaxValue, 0);
                    data[0] = pattern;
                }
            }

            /// <summary>
            /// Ranges are tested in pattern order and the first one containing the key wins. For
            /// example, with "$0000~$0F00:A,$0001~$0F00:B", key 1 yields A.
            /// </summary>
            protected override string getItem(uint key) {
                for (int i = 0; i < rangePairs.Length; i++) {
                    if (key >= rangePairs[i].lowerLimit && key <= rangePairs[i].upperLimit) {
                        return data[i];
                    }
                }
                throw new KeyNotFoundException("not found key=" + key);
            }
        }
    }
}
