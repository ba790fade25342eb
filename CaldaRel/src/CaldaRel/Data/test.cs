/*
 * Its constructor builds a BinaryWriter over a new MemoryStream and a local six-byte array.
 */
using System.IO;

namespace CaldaRel.Data
{
    public class test
    {
        public test()
        {
            BinaryWriter fs = new BinaryWriter(new MemoryStream());
            byte[] Byte_Array = { 0, 100, 0, 0, 3, 231 };
        }
    }
}
