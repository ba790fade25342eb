/*
 * Extends BinaryWriter so numbers can be written big-endian as well as in the base class's
 * little-endian order. For big-endian, each numeric override turns the value into bytes with
 * BitConverter, reverses them and rebuilds a value from the reversed bytes, then lets the base
 * writer emit that value; a decimal, whose reversed bytes need not form a decimal, is written as
 * those bytes. Arrays are written from a reversed copy, so the caller's array stays as it was.
 * With any other order, values pass through unchanged. The byte order is fixed at construction,
 * and Seek and Position work directly on the underlying stream.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace CaldaRel.Data
{
    public class ByteBufferWriter : BinaryWriter
    {
        /// <summary>
        /// Set only by the two-argument constructor; the one-argument constructor leaves the enum's
        /// zero value.
        /// </summary>
        private ByteOrder mByteOrder;
        /// <summary>
        /// Scratch arrays for the byte swap. Each override replaces them with the new array from
        /// BitConverter.GetBytes, so they hold only the last value swapped.
        /// </summary>
        byte[] a16 = new byte[2];
        byte[] a32 = new byte[4];
        byte[] a64 = new byte[8];

        public ByteBufferWriter(Stream stream) : base(stream)
        {
        }

        public ByteBufferWriter(Stream stream,ByteOrder byteOrder) : base(stream)
        {
            mByteOrder = byteOrder;
        }

        public override void Write(double value)
        {
            if (mByteOrder == ByteOrder.BIG_ENDIAN)
            {
                // The double's eight bytes are reversed and reinterpreted as another double, which
                // the base writer emits little-endian, so the original bytes come out in reverse.
                a64 = BitConverter.GetBytes(value);
                Array.Reverse(a64);
                value = BitConverter.ToDouble(a64, 0);
            }

            base.Write(value);
        }

        public override void Write(byte[] buffer)
        {
            if (mByteOrder == ByteOrder.BIG_ENDIAN)
            {
                // A reversed copy, so the caller's array is left as it was, and for big-endian the
                // array is written last byte first.
                buffer = (byte[])buffer.Clone();
                Array.Reverse(buffer);
            }

            base.Write(buffer);
        }

        public override void Write(byte[] buffer, int index, int count)
        {
            if (mByteOrder == ByteOrder.BIG_ENDIAN)
            {
                // Only the slice is reversed, in a copy, so the same bytes are written last first.
                buffer = (byte[])buffer.Clone();
                Array.Reverse(buffer, index, count);
            }

            base.Write(buffer, index, count);
        }


        public override void Write(char[] chars)
        {
            if (mByteOrder == ByteOrder.BIG_ENDIAN)
            {
                // Reverses the order of the characters in a copy, not the bytes inside each
                // character; the caller's array is left as it was.
                chars = (char[])chars.Clone();
                Array.Reverse(chars);
            }

            base.Write(chars);
        }


        public override void Write(char[] chars, int index, int count)
        {
            if (mByteOrder == ByteOrder.BIG_ENDIAN)
            {
                chars = (char[])chars.Clone();
                Array.Reverse(chars, index, count);
            }

            base.Write(chars, index, count);
        }

        public override void Write(float value)
        {
            if (mByteOrder == ByteOrder.BIG_ENDIAN)
            {
                a32 = BitConverter.GetBytes(value);
                Array.Reverse(a32);
                value = BitConverter.ToSingle(a32, 0);
            }

            base.Write(value);
        }

        public override void Write(int value)
        {
            if (mByteOrder == ByteOrder.BIG_ENDIAN)
            {
                // Example: on a little-endian host, 0x01020304 gives bytes 04 03 02 01, which are
                // reversed to 01 02 03 04 and read back as 0x04030201. The base writer then emits
                // 01 02 03 04, the big-endian form of the original value.
                a32 = BitConverter.GetBytes(value);
                Array.Reverse(a32);
                value = BitConverter.ToInt32(a32, 0);
            }

            base.Write(value);
        }
 
        public override void Write(short value)
        {
            if (mByteOrder == ByteOrder.BIG_ENDIAN)
            {
                // Two-byte swap: 0x0102 goes from 02 01 to 01 02, becomes 0x0201, and is written
                // as 01 02.
                a16 = BitConverter.GetBytes(value);
                Array.Reverse(a16);
                value = BitConverter.ToInt16(a16, 0);
            }

            base.Write(value);
        }


        public override void Write(long value)
        {
            if (mByteOrder == ByteOrder.BIG_ENDIAN)
            {
                a64 = BitConverter.GetBytes(value);
                Array.Reverse(a64);
                value = BitConverter.ToInt64(a64, 0);
            }

            base.Write(value);
        }

        public override void Write(uint value)
        {
            if (mByteOrder == ByteOrder.BIG_ENDIAN)
            {
                a32 = BitConverter.GetBytes(value);
                Array.Reverse(a32);
                value = BitConverter.ToUInt32(a32, 0);
            }

            base.Write(value);
        }

        public override void Write(ulong value)
        {
            if (mByteOrder == ByteOrder.BIG_ENDIAN)
            {
                a64 = BitConverter.GetBytes(value);
                Array.Reverse(a64);
                value = BitConverter.ToUInt64(a64, 0);
            }

            base.Write(value);
        }

        public override void Write(ushort value)
        {
            if (mByteOrder == ByteOrder.BIG_ENDIAN)
            {
                a16 = BitConverter.GetBytes(value);
                Array.Reverse(a16);
                value = BitConverter.ToUInt16(a16, 0);
            }

            base.Write(value);
        }

        public override void Write(Decimal value)
        {
            if (mByteOrder == ByteOrder.BIG_ENDIAN)
            {
                base.Write(Decimal.GetBits(value).SelectMany(b => BitConverter.GetBytes(b)).Reverse().ToArray());
                return;
            }

            base.Write(value);
        }

        /// <summary>
        /// Takes a long offset, unlike BinaryWriter.Seek, which takes an int, and moves the
        /// underlying stream so the next write lands at the new offset.
        /// </summary>
        public void Seek(long offset, System.IO.SeekOrigin origin)
        {
            this.BaseStream.Seek(offset, origin);
        }

        public long Position
        {
            // Reads the stream's own position, which throws on a stream that cannot seek.
            get { return this.BaseStream.Position; }
        }
    }
}
