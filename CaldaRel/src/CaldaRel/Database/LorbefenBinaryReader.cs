/*
 * Reads big-endian numbers from a stream. Each integer override takes the base reader's
 * little-endian value and passes it through IPAddress.NetworkToHostOrder, so values come out the
 * same on any host. The overloads that take pos first seek to that absolute offset from the stream
 * start and then do the same read. Afterwards the position sits just past the value.
 */
using System;
using System.Text;
using System.Net;
using System.IO;

namespace CaldaRel.Database
{
    public class LorbefenBinaryReader : BinaryReader
    {
        public LorbefenBinaryReader(Stream input, Encoding encoding) : base(input, encoding) { }
        public LorbefenBinaryReader(Stream input) : base(input) { }
        public LorbefenBinaryReader(byte[] datas) : base(new MemoryStream(datas)) { }
        public LorbefenBinaryReader(byte[] datas, Encoding encoding) : base(new MemoryStream(datas), encoding) { }

        /// <summary>
        /// Reads length consecutive big-endian values from the current position. A length of 0
        /// returns an empty array and reads nothing.
        /// </summary>
        public uint[] ReadUInt32Array(int length)
        {
            uint[] result = new uint[length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = this.ReadUInt32();
            }
            return result;
        }
        public Int16 ReadInt16(int pos)
        {
            this.BaseStream.Seek(pos, SeekOrigin.Begin);
            return ReadInt16();
        }
        public override Int16 ReadInt16()
        {
            // The base read yields the bytes in little-endian order, and NetworkToHostOrder swaps
            // them on little-endian hosts. For example, bytes 01 02 are read as 0x0201 and
            // returned as 0x0102, which is 258.
            return IPAddress.NetworkToHostOrder(base.ReadInt16());
        }
        public Int32 ReadInt32(int pos)
        {
            this.BaseStream.Seek(pos, SeekOrigin.Begin);
            return ReadInt32();
        }
        public override Int32 ReadInt32()
        {
            return IPAddress.NetworkToHostOrder(base.ReadInt32());
        }
        public Int64 ReadInt64(int pos)
        {
            this.BaseStream.Seek(pos, SeekOrigin.Begin);
            return ReadInt64();
        }
        public override Int64 ReadInt64()
        {
            return IPAddress.NetworkToHostOrder(base.ReadInt64());
        }
        public UInt16 ReadUInt16(int pos)
        {
            this.BaseStream.Seek(pos, SeekOrigin.Begin);
            return ReadUInt16();
        }
        public override UInt16 ReadUInt16()
        {
            // The unsigned value is cast to the signed type, swapped and cast back. The casts keep
            // every bit, so bytes FF FE still come out as 0xFFFE, which is 65534.
            return (UInt16)IPAddress.NetworkToHostOrder((Int16)base.ReadUInt16());
        }
        public UInt32 ReadUInt32(int pos)
        {
            this.BaseStream.Seek(pos, SeekOrigin.Begin);
            return ReadUInt32();
        }
        public override UInt32 ReadUInt32()
        {
            return (UInt32)IPAddress.NetworkToHostOrder((Int32)base.ReadUInt32());
        }
        public UInt64 ReadUInt64(int pos)
        {
            this.BaseStream.Seek(pos, SeekOrigin.Begin);
            return ReadUInt64();
        }
        public override UInt64 ReadUInt64()
        {
            return (UInt64)IPAddress.NetworkToHostOrder((Int64)base.ReadUInt64());
        }
    }
}
