// Stand-in for the BLE interface device ("V.Dialogue_BLE_..."), the app's other end. It implements the Android
// stand-in's seam (Android.Bluetooth.IBlePeripheral) and answers the exchanges the app's code sends
// (shared/notes/ble-protocol.md, A-R) from its own state. The state comes from a text file of `key value` lines;
// the host changes it at run time through Set/Apply with the same syntax.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Android.Bluetooth;

namespace VdiDevice
{
    public class Device : IBlePeripheral
    {
        private const string CustomSuffix = "-506f-7765-7265-64627949434d";
        private const int StreamPeriodMs = 150;
        private const int DtcBusyMs = 100;
        private const int AccelTimeId = 5000;
        private const int RunReachedId = 5001;
        private const int ValveStateId = 30;
        private const int FuelCell = 0xCD;

        private static string Custom(string code)
        {
            return "6274" + code + CustomSuffix;
        }

        private static string Sig(string code)
        {
            return "0000" + code + "-0000-1000-8000-00805f9b34fb";
        }

        private static readonly IDictionary<string, string[]> services = BuildServices();

        private static IDictionary<string, string[]> BuildServices()
        {
            Dictionary<string, string[]> all = new Dictionary<string, string[]>();
            for (int s = 0; s <= 9; s++)
            {
                string service = "f" + s + "00";
                all[Custom(service)] = new string[] { Custom("f" + s + "01"), Custom("f" + s + "02") };
            }
            all[Sig("180a")] = new string[] { Sig("2a25"), Sig("2a26"), Sig("2a28") };
            return all;
        }

        private readonly object gate = new object();
        private readonly object sendGate = new object();
        private readonly Stopwatch clock = Stopwatch.StartNew();

        // State (file keys).
        private string name = "V.Dialogue_BLE_0001";
        private string address = "00:11:22:33:44:01";
        private string vin = "";
        private string serial = "";
        private string firmware = "";
        private string software = "";
        private readonly List<int> lvIds = new List<int>();
        private readonly Dictionary<int, float> lvValues = new Dictionary<int, float>();
        private readonly List<int> dtcs = new List<int>();
        private readonly Dictionary<int, float> memory = new Dictionary<int, float>();
        private float run0100Seconds;
        private float run0400Seconds;
        private readonly List<byte> log = new List<byte>();
        private readonly List<byte> gateway = new List<byte>();
        private byte gesture = 0x10;
        private int rssi = -60;
        private bool bluetoothOn = true;
        private bool powerOn = true;
        private bool acceptsConnection = true;

        // Link state (reset on each connection).
        private IBleCentral central;
        private Timer streamTimer;
        private readonly List<int> selectedIds = new List<int>();
        private int runKind;            // 0 none, 1 = 0-100, 2 = 0-400
        private long runStartMs;
        private long dtcReadyAtMs;
        private bool logCountSent;      // the last f501 request was answered with the count

        public static Device Load(string path)
        {
            return Parse(File.ReadAllLines(path));
        }

        public static Device Parse(IEnumerable<string> lines)
        {
            Device device = new Device();
            foreach (string line in lines)
            {
                device.Apply(line);
            }
            return device;
        }

        /// <summary>One `key value` line, as in the state file; blank lines and # comments are skipped.</summary>
        public void Apply(string line)
        {
            string text = line.Trim();
            if (text.Length == 0 || text.StartsWith("#"))
            {
                return;
            }
            int space = text.IndexOfAny(new char[] { ' ', '\t' });
            Set(space < 0 ? text : text.Substring(0, space), space < 0 ? "" : text.Substring(space + 1).Trim());
        }

        public void Set(string key, string value)
        {
            key = key.ToLowerInvariant();
            IBleCentral linked;
            bool dropped;
            byte gestureNow;
            lock (gate)
            {
                linked = central;
                try
                {
                    Change(key, value, value.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
                }
                catch (Exception e) when (!(e is ArgumentException))
                {
                    throw new ArgumentException("bad device line: " + key + " " + value, e);
                }
                dropped = linked != null && central == null;
                gestureNow = gesture;
            }
            if (dropped)
            {
                linked.Dropped();
            }
            else if (linked != null && key == "gesture")
            {
                // ECU-exist check (f900): the same byte as the f701 read, notified when it changes.
                Send(linked, Custom("f901"), One(gestureNow));
            }
        }

        private void Change(string key, string value, string[] parts)
        {
            switch (key)
            {
                case "name": name = value; break;
                case "address": address = value; break;
                case "vin": vin = value; break;
                case "serial": serial = value; break;
                case "firmware": firmware = value; break;
                case "software": software = value; break;
                case "lv": SetLv(ParseInt(parts[0]), ParseFloat(parts[1])); break;
                case "dtc":
                    int code = Convert.ToUInt16(StripHex(parts[0]), 16);
                    if (!dtcs.Contains(code))
                    {
                        dtcs.Add(code);
                    }
                    break;
                case "mem": memory[ParseInt(parts[0]) & 0xFF] = ParseFloat(parts[1]); break;
                case "fuel": memory[FuelCell] = ParseFloat(parts[0]); break;
                case "run0100": run0100Seconds = ParseFloat(parts[0]); break;
                case "run0400": run0400Seconds = ParseFloat(parts[0]); break;
                case "log": log.AddRange(Convert.FromHexString(string.Concat(parts))); break;
                case "gateway": gateway.AddRange(Convert.FromHexString(string.Concat(parts))); break;
                case "gesture": gesture = (byte)ParseInt(parts[0]); break;
                case "rssi": rssi = ParseInt(parts[0]); break;
                case "bluetooth": bluetoothOn = OnOff(parts[0], "on", "off"); break;
                case "power":
                    powerOn = OnOff(parts[0], "on", "off");
                    if (!powerOn)
                    {
                        StopLink();
                    }
                    break;
                case "connect": acceptsConnection = OnOff(parts[0], "ok", "never"); break;
                default: throw new ArgumentException("unknown device key: " + key);
            }
        }

        /// <summary>The phone's Bluetooth switch (file key `bluetooth`), for the Android stand-in's adapter.</summary>
        public bool BluetoothOn
        {
            get { lock (gate) { return bluetoothOn; } }
        }

        #region IBlePeripheral

        public string Name
        {
            get { lock (gate) { return name; } }
        }

        public string Address
        {
            get { lock (gate) { return address; } }
        }

        public bool PoweredOn
        {
            get { lock (gate) { return powerOn; } }
        }

        public bool AcceptsConnection
        {
            get { lock (gate) { return acceptsConnection; } }
        }

        /// <summary>
        /// A fixed number from the rssi key, unchanged until set again; a real signal strength is
        /// measured by the receiving phone and varies between readings.
        /// </summary>
        public int Rssi
        {
            get { lock (gate) { return rssi; } }
        }

        public IDictionary<string, string[]> Services
        {
            get { return services; }
        }

        public void Connect(IBleCentral central)
        {
            lock (gate)
            {
                StopLink();
                this.central = central;
                streamTimer = new Timer(_ => StreamTick(), null, StreamPeriodMs, StreamPeriodMs);
            }
        }

        public void Disconnect()
        {
            lock (gate)
            {
                StopLink();
            }
        }

        public byte[] Read(string characteristicUuid)
        {
            lock (gate)
            {
                string uuid = characteristicUuid.ToLowerInvariant();
                if (uuid == Sig("2a25")) return Encoding.UTF8.GetBytes(serial);
                if (uuid == Sig("2a26")) return Encoding.UTF8.GetBytes(firmware);
                if (uuid == Sig("2a28")) return Encoding.UTF8.GetBytes(software);
                if (uuid == Custom("f701")) return new byte[] { gesture };
                return null;
            }
        }

        public void Write(string characteristicUuid, byte[] value)
        {
            string uuid = characteristicUuid.ToLowerInvariant();
            if (!uuid.EndsWith(CustomSuffix) || value == null || value.Length == 0)
            {
                return;
            }
            string code = uuid.Substring(4, 4);
            List<byte[]> replies;
            IBleCentral to;
            lock (gate)
            {
                to = central;
                replies = Answer(code, value);
            }
            // Each write characteristic fxx1 is answered on its listen characteristic fxx2.
            Send(to, Custom(code.Substring(0, 3) + "2"), replies);
        }

        #endregion

        private List<byte[]> Answer(string code, byte[] v)
        {
            switch (code)
            {
                case "f001": return LvIdList(v);
                case "f101": SelectLiveData(v); return LiveValues(true);
                case "f201": return Info(v);
                case "f301": return One(Setting(v) ? (byte)0x01 : (byte)0x00);
                case "f401": return DtcRead(v);
                case "f501": return LogRead(v);
                case "f601": return Memory(v);
                case "f801": return Gateway(v);
                default: return new List<byte[]>(); // f702 test present, f902: accepted, no reply
            }
        }

        // C: 00 -> number of blocks; n -> block n (1-based) of up to 10 BE u16 ids.
        private List<byte[]> LvIdList(byte[] v)
        {
            List<byte[]> blocks = Blocks(lvIds.SelectMany(U16).ToArray(), 1);
            return Indexed(v.Length == 1 ? v[0] : -1, blocks);
        }

        // D/E: BE u16 ids append to the table (0xFFFF and repeats skipped, like the app's unpacker); FF FF clears it.
        private void SelectLiveData(byte[] v)
        {
            if (v.Length == 2 && v[0] == 0xFF && v[1] == 0xFF)
            {
                selectedIds.Clear();
                return;
            }
            for (int at = 0; at + 1 < v.Length; at += 2)
            {
                int id = (v[at] << 8) | v[at + 1];
                if (id != 0xFFFF && !selectedIds.Contains(id))
                {
                    selectedIds.Add(id);
                }
            }
        }

        // u16 BE mask (bit i = i-th id of the table) + one BE float per set bit, at most 4 values per notification.
        private List<byte[]> LiveValues(bool answerEmpty)
        {
            List<byte[]> packets = new List<byte[]>();
            List<byte> values = new List<byte>();
            int mask = 0;
            for (int i = 0; i < selectedIds.Count && i < 16; i++)
            {
                float value;
                if (!TryValue(selectedIds[i], out value))
                {
                    continue;
                }
                mask |= 1 << i;
                values.AddRange(F32(value, true));
                if (values.Count == 16)
                {
                    packets.Add(U16(mask).Concat(values).ToArray());
                    values.Clear();
                    mask = 0;
                }
            }
            if (values.Count > 0 || (packets.Count == 0 && answerEmpty))
            {
                packets.Add(U16(mask).Concat(values).ToArray());
            }
            return packets;
        }

        // 5000: ms since the run's start (held at the configured time once reached); 5001: 0, then 1 once reached.
        private bool TryValue(int id, out float value)
        {
            // A run here ends by the clock alone, not by the car's speed as a real 0-100 or 0-400
            // run would. With run0100 at 4.5 and a 0-100 run started, 5000 counts the elapsed
            // milliseconds up to 4500 and then holds 4500, while 5001 turns from 0 to 1. With no
            // run started, both read 0. With a run started but its time at 0, 5000 keeps counting
            // and 5001 stays 0.
            if (id == AccelTimeId || id == RunReachedId)
            {
                float targetMs = (runKind == 1 ? run0100Seconds : runKind == 2 ? run0400Seconds : 0f) * 1000f;
                long elapsed = runKind == 0 ? 0 : clock.ElapsedMilliseconds - runStartMs;
                bool reached = targetMs > 0 && elapsed >= targetMs;
                value = id == AccelTimeId ? (reached ? targetMs : elapsed) : (reached ? 1f : 0f);
                return true;
            }
            return lvValues.TryGetValue(id, out value);
        }

        // B: 0F 3F -> VIN (ASCII); 0F 3D -> fuel used (millilitres, BE float).
        private List<byte[]> Info(byte[] v)
        {
            if (v.Length == 2 && v[0] == 0x0F && v[1] == 0x3F && vin.Length > 0)
            {
                return One(Encoding.ASCII.GetBytes(vin));
            }
            if (v.Length == 2 && v[0] == 0x0F && v[1] == 0x3D)
            {
                return One(F32(Cell(FuelCell), true));
            }
            return new List<byte[]>();
        }

        // A, F (19 FF), G, H, I, J: true = accepted (reply 01).
        private bool Setting(byte[] v)
        {
            if (Is(v, 0x10, 0x01, 0xAA, 0x55))
            {
                return true;
            }
            if (Is(v, 0x19, 0xFF))
            {
                dtcReadyAtMs = clock.ElapsedMilliseconds + DtcBusyMs;
                return true;
            }
            if (Is(v, 0x14, 0xFF))
            {
                dtcs.Clear();
                return true;
            }
            if (v.Length == 3 && v[0] == 0x30 && v[1] == 0x10)
            {
                SetLv(ValveStateId, v[2]);
                return true;
            }
            if (v.Length == 4 && v[0] == 0x30 && v[1] == 0x20 && (v[2] == 1 || v[2] == 2) && v[3] <= 1)
            {
                runKind = v[3] == 1 ? v[2] : 0;
                runStartMs = clock.ElapsedMilliseconds;
                return true;
            }
            if (Is(v, 0x31, 0x01, 0xFF, 0x00))
            {
                log.Clear();
                logCountSent = false;
                return true;
            }
            return false;
        }

        // F: 00 -> FF while the read started by 19 FF runs, then the number of blocks; n -> block n of up to 10 BE u16 codes.
        private List<byte[]> DtcRead(byte[] v)
        {
            if (v.Length == 1 && v[0] == 0 && clock.ElapsedMilliseconds < dtcReadyAtMs)
            {
                return One(0xFF);
            }
            return Indexed(v.Length == 1 ? v[0] : -1, Blocks(dtcs.SelectMany(U16).ToArray(), 1));
        }

        // N: 00 00 -> 2-byte count (the app adds the two bytes); then 00 i -> block i (0-based). Block 0 is asked with
        // 00 00 again, so 00 00 right after the count is block 0. Blocks are never 2 bytes long.
        private List<byte[]> LogRead(byte[] v)
        {
            if (v.Length != 2)
            {
                return new List<byte[]>();
            }
            List<byte[]> blocks = Blocks(log.ToArray(), 2);
            int index = (v[0] << 8) | v[1];
            bool countSent = logCountSent;
            logCountSent = false;
            if (index == 0 && !countSent)
            {
                logCountSent = blocks.Count > 0;
                int n = Math.Min(blocks.Count, 510);
                return One((byte)Math.Max(0, n - 255), (byte)Math.Min(n, 255));
            }
            return index < blocks.Count ? One(blocks[index]) : new List<byte[]>();
        }

        // L: 22 id.. -> 62 + one float per id (little-endian, as BLEWrapper reads it); M: 3B (id f32-BE).. -> 7B.
        private List<byte[]> Memory(byte[] v)
        {
            if (v[0] == 0x22 && v.Length >= 2)
            {
                List<byte> reply = new List<byte> { 0x62 };
                foreach (byte id in v.Skip(1).Take(4))
                {
                    reply.AddRange(F32(Cell(id), false));
                }
                return One(reply.ToArray());
            }
            if (v[0] == 0x3B)
            {
                for (int at = 1; at + 5 <= v.Length; at += 5)
                {
                    memory[v[at]] = BinaryPrimitives.ReadSingleBigEndian(new ReadOnlySpan<byte>(v, at + 1, 4));
                }
                return One(0x7B);
            }
            return new List<byte[]>();
        }

        // Q: 81 04 03 E8 -> AA (00 without gateway bytes); then 00 -> number of blocks; n -> block n.
        private List<byte[]> Gateway(byte[] v)
        {
            if (Is(v, 0x81, 0x04, 0x03, 0xE8))
            {
                return One(gateway.Count > 0 ? (byte)0xAA : (byte)0x00);
            }
            return Indexed(v.Length == 1 ? v[0] : -1, Blocks(gateway.ToArray(), 1));
        }

        private void StreamTick()
        {
            List<byte[]> packets;
            IBleCentral to;
            lock (gate)
            {
                to = central;
                if (to == null)
                {
                    return;
                }
                packets = LiveValues(false);
            }
            Send(to, Custom("f102"), packets);
        }

        private void StopLink()
        {
            if (streamTimer != null)
            {
                streamTimer.Dispose();
                streamTimer = null;
            }
            central = null;
            selectedIds.Clear();
            runKind = 0;
            dtcReadyAtMs = 0;
            logCountSent = false;
        }

        /// <summary>
        /// Packets go out to the linked central without it enabling notifications first; in GATT a
        /// server notifies only clients that have switched notifications on in the characteristic's
        /// Client Characteristic Configuration descriptor.
        /// </summary>
        private void Send(IBleCentral to, string characteristicUuid, List<byte[]> packets)
        {
            if (to == null)
            {
                return;
            }
            lock (sendGate)
            {
                foreach (byte[] packet in packets)
                {
                    to.Notify(characteristicUuid, packet);
                }
            }
        }

        private void SetLv(int id, float value)
        {
            if (!lvIds.Contains(id))
            {
                lvIds.Add(id);
            }
            lvValues[id] = value;
        }

        private float Cell(int id)
        {
            float value;
            return memory.TryGetValue(id, out value) ? value : 0f;
        }

        // 00 -> block count; n (1-based) -> block n; anything else: no reply.
        private static List<byte[]> Indexed(int request, List<byte[]> blocks)
        {
            if (request == 0)
            {
                return One((byte)blocks.Count);
            }
            return request > 0 && request <= blocks.Count ? One(blocks[request - 1]) : new List<byte[]>();
        }

        // Splits into blocks of at most 20 bytes, none of length `avoid` (a length the app takes for a count).
        private static List<byte[]> Blocks(byte[] data, int avoid)
        {
            int size = 20;
            while (size > 1 && data.Length % size == avoid)
            {
                size--;
            }
            List<byte[]> blocks = new List<byte[]>();
            for (int at = 0; at < data.Length; at += size)
            {
                blocks.Add(data.Skip(at).Take(size).ToArray());
            }
            return blocks;
        }

        private static List<byte[]> One(params byte[] packet)
        {
            return new List<byte[]> { packet };
        }

        private static bool Is(byte[] v, params byte[] command)
        {
            return v.SequenceEqual(command);
        }

        private static byte[] U16(int value)
        {
            return new byte[] { (byte)(value >> 8), (byte)value };
        }

        private static byte[] F32(float value, bool bigEndian)
        {
            byte[] bytes = new byte[4];
            if (bigEndian)
            {
                BinaryPrimitives.WriteSingleBigEndian(bytes, value);
            }
            else
            {
                BinaryPrimitives.WriteSingleLittleEndian(bytes, value);
            }
            return bytes;
        }

        private static string StripHex(string text)
        {
            return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? text.Substring(2) : text;
        }

        private static int ParseInt(string text)
        {
            return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? Convert.ToInt32(text.Substring(2), 16)
                : int.Parse(text, CultureInfo.InvariantCulture);
        }

        private static float ParseFloat(string text)
        {
            return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static bool OnOff(string text, string yes, string no)
        {
            if (text == yes || text == no)
            {
                return text == yes;
            }
            throw new ArgumentException("expected " + yes + " or " + no + ": " + text);
        }
    }
}
