/*
 * Declares three Unpack overloads that take raw bytes in different shapes and report success as a
 * bool.
 */
using System;
using System.Collections.Generic;

namespace CaldaRel.Data.Unpacker
{
    public interface IDataUnpacker
    {
        bool Unpack(byte[] datas);
        bool Unpack(byte[] datas, int perDataBlockLen, int startPos, int dataLen, int firmwareNum = -1, String customerCompanyName = "");
        bool Unpack(List<byte[]> datasList, int firmwareNum = -1, String customerCompanyName = "");
    }
}
