/*
 * Opens memory-mapped table databases, from a file or from a stream's bytes, and keeps them in a
 * static pool so that each file or asset is mapped once. The pool can reach one instance under
 * several keys. Opening reads a signature and a block of up to 64 table entries, and builds one
 * Table per set flag. Each Table holds three readers over views of the shared mapping: a
 * column-major cell index, the cell data, and a per-column checksum index. Exact-match search uses
 * a binary search over the checksums. Every other search mode decodes each cell in turn and
 * compares it. Dispose closes the table readers before releasing the mapping and removing every
 * pool key.
 */
using CaldaRel.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.IO.Compression;
using System.Globalization;

namespace CaldaRel.Database
{
    public partial class LorbefenDB : IDisposable
    {
        /// <summary>
        /// The big5 encoding, used whenever no encoding is given to decode cells or when a table's
        /// Encoding was never set.
        /// </summary>
        private static readonly Encoding DefaultEncoding = Encoding.GetEncoding("big5");
        public readonly double Version;
        string _DBFileName;
        private readonly FileInfo dbFile;
        const MemoryMappedFileAccess access = MemoryMappedFileAccess.Read;

        /// <summary>
        /// Folders tried in list order when a key passed to OpenLorbefenDB is not itself an existing
        /// file path.
        /// </summary>
        public static List<string> dbRootPaths = new List<string>();
        /// <summary>
        /// Maps every key that was ever used to open a database to its instance. Several keys may
        /// map to the same instance.
        /// </summary>
        private static Dictionary<string, LorbefenDB> dbPool = new Dictionary<string, LorbefenDB>();
        /// <summary>
        /// Maps a full file path, or "ASSETS/" plus the key for stream-opened databases, to the
        /// first key that opened it. This is how a second key for the same file finds the existing
        /// instance.
        /// </summary>
        private static Dictionary<string, string> fullpathToFirstKey = new Dictionary<string, string>();

        /// <summary>
        /// Holds 64 bits, one per possible table slot. Filled by GetTables.
        /// </summary>
        private BitArray tableFlags;
        private MemoryMappedFile mappedFile;
        /// <summary>
        /// Sums the bytes of the target in a UInt16 that wraps modulo 65536. Unicode gives UTF-16LE
        /// bytes, and any other encoding gives that encoding's bytes, big5 when none is given. For
        /// example, "AB" gives 65+66=131, and "A" in Unicode gives 65+0=65.
        /// </summary>
        private static int GetCheckSum(string target, Encoding encoding = null)
        {
            UInt16 C = 0;
            byte[] targetArray = null;
            if (encoding == Encoding.Unicode)
            {
                targetArray = System.Text.Encoding.Unicode.GetBytes(target);
            }
            else
            {
                targetArray = (encoding ?? DefaultEncoding).GetBytes(target);
            }
            foreach (byte s in targetArray)
            {
                C += s;
            }
            return C;
        }
        public string Name { get { return _DBFileName; } }
        string _DBFileFullName;
        public string FullName { get { return _DBFileFullName; } }
        /// <summary>
        /// Looks up the key that first opened this file. After Dispose has removed the path, the
        /// dictionary indexer throws KeyNotFoundException.
        /// </summary>
        public string FirstKey
        {
            get
            {
                return fullpathToFirstKey[this.FullName];
            }
        }
        public Table[] Tables
        {
            get;
            private set;
        }
        /// <summary>
        /// Copies the pool values into a set first. Dispose removes pool entries during the loop,
        /// and an instance stored under several keys must be disposed only once.
        /// </summary>
        public static void DisposesAllDb()
        {
            foreach (LorbefenDB db in new HashSet<LorbefenDB>(dbPool.Values))
            {
                db.Dispose();
            }
        }
        /// <summary>
        /// A pooled key wins, even over a different file now at that path. Otherwise the key is
        /// tried as a path, relative to the current directory, and then under each root path. The
        /// first file that exists is opened.
        /// </summary>
        public static LorbefenDB OpenLorbefenDB(string dbKey)
        {
            LorbefenDB result;
            if (dbPool.TryGetValue(dbKey, out result))
            {
                return result;
            }
            FileInfo DBFile = new FileInfo(dbKey);
            if (DBFile.Exists)
            {
                return InnerOpenLorbefenDB(dbKey, DBFile);
            }
            foreach (string rootPath in dbRootPaths)
            {
                DBFile = new FileInfo(Path.Combine(rootPath, dbKey));
                if (DBFile.Exists)
                {
                    return InnerOpenLorbefenDB(dbKey, DBFile);
                }
            }
            throw new FileNotFoundException("請確認以下檔案是否在正確的位置: " + dbKey);
        }

        public static LorbefenDB OpenLorbefenDB(Stream stream, string dbKey)
        {
            LorbefenDB result;
            if (dbPool.TryGetValue(dbKey, out result))
            {
                return result;
            }
            return InnerOpenLorbefenDB(stream, dbKey);
        }

        /// <summary>
        /// Another key for an already-open path returns the same instance. Recording the key in
        /// associatedKeys lets Dispose remove it from the pool.
        /// </summary>
        private static LorbefenDB InnerOpenLorbefenDB(string dbKey, FileInfo dbFile)
        {
            LorbefenDB result;
            string firstKey;
            if (fullpathToFirstKey.TryGetValue(dbFile.FullName, out firstKey))
            {
                result = dbPool[firstKey];
                dbPool[dbKey] = result;
                result.associatedKeys.Add(dbKey);
            }
            else
            {
                result = new LorbefenDB(dbFile);
                dbPool[dbKey] = result;
                fullpathToFirstKey[dbFile.FullName] = dbKey;
                result.associatedKeys.Add(dbKey);
            }
            return result;
        }

        /// <summary>
        /// Every pool key pointing at this instance, the first key included.
        /// </summary>
        private readonly List<string> associatedKeys = new List<string>();

        private static LorbefenDB InnerOpenLorbefenDB(Stream stream, string dbKey)
        {
            LorbefenDB result;
            string firstKey;
            // Stream databases are identified only by their key under the "ASSETS/" prefix, so a
            // second, different key always maps the stream again.
            if (fullpathToFirstKey.TryGetValue("ASSETS/" + dbKey, out firstKey))
            {
                result = dbPool[firstKey];
                dbPool[dbKey] = result;
                result.associatedKeys.Add(dbKey);
            }
            else
            {
                result = new LorbefenDB(stream, dbKey);
                dbPool[dbKey] = result;
                fullpathToFirstKey["ASSETS/" + dbKey] = dbKey;
                result.associatedKeys.Add(dbKey);
            }
            return result;
        }

        /// <summary>
        /// Maps the whole file read-only, without a map name. It then parses the
        /// first 656 bytes: 128 signature characters followed by the 528-byte table block.
        /// </summary>
        private LorbefenDB(FileInfo file)
        {
            dbFile = file;
            _DBFileName = dbFile.Name;
            _DBFileFullName = dbFile.FullName;
            mappedFile = MemoryMappedFile.CreateFromFile(_DBFileFullName, FileMode.Open, null, file.Length, access);

            using (LorbefenBinaryReader BinaryReader = new LorbefenBinaryReader(mappedFile.CreateViewStream(0, 656, access), Encoding.ASCII))
            {
                // Must be read before GetTables. It moves the view to offset 128, where the table
                // block starts.
                string Signature = new string(BinaryReader.ReadChars(128));
                Regex V_Reg = new Regex(@"^ICMDB V([0-9\.]+).*$");
                Match versionMatch = V_Reg.Match(Signature);
                if (versionMatch.Success)
                {
                    try
                    {
                        string versionString = versionMatch.Groups[1].ToString();
                        // For "ICMDB V2.1" followed by padding, group 1 is "2.1" and Version
                        // becomes 2.1. If parsing fails, the exception is swallowed and Version
                        // stays 0, while the tables are still loaded.
                        this.Version = Double.Parse(versionString, CultureInfo.InvariantCulture);
                        Console.WriteLine("ICMDB VERSION : {0}", this.Version);
                    }
                    catch (Exception)
                    {
                    }
                    Tables = GetTables(BinaryReader);
                    return;
                }
                else
                {
                    // Thrown when the first 128 characters do not start with "ICMDB V" followed by
                    // digits and dots.
                    throw new LorbefenDBNotLorbefenDBException(file.Name);
                }
            }
        }

        /// <summary>
        /// Copies all stream bytes into a new unnamed mapping the same size. It then
        /// parses the header exactly as the file constructor does, and rejects a stream without
        /// the signature the same way.
        /// </summary>
        private LorbefenDB(Stream stream, string fileName)
        {
            _DBFileName = fileName;
            _DBFileFullName = "ASSETS/" + fileName;
            byte[] DBDatas = LorbefenDB.ReadFully(stream);
            mappedFile = MemoryMappedFile.CreateNew(null, DBDatas.Length);
            MemoryMappedViewAccessor accesser = mappedFile.CreateViewAccessor();
            // The whole stream must be written into the mapping before any view is read, because
            // Table readers rely on this data.
            accesser.WriteArray<byte>(0, DBDatas, 0, DBDatas.Length);
            using (LorbefenBinaryReader BinaryReader = new LorbefenBinaryReader(mappedFile.CreateViewStream(0, 656, access), Encoding.ASCII))
            {
                string Signature = new string(BinaryReader.ReadChars(128));

                Regex V_Reg = new Regex(@"^ICMDB V([0-9\.]+).*$");
                Match versionMatch = V_Reg.Match(Signature);
                if (versionMatch.Success)
                {
                    string versionString = versionMatch.Groups[1].ToString();
                    this.Version = Double.Parse(versionString, CultureInfo.InvariantCulture);
                    Console.WriteLine("ICMDB VERSION : {0}", this.Version);
                    Tables = GetTables(BinaryReader);
                }
                else
                {
                    throw new LorbefenDBNotLorbefenDBException(fileName);
                }
            }
        }

        /// <summary>
        /// Reads from the stream's current position to its end. An empty stream gives an empty
        /// array.
        /// </summary>
        public static byte[] ReadFully(Stream input)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Reads the 528-byte block right after the signature. Table entries are read from the same
        /// array after it has been passed to Security.CipherEncrypt.
        /// </summary>
        internal Table[] GetTables(LorbefenBinaryReader BinaryReader)
        {
            byte[] tableFlagsByte = BinaryReader.ReadBytes(528);
            Security.CipherEncrypt(tableFlagsByte);
            using (LorbefenBinaryReader newBinaryReader = new LorbefenBinaryReader(new MemoryStream(tableFlagsByte)))
            {
                byte[] flagBytes8Bytes = new byte[8];
                Array.Copy(tableFlagsByte, 0, flagBytes8Bytes, 0, 8);
                // The first 8 bytes become 64 flags. Bit i is bit i%8 of byte i/8, least
                // significant bit first.
                tableFlags = new BitArray(flagBytes8Bytes);

                List<Table> tables = new List<Table>();
                for (int i = 0; i < tableFlags.Length; i++)
                {
                    if (!tableFlags[i])
                    {
                        continue;
                    }
                    // Entry i holds two big-endian uint32 values, the table start and end, at
                    // offset i*8+16. For i=63 this is 520, and its 8 bytes end exactly at 528.
                    int TbDataStart = i * 8 + 16;
                    newBinaryReader.BaseStream.Seek(TbDataStart, SeekOrigin.Begin);
                    UInt32 TbStartAddress = newBinaryReader.ReadUInt32();
                    UInt32 TbEndAddress = newBinaryReader.ReadUInt32();
                    tables.Add(new Table(this, TbStartAddress, TbEndAddress));
                }
                return tables.ToArray();
            }
        }

        /// <summary>
        /// The order matters: the table readers' views are closed before the mapping they come from
        /// is disposed. All pool keys for this instance are then dropped, so the next open maps the
        /// file again.
        /// </summary>
        public void Dispose()
        {
            foreach (Table table in Tables)
            {
                table.Close();
            }
            mappedFile.Dispose();
            fullpathToFirstKey.Remove(_DBFileFullName);
            foreach (string associatedKey in associatedKeys)
            {
                dbPool.Remove(associatedKey);
            }
        }
        /// <summary>
        /// Keeps the values of result1 that also appear in result2, in result1's order, with
        /// result1's duplicates kept. For example, {3,5,3} and {3} give {3,3}.
        /// </summary>
        public static UInt32[] CombineSearchResult(UInt32[] result1, UInt32[] result2)
        {
            List<UInt32> resultList = new List<UInt32>();
            foreach (UInt32 temp in result1)
            {
                if (Array.IndexOf<UInt32>(result2, temp) >= 0)
                {
                    resultList.Add(temp);
                }
            }
            return resultList.ToArray();
        }
        /// <summary>
        /// Returns the first table with that exact, case-sensitive name, or null when there is
        /// none.
        /// </summary>
        public Table GetTableByName(string targetName)
        {
            foreach (Table t in Tables)
            {
                if (t.Name == targetName)
                {
                    return t;
                }

            }
            return null;
        }
        public enum SearchMode { Match, NotMatch, Include, Exclude, StartWith, EndWith, Similar }
        public static int GetLorbefenDBCounts()
        {
            return dbPool.Count;
        }
        /// <summary>
        /// Returns null for an unknown key instead of throwing.
        /// </summary>
        public static LorbefenDB GetLorbefenDBFromPool(string dbKey)
        {
            if (dbPool.Count <= 0) return null;
            if (dbPool.ContainsKey(dbKey))
                return dbPool[dbKey];
            return null;
        }
        /// <summary>
        /// Returns pool keys, not file names. A database opened under two keys appears twice.
        /// </summary>
        public static string[] GetLorbefenDBFileNames()
        {
            string[] fileNames = new string[dbPool.Count];
            dbPool.Keys.CopyTo(fileNames, 0);
            return fileNames;
        }
        public partial class Table
        {
            private Encoding encoding;
            /// <summary>
            /// Falls back to big5 when never set. SearchField with Unicode sets this, and the
            /// setting then stays.
            /// </summary>
            public Encoding Encoding
            {
                get
                {
                    return encoding ?? DefaultEncoding;
                }
                set
                {
                    encoding = value;
                }
            }
            /// <summary>
            /// TbOffset is the data index start relative to the table start. TbRow is the row count
            /// and TbFieldNumber the column count.
            /// </summary>
            UInt32 TbOffset;
            UInt32 TbRow;
            UInt32 TbFieldNumber;
            UInt32 TbFieldDataTypeSize;
            public UInt32 Size { get { return TbRow; } }
            public string Name { get; private set; }
            public string[] Fields { get; private set; }
            LorbefenBinaryReader dataIndexReader;
            LorbefenBinaryReader dataReader;
            LorbefenBinaryReader fieldCSStructReader;

            /// <summary>
            /// Parses the table header: five big-endian uint32 values, then a length-prefixed name,
            /// then one length-prefixed name per field. It then opens three readers at offsets
            /// derived from that header.
            /// </summary>
            internal Table(LorbefenDB db, UInt32 TbStartAddress, UInt32 TbEndAddress)
            {
                MemoryMappedFile mappedFile = db.mappedFile;
                UInt32 TbFieldStructOffset = 0;
                UInt32 TbCSAddress;
                UInt32 TbDataAddress;
                UInt32 TbDataOffset;

                // A view size of 0 extends the view to the end of the mapping.
                using (LorbefenBinaryReader tableBinaryReader = new LorbefenBinaryReader(mappedFile.CreateViewStream(TbStartAddress, 0, access)))
                {
                    TbOffset = tableBinaryReader.ReadUInt32();
                    TbRow = tableBinaryReader.ReadUInt32();
                    TbFieldNumber = tableBinaryReader.ReadUInt32();
                    TbFieldDataTypeSize = tableBinaryReader.ReadUInt32();
                    TbFieldStructOffset = tableBinaryReader.ReadUInt32();
                    int TbNameLength = tableBinaryReader.ReadInt32();
                    // CheckedCount rejects a negative name length or one longer than the bytes
                    // left in the view, before any characters are read.
                    Name = new String(tableBinaryReader.ReadChars(CheckedCount(tableBinaryReader.BaseStream, TbNameLength, 1)));
                    // Each field needs at least its 4-byte length, so the capacity is limited to
                    // the remaining bytes divided by 4.
                    List<string> fields = new List<string>(CheckedCount(tableBinaryReader.BaseStream, TbFieldNumber, 4));
                    for (int i = 0; i < TbFieldNumber; i++)
                    {
                        int FieldNameLength = tableBinaryReader.ReadInt32();
                        fields.Add(new String(tableBinaryReader.ReadChars(CheckedCount(tableBinaryReader.BaseStream, FieldNameLength, 1))));
                    }
                    this.Fields = fields.ToArray();
                }

                // The 20 skips the five uint32 header values, so the field-structure offset is
                // counted from the end of them.
                TbCSAddress = TbStartAddress + 20 + TbFieldStructOffset;
                fieldCSStructReader = new LorbefenBinaryReader(mappedFile.CreateViewStream(TbCSAddress, 0, access));
                TbDataOffset = TbStartAddress + TbOffset;
                // This view holds TbRow*TbFieldNumber uint32 cell positions in column-major order.
                // For 10 rows and 3 columns it is 120 bytes.
                dataIndexReader = new LorbefenBinaryReader(mappedFile.CreateViewStream(TbDataOffset, (long)TbRow * TbFieldNumber * 4, access));
                TbDataAddress = TbRow * TbFieldNumber * 4 + TbDataOffset;
                // Cell data follows the index immediately. Positions from the index are relative
                // to this view.
                dataReader = new LorbefenBinaryReader(mappedFile.CreateViewStream(TbDataAddress, 0, access));
            }

            #region Decoder utility

            /// <summary>
            /// Returns count as an int. It throws EndOfStreamException when count is negative or
            /// when count items of itemSize bytes would not fit between the stream position and its
            /// end.
            /// </summary>
            private static int CheckedCount(Stream stream, long count, int itemSize)
            {
                if (count < 0 || count > (stream.Length - stream.Position) / itemSize)
                {
                    throw new EndOfStreamException();
                }
                return (int)count;
            }

            /// <summary>
            /// Copies input to output in 32 KB chunks until Read returns 0.
            /// </summary>
            private static void CopyStream(Stream input, Stream output)
            {
                byte[] buffer = new byte[32768];
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                }
            }

            /// <summary>
            /// Returns the position of the first field whose name matches exactly. Throws
            /// LorbefenDBFieldNotFoundException when none does.
            /// </summary>
            public UInt32 GetFeildIndexByName(string targetName)
            {
                for (UInt32 i = 0; i < this.Fields.Length; i++)
                {
                    if (this.Fields[i] == targetName)
                    {
                        return i;
                    }
                }
                throw new LorbefenDBFieldNotFoundException(targetName);
            }
            public IEnumerable<UInt32> SearchField(string target, string fieldName, LorbefenDB.SearchMode searchMode = SearchMode.Match)
            {
                return SearchField(target, GetFeildIndexByName(fieldName), searchMode);
            }

            /// <summary>
            /// Concatenates the per-target results in target order, keeping duplicates. An empty
            /// targets array returns null.
            /// </summary>
            public UInt32[] SearchField(string[] targets, string fieldName, LorbefenDB.SearchMode searchMode)
            {
                UInt32[] searchResult = null;
                foreach (string target in targets)
                {
                    if (searchResult == null)
                    {
                        searchResult = SearchField(target, GetFeildIndexByName(fieldName), searchMode).ToArray();
                    }
                    else
                    {
                        searchResult = searchResult.Concat(SearchField(target, GetFeildIndexByName(fieldName), searchMode)).ToArray();
                    }
                }
                return searchResult;
            }

            /// <summary>
            /// Only the Match mode uses encoding, to compute the checksum and, unless it is Unicode,
            /// to decode the candidates. Every other mode compares against cells decoded with the
            /// default encoding.
            /// </summary>
            public IEnumerable<UInt32> SearchField(string target, UInt32 fieldIndex, LorbefenDB.SearchMode searchMode = SearchMode.Match, Encoding encoding = null)
            {
                // A Unicode request changes this table's Encoding for later calls too, and
                // rewrites target through StrConverter.ASCII2UnicodeString before searching.
                if (encoding == Encoding.Unicode)
                {
                    this.Encoding = encoding;
                    target = StrConverter.ASCII2UnicodeString(target);
                }
                switch (searchMode)
                {
                    case SearchMode.Match:
                        return GetMatch(target, fieldIndex, encoding);
                    case SearchMode.NotMatch:
                        return GetNotMatch(target, fieldIndex, encoding);
                    case SearchMode.Include:
                        return GetInclude(target, fieldIndex, encoding);
                    case SearchMode.Exclude:
                        return GetExclude(target, fieldIndex, encoding);
                    case SearchMode.StartWith:
                        return GetStartWith(target, fieldIndex, encoding);
                    case SearchMode.EndWith:
                        return GetEndWith(target, fieldIndex, encoding);
                    case SearchMode.Similar:
                        return GetSimilar(target, fieldIndex, encoding);
                    default:
                        throw new ArgumentOutOfRangeException("Search Mode Error");
                }
            }

            /// <summary>
            /// Same concatenation rule as the overload by name. No encoding is passed on, so Match
            /// always uses the big5 checksum here.
            /// </summary>
            public UInt32[] SearchField(string[] targets, UInt32 fieldIndex, LorbefenDB.SearchMode searchMode)
            {
                UInt32[] searchResult = null;
                foreach (string target in targets)
                {
                    switch (searchMode)
                    {
                        case SearchMode.Match:
                            if (searchResult == null)
                            {
                                searchResult = GetMatch(target, fieldIndex).ToArray();
                            }
                            else
                            {
                                searchResult = searchResult.Concat(GetMatch(target, fieldIndex)).ToArray();
                            }
                            break;
                        case SearchMode.NotMatch:
                            if (searchResult == null)
                            {
                                searchResult = GetNotMatch(target, fieldIndex).ToArray();
                            }
                            else
                            {
                                searchResult = searchResult.Concat(GetNotMatch(target, fieldIndex)).ToArray();
                            }
                            break;
                        case SearchMode.Include:
                            if (searchResult == null)
                            {
                                searchResult = GetInclude(target, fieldIndex).ToArray();
                            }
                            else
                            {
                                searchResult = searchResult.Concat(GetInclude(target, fieldIndex)).ToArray();
                            }
                            break;
                        case SearchMode.Exclude:
                            if (searchResult == null)
                            {
                                searchResult = GetExclude(target, fieldIndex).ToArray();
                            }
                            else
                            {
                                searchResult = searchResult.Concat(GetExclude(target, fieldIndex)).ToArray();
                            }
                            break;
                        case SearchMode.StartWith:
                            if (searchResult == null)
                            {
                                searchResult = GetStartWith(target, fieldIndex).ToArray();
                            }
                            else
                            {
                                searchResult = searchResult.Concat(GetStartWith(target, fieldIndex)).ToArray();
                            }
                            break;
                        case SearchMode.EndWith:
                            if (searchResult == null)
                            {
                                searchResult = GetEndWith(target, fieldIndex).ToArray();
                            }
                            else
                            {
                                searchResult = searchResult.Concat(GetEndWith(target, fieldIndex)).ToArray();
                            }
                            break;
                        case SearchMode.Similar:
                            if (searchResult == null)
                            {
                                searchResult = GetSimilar(target, fieldIndex).ToArray();
                            }
                            else
                            {
                                searchResult = searchResult.Concat(GetSimilar(target, fieldIndex)).ToArray();
                            }
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("Search Mode Error");
                    }
                }
                return searchResult;
            }

            /// <summary>
            /// This and the next three scans decode every row's cell. Regex.Escape makes target
            /// match literally, so "a.b" does not match "axb". The anchor makes this a prefix test.
            /// </summary>
            private IEnumerable<UInt32> GetStartWith(string target, UInt32 fieldIndex, Encoding encoding = null)
            {
                Regex r = new Regex("^" + Regex.Escape(target));
                List<UInt32> result = new List<UInt32>();
                for (UInt32 row = 0; row < TbRow; row++)
                {
                    string item = GetItemAt(row, fieldIndex);
                    Match m = r.Match(item);
                    if (m.Success)
                    {
                        result.Add(row);
                    }
                }
                return result;
            }

            private IEnumerable<UInt32> GetEndWith(string target, UInt32 fieldIndex, Encoding encoding = null)
            {
                Regex r = new Regex(Regex.Escape(target) + "$");
                List<UInt32> result = new List<UInt32>();
                for (UInt32 row = 0; row < TbRow; row++)
                {
                    string item = GetItemAt(row, fieldIndex);
                    Match m = r.Match(item);
                    if (m.Success)
                    {
                        result.Add(row);
                    }
                }
                return result;
            }

            /// <summary>
            /// Returns the rows whose cell does not contain target anywhere. It is the exact
            /// complement of GetInclude.
            /// </summary>
            private IEnumerable<UInt32> GetExclude(string target, UInt32 fieldIndex, Encoding encoding = null)
            {
                Regex r = new Regex(Regex.Escape(target));
                List<UInt32> result = new List<UInt32>();
                for (UInt32 row = 0; row < TbRow; row++)
                {
                    string item = GetItemAt(row, fieldIndex);
                    Match m = r.Match(item);
                    if (!m.Success)
                    {
                        result.Add(row);
                    }
                }
                return result;
            }

            private IEnumerable<UInt32> GetInclude(string target, UInt32 fieldIndex, Encoding encoding = null)
            {
                Regex r = new Regex(Regex.Escape(target));
                List<UInt32> result = new List<UInt32>();
                for (UInt32 row = 0; row < TbRow; row++)
                {
                    string item = GetItemAt(row, fieldIndex);
                    Match m = r.Match(item);
                    if (m.Success)
                    {
                        result.Add(row);
                    }
                }
                return result;
            }

            /// <summary>
            /// Compares whole decoded cells with ordinal string equality. Every row not equal to
            /// target is returned.
            /// </summary>
            private IEnumerable<UInt32> GetNotMatch(string target, UInt32 fieldIndex, Encoding encoding = null)
            {
                List<UInt32> result = new List<UInt32>();
                for (UInt32 row = 0; row < TbRow; row++)
                {
                    if (GetItemAt(row, fieldIndex) != target)
                    {
                        result.Add(row);
                    }
                }
                return result;
            }

            /// <summary>
            /// Finds candidate rows through a checksum index instead of scanning. Each candidate's
            /// text is then compared exactly, so rows that only share the checksum are dropped.
            /// </summary>
            private IEnumerable<UInt32> GetMatch(string target, UInt32 fieldIndex, Encoding encoding = null)
            {
                // The field structure holds one 8-byte entry per field. Its first uint32 is that
                // field's checksum-structure offset within this view.
                fieldCSStructReader.BaseStream.Seek(fieldIndex * 8, SeekOrigin.Begin);
                UInt32 CSStructBeginningAddress = fieldCSStructReader.ReadUInt32();
                uint DataAndIndexEndAddress = fieldCSStructReader.ReadUInt32();

                fieldCSStructReader.BaseStream.Seek(CSStructBeginningAddress, SeekOrigin.Begin);
                UInt32 CSIndexSize = fieldCSStructReader.ReadUInt32();
                UInt32 CSIndex = CSStructBeginningAddress + 4;
                // The checksum structure is a uint32 count N, then N sorted Int16 checksums, then
                // N 8-byte (offset, count) entries starting at fieldDataIndex.
                UInt32 fieldDataIndex = CSStructBeginningAddress + 4 + CSIndexSize * 2;

                int CSFindResult = BinarySearchCheckSum(CSIndex, CSIndexSize, target, encoding);

                if (CSFindResult >= 0)
                {
                    // The entry with the same position as the matched checksum gives the offset of
                    // its row list, relative to fieldDataIndex, and the number of rows in it.
                    fieldCSStructReader.BaseStream.Seek(fieldDataIndex + CSFindResult * 8, SeekOrigin.Begin);
                    int fieldDataOffset = fieldCSStructReader.ReadInt32();
                    int fieldDataCount = fieldCSStructReader.ReadInt32();
                    int fieldDataIndexOffset = fieldDataOffset + (int)fieldDataIndex;
                    fieldCSStructReader.BaseStream.Seek(fieldDataIndexOffset, SeekOrigin.Begin);
                    // Rejects a row count that would read past the end of the view.
                    uint[] dataRow = new uint[CheckedCount(fieldCSStructReader.BaseStream, fieldDataCount, 4)];
                    uint dataRowMax = 0;
                    for (int i = 0; i < fieldDataCount; i++)
                    {
                        dataRow[i] = fieldCSStructReader.ReadUInt32();
                        if (dataRow[i] > dataRowMax)
                            dataRowMax = dataRow[i];
                    }
                    // Jumps to the start of this column in the column-major index. For 10 rows,
                    // field 2 starts at 10*2*4=80.
                    dataIndexReader.BaseStream.Seek(this.TbRow * fieldIndex * 4, SeekOrigin.Begin);
                    // Reads this column's cell positions from row 0 up to the largest candidate.
                    // Candidates 3 and 7 need 8 entries, so each candidate can be looked up by row
                    // number.
                    uint[] fieldDataIndexes = new uint[CheckedCount(dataIndexReader.BaseStream, (long)dataRowMax + 1, 4)];
                    for (int i = 0; i < fieldDataIndexes.Length; i++)
                    {
                        fieldDataIndexes[i] = dataIndexReader.ReadUInt32();
                    }
                    List<uint> resultList = new List<uint>();
                    foreach (uint row in dataRow)
                    {
                        dataReader.BaseStream.Seek(fieldDataIndexes[row], SeekOrigin.Begin);
                        ushort dataLength = dataReader.ReadUInt16();
                        string targetItem = (encoding == Encoding.Unicode || encoding == null ? DefaultEncoding : encoding).GetString(dataReader.ReadBytes(dataLength));
                        if (targetItem == target)
                            resultList.Add(row);
                    }
                    return resultList;
                }
                else
                {
                    // Returns an empty list when no row has the target's checksum.
                    return new List<uint>();
                }
            }

            /// <summary>
            /// Binary search over indexSize big-endian Int16 values starting at offset, which must
            /// be sorted ascending. top is the low bound and bottom the high bound. Returns the
            /// index of a matching entry, or -1; a size of 0 gives -1 at once.
            /// </summary>
            private int BinarySearchCheckSum(UInt32 offset, UInt32 indexSize, int targetCs)
            {
                fieldCSStructReader.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
                int bottom = (int)indexSize - 1;
                int top = 0;
                while (bottom >= top)
                {
                    // Each entry is 2 bytes, so entry mid lies at offset+mid*2.
                    int mid = (bottom + top) >> 1;
                    fieldCSStructReader.BaseStream.Seek(offset + mid * 2, System.IO.SeekOrigin.Begin);
                    Int16 size = fieldCSStructReader.ReadInt16();
                    if (targetCs == size)//if find then return
                    {
                        return mid;
                    }
                    if (targetCs > size)//right
                    {
                        top = mid + 1;
                        continue;
                    }
                    if (targetCs < size)//left
                    {
                        bottom = mid - 1;
                        continue;
                    }
                }
                return -1;
            }

            /// <summary>
            /// Computes the checksum with GetCheckSum and searches for it.
            /// </summary>
            private int BinarySearchCheckSum(UInt32 offset, UInt32 indexSize, string target, Encoding encoding = null)
            {
                return BinarySearchCheckSum(offset, indexSize, GetCheckSum(target, encoding));
            }

            /// <summary>
            /// Decodes every cell into a TbRow by TbFieldNumber array. An empty table gives an
            /// empty outer array.
            /// </summary>
            public string[][] GetAll(Encoding encoding = null)
            {
                string[][] result = new string[TbRow][];
                for (UInt32 row = 0; row < result.Length; row++)
                {
                    result[row] = new string[TbFieldNumber];
                    for (UInt32 i = 0; i < TbFieldNumber; i++)
                    {
                        result[row][i] = GetItemAt(row, i, encoding);
                    }
                }
                return result;
            }

            public string[] GetColumn(UInt32 fieldIndex, Encoding encoding = null)
            {
                string[] result = new string[TbRow];
                for (UInt32 row = 0; row < result.Length; row++)
                {
                    result[row] = GetItemAt(row, fieldIndex, encoding);
                }
                return result;
            }

            /// <summary>
            /// Returns every field for each given row, in the order the rows are given.
            /// </summary>
            public IEnumerable<string[]> GetSearchTable(IEnumerable<UInt32> result)
            {
                return GetSearchTable(result, null);
            }

            /// <summary>
            /// Yields 0 up to Len-1. The object is both the sequence and its enumerator, so only
            /// one enumeration of it can run at a time.
            /// </summary>
            private class AllFields : IEnumerable<UInt32>, IEnumerator<UInt32>
            {
                public UInt32 Len = 0;
                public IEnumerator<UInt32> GetEnumerator()
                {
                    this.Reset();
                    return this;
                }
                System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                {
                    this.Reset();
                    return this;
                }
                public UInt32 Current { get { return this.i; } }
                public void Dispose() { }
                Object System.Collections.IEnumerator.Current { get { return this.i; } }
                /// <summary>
                /// Starting at UInt32.MaxValue lets the first ++ wrap to 0.
                /// </summary>
                UInt32 i = UInt32.MaxValue;
                public bool MoveNext()
                {
                    return (++this.i) < this.Len;
                }
                public void Reset()
                {
                    i = UInt32.MaxValue;
                }
            }
            /// <summary>
            /// One shared instance per table, reused by GetSearchTable whenever no field list is
            /// given.
            /// </summary>
            AllFields allFields = new AllFields();
            /// <summary>
            /// target is enumerated twice, so it must yield the same rows each time. Each output
            /// line holds the cells of specifyField in order.
            /// </summary>
            private IEnumerable<string[]> GetSearchTable(IEnumerable<UInt32> target, IEnumerable<UInt32> specifyField)
            {
                if(specifyField == null)
                {
                    specifyField = this.allFields;
                    this.allFields.Len = TbFieldNumber;
                }
                UInt32 maxRowIndex = 0;
                foreach (UInt32 rowId in target)
                {
                    if (rowId > maxRowIndex)
                        maxRowIndex = rowId;
                }
                List<string[]> result = new List<string[]>();
                foreach (UInt32 row in target)
                {
                    List<string> lineData = new List<string>();
                    foreach (UInt32 fieldId in specifyField)
                    {
                        string item = GetItemAt(row, fieldId);
                        lineData.Add(item);
                    }
                    result.Add(lineData.ToArray());
                }
                return result;
            }
            /// <summary>
            /// A null encoding means big5, not the table's Encoding property. Interning makes
            /// repeated cell values share one string instance.
            /// </summary>
            public string GetItemAt(UInt32 row, UInt32 column, Encoding encoding = null)
            {
                if (encoding == null)
                {
                    encoding = LorbefenDB.DefaultEncoding;
                }
                int itemPos = this.GetItemPosAt(row, column);
                // A cell is a big-endian Int16 byte length followed by that many bytes. This read
                // seeks dataReader to the cell position first.
                Int16 length = dataReader.ReadInt16(itemPos);
                byte[] itemBytes = dataReader.ReadBytes(length);
                string result = encoding.GetString(itemBytes);
                result = string.Intern(result);
                return result;
            }

            /// <summary>
            /// Reads the uint32 for cell (row, column) from the column-major index. For 10 rows,
            /// row 3 of column 2 is at (2*10+3)*4=92.
            /// </summary>
            int GetItemPosAt(UInt32 row, UInt32 column)
            {
                int result = dataIndexReader.ReadInt32((int)(column * TbRow) * 4 + (int)row * 4);
                return result;
            }

            public class LorbefenDBFieldNotFoundException : LorbefenDBException
            {
                public LorbefenDBFieldNotFoundException(string targetName) : base("Field not found:" + targetName) { }
            }
            #endregion
            /// <summary>
            /// Closes the three readers and their view streams. Called by LorbefenDB.Dispose before the
            /// mapping is released.
            /// </summary>
            internal void Close()
            {
                dataIndexReader.Close();
                dataReader.Close();
                fieldCSStructReader.Close();
            }
        }
        public class LorbefenDBTableNotFoundException : LorbefenDBException
        {
            public LorbefenDBTableNotFoundException(string targetName) : base("Table not found:" + targetName) { }
        }
    }
    /// <summary>
    /// Base type for this library's database errors, so callers can catch them all together.
    /// </summary>
    public class LorbefenDBException : Exception
    {
        public LorbefenDBException() : base() { }
        public LorbefenDBException(string message) : base(message) { }
        public LorbefenDBException(string sss, Exception e) : base(sss, e) { }
    }
    /// <summary>
    /// Signals that a file lacks the expected signature.
    /// </summary>
    public class LorbefenDBNotLorbefenDBException : LorbefenDBException
    {
        public LorbefenDBNotLorbefenDBException(string fileName) : base(string.Format("{0} is not ICMDB file", fileName)) { }
    }
}
