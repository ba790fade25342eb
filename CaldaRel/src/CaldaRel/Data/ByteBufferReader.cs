/*
 * Extends BinaryReader to read numbers big-endian as well as little-endian. Each numeric override
 * reads the exact byte count with ReadBytes, reverses the array for big-endian, and decodes it
 * with BitConverter, which uses the host's byte order. The order is fixed at construction. A byte
 * array passed in is wrapped in a new MemoryStream, and Seek and Position work on the underlying
 * stream.
 */
using System;
using System.Linq;
using System.IO;

namespace CaldaRel.Data
{
    public class ByteBufferReader : BinaryReader
    {
        private ByteOrder mByteOrder;
        private object lockFunc;

        /// <summary>
        /// Scratch fields; each read replaces them with the new array that ReadBytes returns.
        /// </summary>
        byte[] a16 = new byte[2];
        byte[] a32 = new byte[4];
        byte[] a64 = new byte[8];

        public ByteBufferReader(Stream stream, ByteOrder byteOrder): base(stream)
        {
            mByteOrder = byteOrder;
        }

        public ByteBufferReader(byte[] input, ByteOrder byteOrder)
            : base(new MemoryStream(input))
        {
            mByteOrder = byteOrder;
        }

        public override Int32 ReadInt32()
        {
            // ReadBytes returns fewer bytes at the end of the stream instead of throwing, so a
            // short read makes BitConverter throw an ArgumentException-derived error rather than
            // EndOfStreamException. Big-endian example: 00 00 01 02 is reversed to 02 01 00 00 and
            // decoded as 258.
            a32 = base.ReadBytes(4);
            if (mByteOrder == ByteOrder.BIG_ENDIAN)
            {
                Array.Reverse(a32);
            }

            return BitConverter.ToInt32(a32, 0);
        }

        public override Int16 ReadInt16()
        {
            a16 = base.ReadBytes(2);
            if (mByteOrder == ByteOrder.BIG_ENDIAN)
            {
                Array.Reverse(a16);
            }
            return BitConverter.ToInt16(a16, 0);
        }

        public override Int64 ReadInt64()
        {
            a64 = base.ReadBytes(8);
            if (mByteOrder == ByteOrder.BIG_ENDIAN)
            {
                Array.Reverse(a64);
            }
            return BitConverter.ToInt64(a64, 0);
        }

        public override UInt32 ReadUInt32()
        {
            a32 = base.ReadBytes(4);
            if (mByteOrder == ByteOrder.BIG_ENDIAN)
            {
                Array.Reverse(a32);
            }
            return BitConverter.ToUInt32(a32, 0);
        }

        public override Int32 Read(byte[] buffer, Int32 index, Int32 count)
        {
            Int32 read = base.Read(buffer, index, count);
            if (mByteOrder == ByteOrder.BIG_ENDIAN)
            {
                Array.Reverse(buffer, index, read);
            }
            return read;
        }

        public override Int32 Read(Char[] buffer, Int32 index, Int32 count)
        {
            Int32 read = base.Read(buffer, index, count);
            if (mByteOrder == ByteOrder.BIG_ENDIAN)
            {
                Array.Reverse(buffer, index, read);
            }

            return read;
        }

        public override char[] ReadChars(Int32 count)
        {
            // Reverses the order of the characters read, not the bytes within each character.
            Char[] result = base.ReadChars(count);

            if (mByteOrder == ByteOrder.BIG_ENDIAN)
            {
                Array.Reverse(result);
            }
            return result;
        }

        public override Double ReadDouble()
        {
            // All eight bytes are reversed for big-endian, which matches how ByteBufferWriter
            // writes a double.
            a64 = base.ReadBytes(8);
            if (mByteOrder == ByteOrder.BIG_ENDIAN)
            {
                Array.Reverse(a64);
            }

            return BitConverter.ToDouble(a64, 0);
        }

        public override Single ReadSingle()
        {
            a32 = base.ReadBytes(4);
            if (mByteOrder == ByteOrder.BIG_ENDIAN)
            {
                Array.Reverse(a32);
            }

            return BitConverter.ToSingle(a32, 0);
        }

        public override UInt16 ReadUInt16()
        {
            a16 = base.ReadBytes(2);
            if (mByteOrder == ByteOrder.BIG_ENDIAN)
            {
                Array.Reverse(a16);
            }

            return BitConverter.ToUInt16(a16, 0);
        }

        public override UInt64 ReadUInt64()
        {
            a64 = base.ReadBytes(8);
            if (mByteOrder == ByteOrder.BIG_ENDIAN)
            {
                Array.Reverse(a64);
            }

            return BitConverter.ToUInt64(a64, 0);
        }

        /// <summary>
        /// Takes a long offset and moves the underlying stream, so the next read starts at the new
        /// offset.
        /// </summary>
        public void Seek(long offset, System.IO.SeekOrigin origin)
        {
            this.BaseStream.Seek(offset, origin);
        }

        /// <summary>
        /// Reads the stream's own position, which throws on a stream that cannot seek.
        /// </summary>
        public long Position
        {
            get { return this.BaseStream.Position; }
        }
    }
}
