// Stand-in for Java.Util.UUID (Mono.Android): a 128-bit identifier held as two 64-bit halves.
using System;
using System.Globalization;

namespace Java.Util
{
    public sealed class UUID : Java.Lang.Object
    {
        private readonly long msb;
        private readonly long lsb;

        private UUID(long msb, long lsb)
        {
            this.msb = msb;
            this.lsb = lsb;
        }

        public long MostSignificantBits
        {
            get { return msb; }
        }

        // fromString("xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx")
        public static UUID FromString(string name)
        {
            string[] parts = name.Split('-');
            // Bad input raises ArgumentException here, or FormatException or OverflowException
            // from long.Parse, where Java throws IllegalArgumentException or
            // NumberFormatException.
            if (parts.Length != 5)
                throw new ArgumentException("Invalid UUID string: " + name);
            long p0 = long.Parse(parts[0], NumberStyles.HexNumber);
            long p1 = long.Parse(parts[1], NumberStyles.HexNumber);
            long p2 = long.Parse(parts[2], NumberStyles.HexNumber);
            long p3 = long.Parse(parts[3], NumberStyles.HexNumber);
            long p4 = long.Parse(parts[4], NumberStyles.HexNumber);
            long hi = (p0 << 32) | ((p1 & 0xFFFF) << 16) | (p2 & 0xFFFF);
            long lo = ((p3 & 0xFFFF) << 48) | (p4 & 0xFFFFFFFFFFFFL);
            return new UUID(hi, lo);
        }

        public override bool Equals(object obj)
        {
            UUID other = obj as UUID;
            return other != null && other.msb == msb && other.lsb == lsb;
        }

        public override int GetHashCode()
        {
            long x = msb ^ lsb;
            return (int)(x >> 32) ^ (int)x;
        }

        public override string ToString()
        {
            ulong hi = (ulong)msb;
            ulong lo = (ulong)lsb;
            return string.Format("{0:x8}-{1:x4}-{2:x4}-{3:x4}-{4:x12}",
                hi >> 32, (hi >> 16) & 0xFFFF, hi & 0xFFFF, lo >> 48, lo & 0xFFFFFFFFFFFFUL);
        }
    }
}
