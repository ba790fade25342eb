/*
 * A DTC unpacker whose constructors only forward to the base class. Its Unpack(byte[]) calls the
 * base overload with fixed arguments beginning 3, 0, 2, 0.
 */
using CaldaRel.Data.Unpacker;
using CaldaRel.Database;
using System.IO;

// ReSharper disable once CheckNamespace
namespace CommonLib.CaldaRel.Data.Unpacker
{
    public class KeihinDtcDataUnpacker : DtcDataUnpacker
    {
        public KeihinDtcDataUnpacker(Stream stream, string fileName)
            : base(stream, fileName)
        {
        }

        public KeihinDtcDataUnpacker(string dtcLorbefenDbPath)
            : base(dtcLorbefenDbPath)
        {
        }

        public KeihinDtcDataUnpacker(LorbefenDB dtcDB)
            : base(dtcDB)
        {
        }

        public override bool Unpack(byte[] datas)
        {
            return this.Unpack(datas, 3, 0, 2, 0, "");
        }
    }
}
