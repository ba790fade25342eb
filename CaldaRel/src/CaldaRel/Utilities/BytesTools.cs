/*
 * Static helpers for byte arrays and lists: big-endian reading and writing of 16-, 32- and 64-bit
 * numbers at an offset, growing and shrinking arrays passed by ref, hex text conversion, sub-array
 * search and splitting into blocks. Each pair of number helpers has a ref-offset overload, which
 * advances the offset past the bytes it handled so that consecutive calls walk through a buffer.
 * The value-offset overload wraps it and leaves the caller's variable unchanged. Every number
 * helper except putByte and getByte checks bounds first through checkSpace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CaldaRel.Utilities {
    public static class BytesTools {
        public static bool Equals<T>(IEnumerable<T> input1, IEnumerable<T> input2) {
            return input1.SequenceEqual(input2);
        }

        /// <summary>
        /// Skip and Take silently shorten a slice that runs past the end. The result is true only
        /// when both slices have the same length and the same elements.
        /// </summary>
        public static bool Equals<T>(IEnumerable<T> input1, int offset1, IEnumerable<T> input2, int offset2, int count) {
            return Equals(input1.Skip(offset1).Take(count), input2.Skip(offset2).Take(count));
        }

        /// <summary>
        /// The index may equal the array length, which appends. For example, {1,2,3} with target
        /// {9} at index 1 is resized to {1,2,3,0}, the tail is shifted to give {1,2,2,3}, and 9 is
        /// then written at index 1, giving {1,9,2,3}.
        /// </summary>
        public static void Insert<T>(ref T[] bytes, T[] target, int index) {
            if (index > bytes.Length || index < 0) {
                throw new IndexOutOfRangeException(
                    string.Format(@"target array only has length {0} but index is {1}", bytes.Length, index));
            }
            Array.Resize(ref bytes, bytes.Length + target.Length);
            // Array.Copy handles the overlapping source and destination correctly, so the tail
            // shifts right without corrupting itself.
            Array.Copy(bytes, index, bytes, index + target.Length, bytes.Length - target.Length - index);
            Array.Copy(target, 0, bytes, index, target.Length);
        }

        public static void Append<T>(ref T[] bytes, T[] target) {
            Insert(ref bytes, target, bytes.Length);
        }

        /// <summary>
        /// Shifts the tail left over the removed range, then shrinks the array. For example,
        /// {1,2,3,4} with index 1 and count 2 becomes {1,4,3,4}, then {1,4}.
        /// </summary>
        public static void Remove<T>(ref T[] bytes, int index, int count) {
            if (index < 0 || index + count > bytes.Length) {
                throw new IndexOutOfRangeException(
                    string.Format(@"target array only has length {0} but index is {1} and count is {2}", bytes.Length, index, count));
            }

            Array.Copy(bytes, index + count, bytes, index, bytes.Length - index - count);
            Array.Resize(ref bytes, bytes.Length - count);
        }

        /// <summary>
        /// Removes the last count elements.
        /// </summary>
        public static void Delete<T>(ref T[] bytes, int count) {
            Remove(ref bytes, bytes.Length - count, count);
        }

        public static uint BytesToUint(IList<byte> array) {
            return BytesToUint(array, 0, array.Count);
        }

        /// <summary>
        /// ビッグエンディアンでbyte列をuintに
        /// </summary>
        /// <param name="target"></param>
        /// <param name="offset"></param>
        /// <param name="len">not greater than 4</param>
        /// <returns></returns>
        public static uint BytesToUint(IList<byte> target, int offset, int len) {
            checkSpace(target, offset, len, "get uint");

            if (len <= 4) {
                uint result = 0;
                for (int i = 0; i < len; i++) {
                    result <<= 8;
                    result += target[i + offset];
                }
                return result;
            }
            throw new IndexOutOfRangeException(target.Count + "" + offset);
        }

        public static void putLong(IList<byte> target, ulong input, int offset) {
            putLong(target, input, ref offset);
        }

        /// <summary>
        /// The loop fills the array from the highest index downward with the lowest byte of input,
        /// which produces big-endian order.
        /// </summary>
        public static void putLong(IList<byte> target, ulong input, ref int offset) {
            checkSpace(target, offset, 8, "put long");
            for (int i = 7; i >= 0; i--) {
                target[offset + i] = (byte)input;
                input >>= 8;
            }
            offset += 8;
        }

        public static ulong getLong(IList<byte> target, ref int offset) {
            checkSpace(target, offset, 8, "get long");
            ulong re = 0;
            for (int i = 0; i < 8; i++) {
                re <<= 8;
                re |= target[i + offset];
            }
            offset += 8;
            return re;
        }

        public static ulong getLong(IList<byte> target, int offset) {
            return getLong(target, ref offset);
        }


        public static void putInt(IList<byte> target, uint input, int offset) {
            putInt(target, input, ref offset);
        }

        /// <summary>
        /// For example, 0x11223344 is written as 11 22 33 44, and the offset grows by 4.
        /// </summary>
        public static void putInt(IList<byte> target, uint input, ref int offset) {
            checkSpace(target, offset, 4, "put int");
            for (int i = 3; i >= 0; i--) {
                target[offset + i] = (byte)input;
                input >>= 8;
            }
            offset += 4;
        }

        public static uint getInt(IList<byte> target, int offset) {
            return getInt(target, ref offset);
        }

        public static uint getInt(IList<byte> target, ref int offset) {
            checkSpace(target, offset, 4, "get int");
            uint re = 0;
            for (int i = 0; i < 4; i++) {
                re <<= 8;
                re |= target[i + offset];
            }
            offset += 4;
            return re;
        }

        public static void putShort(IList<byte> target, ushort input, int offset) {
            putShort(target, input, ref offset);
        }

        public static void putShort(IList<byte> target, ushort input, ref int offset) {
            checkSpace(target, offset, 2, "put short");
            for (int i = 1; i >= 0; i--) {
                target[offset + i] = (byte)input;
                input >>= 8;
            }
            offset += 2;
        }

        public static ushort getShort(IList<byte> target, int offset) {
            return getShort(target, ref offset);
        }

        public static ushort getShort(IList<byte> target, ref int offset) {
            checkSpace(target, offset, 2, "get short");
            ushort re = 0;
            for (int i = 0; i < 2; i++) {
                re <<= 8;
                re |= target[i + offset];
            }
            offset += 2;
            return re;
        }

        // ReSharper disable UnusedParameter.Global
        public static void putByte(IList<byte> target, byte input, ref int offset) {
            target[offset++] = input;
        }

        public static byte getByte(IList<byte> target, ref int offset) {
            return target[offset++];
        }

        // ReSharper restore UnusedParameter.Global

        private static void checkSpace(IList<byte> target, int offset, int len, string type) {
            if (target.Count < offset + len) {
                throw new IndexOutOfRangeException(string.Format(
                    @"No enough data to {0} number: data count:{1} offset:{2}", type, target.Count, offset));
            }
        }

        /// <summary>
        /// After cleaning, an odd-length string is padded with a leading '0': "ABC" becomes "0ABC",
        /// which gives {0x0A, 0xBC}.
        /// </summary>
        public static byte[] hexStringToByteArray(string input) {
            input = (Tools.removeNotDigit(input));
            if (input.Length % 2 != 0) //奇数の場合
            {
                input = "0" + input;
            }
            byte[] bytesRet = new byte[input.Length / 2];
            for (int i = 0; i < bytesRet.Length; i++) {
                bytesRet[i] = byte.Parse(input.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
            }
            return bytesRet;
        }

        public static string bytesToHexString(IList<byte> data) {
            return bytesToHexString(data, 0, data.Count);
        }

        /// <summary>
        /// A space follows each byte whose index in data is odd, so grouping depends on absolute
        /// position. For example, {1,2,3} prints as "0102 03", and starting at 1 with count 2
        /// prints "02 03". The loop stops at the end of data even if count reaches further, and any
        /// exception yields "error data".
        /// </summary>
        public static string bytesToHexString(IList<byte> data, int start, int count) {
            try {
                StringBuilder output = new StringBuilder();
                for (int byteIndex = start, end = start + count; byteIndex < data.Count && byteIndex < end; byteIndex++) {
                    output.Append(data[byteIndex].ToString("X2"));
                    if (byteIndex % 2 == 1) {
                        output.Append(" ");
                    }
                }
                return output.ToString();
            }
            catch (Exception) {
                return "error data";
            }
        }

        public static void printArraysegment(IList<byte> target) {
        }

        /// <summary>
        /// Uses the same pair grouping as bytesToHexString over the whole list, but without its
        /// exception handling.
        /// </summary>
        public static string ArraySegmentToHexString(IList<byte> target) {
            StringBuilder output = new StringBuilder();
            for (int i = 0; i < target.Count; i++) {
                output.Append(target[i].ToString("X2"));
                if (i % 2 == 1) {
                    output.Append(" ");
                }
            }
            return output.ToString();
        }

        /// <summary>
        /// Returns the first index at or after offset where target fully matches, or -1 when none
        /// does or when target is longer than source. An empty target matches at offset itself.
        /// </summary>
        public static int BytesSearch(byte[] source, byte[] target, int offset) {
            for (int i = offset; i <= source.Length - target.Length; ++i)
                // 部分一致判定
                if (Equals(source, i, target, 0, target.Length)) {
                    return i;
                }
            return -1;
        }

        /// <summary>
        /// A source that fits into one block is returned as the same array instance, not a copy.
        /// Otherwise the blocks are fresh copies and only the last may be shorter: 10 bytes with a
        /// block size of 4 give 4, 4 and 2.
        /// </summary>
        public static List<byte[]> SplitByteArray(byte[] source, int splitBlockSize) {
            List<byte[]> result = new List<byte[]>();
            if (source.Count() <= splitBlockSize) {
                result.Add(source);
                return result;
            }

            for (var i = 0; i < source.Length; i += splitBlockSize) {
                int blockSize = Math.Min(splitBlockSize, source.Length - i);
                byte[] condition = new byte[blockSize];
                Buffer.BlockCopy(source, i, condition, 0, blockSize);
                result.Add(condition);
            }
            return result;
        }
    }
}
