/*
 * Same as the other DTC unpacker variant, except that Unpack(byte[]) passes fixed arguments
 * beginning 4, 0, 2, 0 to the base overload.
 */
using CaldaRel.Data.Unpacker;
using CaldaRel.Database;
using System.IO;

// ReSharper disable once CheckNamespace
namespace CommonLib.CaldaRel.Data.Unpacker
{
    public class U69DtcDataUnpacker : DtcDataUnpacker
    {
        public U69DtcDataUnpacker(Stream stream, string fileName)
            : base(stream, fileName)
        {
        }

        public U69DtcDataUnpacker(string dtcLorbefenDbPath)
            : base(dtcLorbefenDbPath)
        {
        }

        public U69DtcDataUnpacker(LorbefenDB dtcDB)
            : base(dtcDB)
        {
        }

        public override bool Unpack(byte[] datas)
        {
            return this.Unpack(datas, 4, 0, 2, 0, "");
        }
    }
}
