/*
 * Tests the library pieces directly against the asset files copied beside the test binary. The
 * pieces covered are the table database, the live-data, icon and VIN helpers, the DTC unpacker,
 * the live-data packet unpacker, the big-endian buffer writer and reader, and the VDI memory
 * commands. Each test opens the asset as a new stream and passes its own second path string. The
 * static constructor registers the code-page encodings before any test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CaldaRel.Data;
using CaldaRel.Data.Unpacker;
using CaldaRel.Database;
using CaldaRel.Database.LorbefenDBHelper;
using SyviTec.Communication.BLE;
using Xunit;

// CaldaRel's jobs, run on the app's asset databases (TheUI/Assets/LorbefenDB).
public class CaldaRelTests
{
    /// <summary>
    /// A static constructor runs once, before the first test in the class, so the extra code-page
    /// encodings are available before any database is opened.
    /// </summary>
    static CaldaRelTests()
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    // Opens an asset as the app does (a stream); each test uses its own pool key.
    private static Stream Asset(string name)
    {
        // The path is relative to AppContext.BaseDirectory, so the assets must sit in a LorbefenDB
        // folder in the test output; the caller owns the returned stream.
        return File.OpenRead(Path.Combine(AppContext.BaseDirectory, "LorbefenDB", name));
    }

    private static byte[] BigEndian(params short[] values)
    {
        // Each short becomes two bytes, high byte first; for example BigEndian(2, 13) gives {0, 2,
        // 0, 13}.
        return values.SelectMany(v => new[] { (byte)(v >> 8), (byte)v }).ToArray();
    }

    [Fact]
    public void DatabaseFindsRowsByExactMatchAndPrefix()
    {
        LorbefenDB db = LorbefenDB.OpenLorbefenDB(Asset("DTC.dat"), "test/DTC.dat");
        LorbefenDB.Table table = db.GetTableByName("Diagnostic Code");
        uint code = table.GetFeildIndexByName("Diagnosis codes");

        // Match needs the whole field to equal "0171", so exactly one row is expected.
        uint[] match = table.SearchField("0171", code, LorbefenDB.SearchMode.Match, Encoding.Unicode).ToArray();
        Assert.Single(match);
        Assert.Equal("System Too Lean (Bank 1)", table.GetItemAt(match[0], table.GetFeildIndexByName("DTC name"), Encoding.Unicode));

        uint[] prefix = table.SearchField("017", code, LorbefenDB.SearchMode.StartWith, Encoding.Unicode).ToArray();
        // Range(170, 10) yields 170 to 179, and prefixing "0" gives "0170" to "0179"; the prefix
        // search must return exactly these rows, in this order.
        Assert.Equal(Enumerable.Range(170, 10).Select(n => "0" + n), prefix.Select(r => table.GetItemAt(r, code, Encoding.Unicode)));
        db.Dispose();

        // A stream of 1024 zero bytes is not accepted as a database and must raise this specific
        // exception type.
        Assert.Throws<LorbefenDBNotLorbefenDBException>(() => LorbefenDB.OpenLorbefenDB(new MemoryStream(new byte[1024]), "test/none.dat"));
    }

    [Fact]
    public void LiveDataCatalogueGivesNamesUnitsDecimalsAndPatternText()
    {
        DmLorbefenDBHelper dm = new DmLorbefenDBHelper(Asset("DM.dat"), "test/DM.dat", "USA", Encoding.Unicode);

        Assert.Equal("Engine speed", dm.DmValues[2].Name);
        Assert.Equal("rpm", dm.DmValues[2].Unit);
        Assert.Equal(2u, dm.DmValues[66].NumberOfDecimals);
        Assert.Equal("V", dm.DmValues[66].Unit);
        Assert.Equal("AUTO1", dm.DmValues[30].PatternDisplay[3]);
        // The value 6 has no pattern entry, so the lookup returns -1 instead of an index.
        Assert.Equal(-1, dm.DmValues[30].ConvertValueToPatternDisplayID(6));
        // "$00:NO,$01~$FF:YES": a value inside the range shows the range's text.
        DmData reached = dm.DmValues[5001];
        Assert.Equal("YES", reached.PatternDisplay[reached.ConvertValueToPatternDisplayID(2)]);
        // The 15 readiness ids match the list that DtcTests streams: 103 to 113 and 10000 to
        // 10003.
        Assert.Equal(15, dm.ReadinessValues.Count);
        Assert.True(dm.ReadinessValues.ContainsKey(103) && dm.ReadinessValues.ContainsKey(10003));
    }

    [Fact]
    public void LiveDataIconsListTheirIds()
    {
        DmIconLorbefenDBHelper icons = new DmIconLorbefenDBHelper(Asset("DM_ICON.dat"), "test/DM_ICON.dat", "USA", Encoding.Unicode);

        Assert.Equal(new uint[] { 2 }, icons.GetLvIconIdList(LiveDataIconItemNames.RPM));
        // The expected ids are 13 then 1, so the order is as returned, not sorted.
        Assert.Equal(new uint[] { 13, 1 }, icons.GetLvIconIdList(LiveDataIconItemNames.SPEED));
    }

    [Fact]
    public void VinDecodesToBrandAndArea()
    {
        VinLorbefenDBHelper vinDb = new VinLorbefenDBHelper(Asset("VIN.dat"), "test/VIN.dat", "USA", Encoding.Unicode);

        VINDecoder decoder = new VINDecoder("JYARN23E0XA000123");
        Assert.Equal("Yamaha", vinDb.GetManufacture(decoder.VIN.WMI));
        Assert.Equal("Japan", vinDb.GetArea(decoder.VIN.WMI));
        Assert.Equal("Yamaha", decoder.Manufacturer);
        // Assert.Throws needs the exact type, so the leading space must raise Exception itself,
        // not a subclass.
        Assert.Throws<Exception>(() => new VINDecoder(" JYARN23E0XA000123"));
    }

    [Fact]
    public void DtcBytesAreLookedUpAndNoneGivesNoDtc()
    {
        DtcDataUnpacker dtc = new DtcDataUnpacker(Asset("DTC.dat"), "test/DTC-unpack.dat", "USA", Encoding.Unicode);

        // The first array holds two 2-byte codes, 0x0301 and 0x0171; the all-zero second array
        // adds no entry.
        Assert.True(dtc.Unpack(new List<byte[]> { new byte[] { 0x03, 0x01, 0x01, 0x71 }, new byte[] { 0x00, 0x00 } }, 0, ""));
        Assert.Equal(new[] { 0x0301, 0x0171 }, dtc.ValuesMap.Keys);
        Assert.Equal("P0301", dtc.ValuesMap[0x0301].DtcCodeForDisplay);
        Assert.Equal("Cylinder 1 Misfire Detected", dtc.ValuesMap[0x0301].DtcName);

        // Clear runs before each later Unpack so that each assertion sees only that call's
        // results.
        dtc.Clear();
        dtc.Unpack(new List<byte[]>(), 0, "");
        Assert.Equal("No DTC", Assert.Single(dtc.Values).DtcCodeForDisplay);

        // Keihin's 3-byte blocks: an empty block is passed over whole.
        dtc.Clear();
        // With block size 3, the first block is all zero; the second block's first two bytes, 0x03
        // and 0x01, give the single key 0x0301.
        Assert.True(dtc.Unpack(new byte[] { 0x00, 0x00, 0x00, 0x03, 0x01, 0x00 }, 3, 0, 2));
        Assert.Equal(new[] { 0x0301 }, dtc.ValuesMap.Keys);
    }

    [Fact]
    public void LiveDataPacketUnpacksIntoValuesById()
    {
        // The same DM.dat asset is opened under a path string different from the earlier test's.
        DmLorbefenDBHelper dm = new DmLorbefenDBHelper(Asset("DM.dat"), "test/DM-lv.dat", "USA", Encoding.Unicode);
        BleVdiDataUnpacker lv = new BleVdiDataUnpacker(dm);

        lv.Add(BigEndian(2, 13, 5, 999));
        // Id 999 was passed to Add but does not appear among the values.
        Assert.Equal(new[] { 2, 13, 5 }, lv.AllDmIDValues.Values);
        // The order given here is the order the mask bits refer to: bit 0 is id 2, bit 1 is id 13
        // and bit 2 is id 5.
        lv.Setting(BigEndian(2, 13, 5));
        // mask 0x0005: ids 2 and 5, then their floats big-endian
        byte[] packet = { 0x00, 0x05, 0x45, 0x5A, 0xC0, 0x00, 0x42, 0xB4, 0x00, 0x00 };
        // Ten bytes are the 2-byte mask plus one 4-byte float for each of the two set bits;
        // 0x455AC000 reads as 3500 and 0x42B40000 reads as 90.
        Assert.True(lv.Unpack(packet));
        Assert.Equal(3500f, lv.Values[2]);
        Assert.Equal(90f, lv.Values[5]);
        // Bit 1 of 0x0005 is clear, so id 13 gets no entry.
        Assert.False(lv.Values.ContainsKey(13));

        // The next page sends its own ids; the gauges offered are those being sent.
        lv.ClearLVData();
        lv.Setting(BigEndian(13));
        // After ClearLVData, only the ids from the latest Setting are offered.
        Assert.Equal(new uint[] { 13 }, lv.CurrentLvDatasForGauge.Select(d => d.ID));
    }

    [Fact]
    public void BigEndianArraysAreReversedInTheirSliceAndReadBack()
    {
        byte[] bytes = { 1, 2, 3, 4 };
        char[] chars = { 'a', 'b', 'c', 'd' };
        MemoryStream ms = new MemoryStream();
        ByteBufferWriter writer = new ByteBufferWriter(ms, ByteOrder.BIG_ENDIAN);
        writer.Write(bytes);
        writer.Write(chars, 1, 2);
        writer.Write(bytes, 1, 2);
        writer.Write(1m);
        // In big-endian mode each array slice is written reversed. "bc" becomes 'c','b', bytes 2
        // and 3 become 3,2, and the decimal 1 takes 16 bytes: 15 zeros and then 1.
        Assert.Equal(new byte[] { 4, 3, 2, 1, (byte)'c', (byte)'b', 3, 2 }.Concat(new byte[15]).Append((byte)1), ms.ToArray());
        // The writer must not reverse the caller's arrays in place.
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, bytes);
        Assert.Equal("abcd", new string(chars));

        ByteBufferReader reader = new ByteBufferReader(ms.ToArray(), ByteOrder.BIG_ENDIAN);
        byte[] readBytes = { 9, 9, 9, 9, 9, 9 };
        char[] readChars = { 'x', 'y', 'z' };
        Assert.Equal(4, reader.Read(readBytes, 1, 4));
        Assert.Equal(2, reader.Read(readChars, 0, 2));
        // Reading reverses again, so offset 1, count 4 restores 1,2,3,4 and leaves the outer 9s
        // untouched.
        Assert.Equal(new byte[] { 9, 1, 2, 3, 4, 9 }, readBytes);
        Assert.Equal("bcz", new string(readChars));
    }

    [Fact]
    public void VdiCommandBuildsMemoryReadAndWrite()
    {
        LinkedHashMap<int, float> cells = new LinkedHashMap<int, float>();
        cells.Add(0xCB, 1234.5f);
        cells.Add(0x01, 3000f);
        // Insertion order is kept, so 0xCB comes first. The command is 0x3B, then for each cell a
        // one-byte key followed by its big-endian float: 1234.5f is 44 9A 50 00 and 3000f is 45 3B
        // 80 00.
        Assert.Equal(new byte[] { 0x3B, 0xCB, 0x44, 0x9A, 0x50, 0x00, 0x01, 0x45, 0x3B, 0x80, 0x00 }, VdiCommand.SettingWriteMemoryCommand(cells));
        // The read command is 0x22 followed by each address as one byte, in list order.
        Assert.Equal(new byte[] { 0x22, 0x01, 0xC8 }, VdiCommand.SettingReadMemoryCommand(new List<int> { 0x01, 0xC8 }));
    }
}
