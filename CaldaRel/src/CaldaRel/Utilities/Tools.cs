/*
 * Static helpers for bit counting, XML escaping, swapping and console printing, plus parsers that
 * turn text into enum or numeric values. ParseDecimalArray splits a string and passes every piece
 * to ParseDecimal. ParseDecimal uses removeNotDigit to clean '$' hex text before parsing, so all
 * three follow the rules of notDigitRegex. The class has no mutable state; its only field is the
 * compiled, read-only regex.
 */
using CaldaRel.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Security;

namespace CaldaRel.Utilities
{
    public static class Tools
    {
        const string defaultSpliter = ",";

        /// <summary>
        /// Matches a leading "0x" or "0X" and every character that is not a hex digit, so replacing
        /// matches with nothing leaves only 0-9, a-f and A-F. For example, "$f1" becomes "f1" and
        /// "0x1A" becomes "1A". Only a prefix at the very start is dropped whole; a later "0x", as
        /// in "10x5", loses just its "x" and gives "105".
        /// </summary>
        private static readonly Regex notDigitRegex = new Regex("^0x|^0X|[^0-9a-fA-F]", RegexOptions.Compiled);
         

        public static Byte[] SecurityTest(Byte[] target)
        {
            return Security.CipherEncrypt(target);
        }
        
        /// <summary>
        /// Keeps hex digits, not only decimal ones; text with no hex digits comes back as an empty
        /// string.
        /// </summary>
        public static string removeNotDigit(string input)
        {
            return notDigitRegex.Replace(input, "");
        }

        /// <summary>
        /// Casting to ulong keeps the two's-complement bits, so a negative value is counted like
        /// its unsigned pattern, and -1 gives 0.
        /// </summary>
        public static int numberOfTrailingZeros(long i)
        {
            return numberOfTrailingZeros((ulong)i);
        }
         
        /// <summary>
        /// Counts the zero bits below the lowest set bit by narrowing a search window: n starts at
        /// 63, and each step that finds the set bit in the lower part of the window subtracts that
        /// part's width. Zero has no set bit, so it returns 64 at once.
        /// </summary>
        public static int numberOfTrailingZeros(ulong i)
        {
            if (i == 0)
                return 64;
            uint x, y;
            uint n = 63;
            // If the low 32 bits hold any set bit, the answer is below 32, so those bits are kept
            // and n drops to 31; otherwise n stays at 63 and the high half is examined.
            y = (uint)i; if (y != 0) { n = n - 32; x = y; } else x = (uint)(i >> 32);
            // Shifting left by 16 keeps only the low 16 bits. If any survive, the lowest set bit
            // is among them, so 16 is subtracted and those bits move up for the next, narrower
            // test. The 8, 4 and 2 steps repeat this.
            y = x << 16; if (y != 0) { n = n - 16; x = y; }
            y = x << 8; if (y != 0) { n = n - 8; x = y; }
            y = x << 4; if (y != 0) { n = n - 4; x = y; }
            y = x << 2; if (y != 0) { n = n - 2; x = y; }
            // After the 2-bit step the lowest set bit is in the top two bits of x, and (x << 1) >>
            // 31 reads bit 30. For i = 8, n goes 31, 15, 7, 3, the 2-bit shift leaves nothing and
            // bit 30 is clear, so the result is 3. For i = 4, bit 30 is set, giving 2.
            return (int)(n - ((x << 1) >> 31));
        }

        /// <summary>
        /// SecurityElement.Escape replaces &lt;, &gt;, &amp;, " and ' with their XML entities; a
        /// null input comes back as null.
        /// </summary>
        public static string XmlCharEscape(string target)
        {
            return SecurityElement.Escape(target);
        }

        public static void Swap<T>(ref T varA, ref T varB)
        {
            var Temp = varA;
            varA = varB;
            varB = Temp;
        }

        /// <summary>
        /// parse the string to enum, 
        /// if string is empty string, null will return default(E)
        /// </summary>
        /// <typeparam name="E"></typeparam>
        /// <param name="target"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static E ParseEnum<E>(string target) where E:struct
        {
            // Uses default(E) as the fallback, so an empty string gives the enum's zero value even
            // when no member is defined for zero.
            return ParseEnum<E>(target, default(E));
        }

        /// <summary>
        /// Enum.TryParse accepts both member names and numeric text, so IsDefined is the check that
        /// rejects a number with no named member, such as "99", and also rejects combined names
        /// like "A, B". Text that fails either check throws; null or empty text returns
        /// defaultValue.
        /// </summary>
        public static E ParseEnum<E>(string target, E defaultValue) where E : struct
        {
            if (string.IsNullOrEmpty(target))
                return defaultValue;

            E result;
            if (Enum.TryParse<E>(target, out result) && Enum.IsDefined(typeof(E), result))
                return result;

            throw new ArgumentOutOfRangeException("Enum out of range");
        }

        /// <summary>
        /// Parse "a,b,c" or "a_b_c" or "a;b;c" into a list
        /// </summary>
        /// <typeparam name="T">decimal target, maybe decimal, double, etc</typeparam>
        /// <param name="src"></param>
        /// <param name="spliter"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static T[] ParseDecimalArray<T>(string src, string spliter = defaultSpliter, T defaultValue = default(T)) 
            where T : IConvertible
        {
            // StringSplitOptions.None keeps empty pieces, and ParseDecimal turns each one into
            // defaultValue, so "1,,3" read as int gives {1, 0, 3}. Only the single spliter string
            // acts as a separator.
            string[] split = src.Split(new string[]{ spliter }, StringSplitOptions.None);
            T[] result = new T[split.Length];
            for (int i = 0; i < split.Length; i++)
                result[i] = ParseDecimal<T>(split[i], defaultValue);
            return result;
        }

        /// <summary>
        /// help for parse "$00" or "$f1" or "255" or etc
        /// if you give empty src, it will return the defaultValue
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static T ParseDecimal<T>(string src, T defaultValue = default(T)) 
            where T : IConvertible
        {
            // Null or empty text returns defaultValue; ParseDecimalArray relies on this to fill
            // empty pieces.
            if (string.IsNullOrEmpty(src))
                return defaultValue;

            NumberStyles num;
            // A leading '$' selects hex, so "$f1" is cleaned to "f1" and parses as 241. Without
            // '$', NumberStyles.None accepts only plain digits for the integer types, so a sign, a
            // space or a decimal point throws FormatException.
            if(src[0] == '$')
            {
                src = Tools.removeNotDigit(src);
                num = NumberStyles.HexNumber;
            }
            else
                num = NumberStyles.None;

            // Parses into the exact target type first, so text out of range, such as "300" for
            // byte, throws OverflowException. The result then goes through Convert.ChangeType and
            // is unboxed to T.
            switch(Type.GetTypeCode(typeof(T)))
            {
                // With HexNumber, signed types read the digits as two's complement: "$ff" gives -1
                // as SByte but 255 as Byte.
                case TypeCode.SByte:
                    return (T)Convert.ChangeType(SByte.Parse(src, num), typeof(T));
                case TypeCode.Byte:
                    return (T)Convert.ChangeType(Byte.Parse(src, num), typeof(T));
                case TypeCode.Int16:
                    return (T)Convert.ChangeType(Int16.Parse(src, num), typeof(T));
                case TypeCode.UInt16:
                    return (T)Convert.ChangeType(UInt16.Parse(src, num), typeof(T));
                case TypeCode.Int32:
                    return (T)Convert.ChangeType(Int32.Parse(src, num), typeof(T));
                case TypeCode.UInt32:
                    return (T)Convert.ChangeType(UInt32.Parse(src, num), typeof(T));
                case TypeCode.Int64:
                    return (T)Convert.ChangeType(Int64.Parse(src, num), typeof(T));
                case TypeCode.UInt64:
                    return (T)Convert.ChangeType(UInt64.Parse(src, num), typeof(T));
                case TypeCode.Single:
                    // Hex text for float or double goes through Int32, so it is limited to 32 bits
                    // and "$ffffffff" becomes -1.0. Decimal text uses the default float style and
                    // the current culture, so the decimal separator follows that culture.
                    if (num == NumberStyles.HexNumber)
                        return (T)Convert.ChangeType((float)Int32.Parse(src, num), typeof(T));
                    else
                        return (T)Convert.ChangeType(Single.Parse(src), typeof(T));
                case TypeCode.Double:
                    if (num == NumberStyles.HexNumber)
                        return (T)Convert.ChangeType((double)Int32.Parse(src, num), typeof(T));
                    else
                        return (T)Convert.ChangeType(Double.Parse(src), typeof(T));
                // Decimal, Boolean, Char, DateTime, String and every other type code end here and
                // throw.
                case TypeCode.Empty:
                case TypeCode.String:
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Writes each inner sequence as one console line, with a tab after every word including
        /// the last; a null outer sequence prints nothing.
        /// </summary>
        public static void Print2DString(IEnumerable<IEnumerable<string>> str2D)
        {
            if (str2D == null)
                return;

            foreach (var str1D in str2D)
            {
                foreach (var word in str1D)
                {
                    Console.Write("{0}\t", word);
                }
                Console.WriteLine();
            }
        }
    }
}
