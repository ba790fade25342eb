/*
 * Plain value holders for communication settings: timing, baud, CAN and KWP identifiers, flow
 * control, checksum flags and system naming. Most of them only copy their constructor arguments
 * into public fields, so callers can also change them afterwards. The file also defines
 * LinkedQueue, a FIFO queue that additionally allows insertion at the head and removal of
 * arbitrary items.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace CaldaRel {
    #region StructsAndClasses展開用

    public struct ATP {
        /// <summary>
        /// This constructor fills the timing fields from its arguments but always zeroes p2Min,
        /// tester and fcTime.
        /// </summary>
        public ATP(ushort w1, ushort w2, ushort w3, ushort w4Max, ushort w4Min, ushort p2Max, ushort p3Max, ushort p3Min, byte p4, bool byTimer, ushort timeOut) {
            this.w1 = w1;
            this.w2 = w2;
            this.w3 = w3;
            this.w4Max = w4Max;
            this.w4Min = w4Min;
            this.p2Max = p2Max;
            this.p2Min = 0;
            this.p3Max = p3Max;
            this.p3Min = p3Min;

            this.p4 = p4;
            this.byTimer = byTimer;
            this.timeOut = timeOut;

            this.tester = 0;
            this.fcTime = 0;
        }

        /// <summary>
        /// Only p2Max, p3Min, timeOut, tester and fcTime come from the arguments; every other field
        /// is set to zero or false.
        /// </summary>
        public ATP(ushort p2Max, ushort p3Min, ushort timeOut, ushort tester, ushort fcTime) {
            this.w1 = 0;
            this.w2 = 0;
            this.w3 = 0;
            this.w4Max = 0;
            this.w4Min = 0;
            this.p2Max = p2Max;
            this.p2Min = 0;
            this.p3Max = 0;
            this.p3Min = p3Min;
            this.p4 = 0;
            this.byTimer = false;
            this.timeOut = timeOut;
            this.tester = tester;
            this.fcTime = fcTime;
        }

        public ushort w1;
        public ushort w2;
        public ushort w3;

        public ushort w4Max;
        public ushort w4Min;
        public ushort p2Max;
        public ushort p2Min;
        public ushort p3Max;
        public ushort p3Min;
        public ushort timeOut;

        /// <remarks>
        /// KWP71
        /// </remarks>
        public ushort tester;

        /// <remarks>
        /// KWP71
        /// </remarks>
        public ushort fcTime;


        public byte p4;
        public bool byTimer;
    }

    public struct BaudSet {
        public BaudSet(uint baudRate, bool autoBaudOn) {
            this.baudRate = baudRate;
            this.autoBaudOn = autoBaudOn;
        }

        public uint baudRate;
        public bool autoBaudOn;
    }

    public class CanId {
        /// <summary>
        /// The receive id is the first parameter, ahead of the send id, which is the reverse of the
        /// order in which the fields are declared.
        /// </summary>
        public CanId(uint recId, uint sendId) {
            this.sendId = sendId;
            this.recId = recId;
        }

        public uint sendId;

        public uint recId;
    }

    public struct CanMessageSet {
        public CanMessageSet(CanType canType, Head head, InsertByte insertByte, AddSpase addSpase, byte bs, byte st, byte tSubID) {
            this.canType = canType;
            this.head = head;
            this.insertByte = insertByte;
            this.addSpase = addSpase;
            this.bs = bs;
            this.st = st;
            this.tSubID = tSubID;
        }

        public CanType canType;
        public Head head;
        public InsertByte insertByte;
        public AddSpase addSpase;

        public byte bs;
        public byte st;
        public byte tSubID;
    }

    public struct CanSet {
        public CanSet(Head head, InsertByte fillWord) {
            this.head = head;
            this.fillWord = fillWord;
        }

        public Head head;
        public InsertByte fillWord;
    }

    /// <summary>
    /// 2018.4.16 アセンブリ、VB6版を元に作成
    /// </summary>
    public struct CommType {
        public byte phaseType;
        public byte busType;

        public override string ToString() {
            return "paseType=\"" + phaseType + "\" bus type=\"" + busType + "\" ";
        }
    }

    public struct Ecu {
        public Ecu(string name, string id) {
            this.name = name;
            this.id = id;
        }

        public string name;
        public string id;
    }

    public struct FlowControl {
        public FlowControl(byte flt, byte bs, byte st) {
            this.flt = flt;
            this.bs = bs;
            this.st = st;
        }

        /// <summary>
        /// flow Contorl Type (only be 3 or  )
        /// </summary>
        public byte flt;

        public byte bs;

        public byte st;
    }

    /// <summary>
    /// KWP CAN ID SET
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct KCIdset {
        /// <summary>
        /// Each constructor sets exactly one of the two references and nulls the other, so readers
        /// tell the kind of id by which field is non-null.
        /// </summary>
        public KCIdset(KwpId kwpId) {
            this.CanId = null;
            this.KwpId = kwpId;
        }

        public KCIdset(CanId canId) {
            this.KwpId = null;
            this.CanId = canId;
        }

        [FieldOffset(0)]
        public readonly KwpId KwpId;

        [FieldOffset(8)]
        public readonly CanId CanId;
    }

    /// <remarks>
    /// KWPからCANにもKCIdSetから変更
    /// </remarks>
    public class IdSet {
        /// <summary>
        /// As with KCIdset, exactly one of kwpId or canId is non-null after construction.
        /// </summary>
        public IdSet(KwpId kwpId) {
            this.kwpId = kwpId;
            this.canId = null;
        }

        public IdSet(CanId canId) {
            this.canId = canId;
            this.kwpId = null;
        }

        public readonly KwpId kwpId;

        public readonly CanId canId;
    }

    public class KwpId {
        public KwpId(byte ecuId, byte sid) {
            this.ecuId = ecuId;
            this.sid = sid;
        }

        public byte ecuId;
        public byte sid;
    }

    public struct Neg7fSet {
        /// <summary>
        /// The int arguments are narrowed to byte, which keeps only the low 8 bits: 300 becomes 44
        /// (300 - 256).
        /// </summary>
        public Neg7fSet(int index, int s, int w, int index2, int t) {
            this.index = (byte)index;
            this.s = (byte)s;
            this.w = (byte)w;
            this.index2 = (byte)index2;
            this.t = (byte)t;
        }

        public byte index;

        public byte s;

        public byte w;

        public byte index2;

        public byte t;
    }

    public struct ScrSet {
        /// <summary>
        /// 1Byte:CkaSum使用時は7bit を0に、XOR使用時は全部ビットを1に
        /// </summary>
        public bool if8bit;

        /// <summary>
        /// Parity使用時に有効
        /// </summary>
        public bool ifOdd;

        /// <summary>
        /// パリティに使用するか
        /// </summary>
        public bool ifParityEnable;

        public ScrSet(bool if8bit, bool ifOdd, bool ifParityEnable) {
            this.if8bit = if8bit;
            this.ifOdd = ifOdd;
            this.ifParityEnable = ifParityEnable;
        }

        /// <summary>
        /// The three flags are distinct single bits, so they can be combined: FLAG_ODD |
        /// FLAG_PARITY_ENABLE gives 0xC0. The struct itself does not apply them to its bool fields.
        /// </summary>
        public const byte FLAG_8BIT = 0x10;

        public const byte FLAG_ODD = 0x40;

        public const byte FLAG_PARITY_ENABLE = 0x80;
    }

    /// <summary>
    /// 2018.4.16  change to struct
    /// </summary>
    public struct SysName {
        public SysName(int systemType, int displayOrder) {
            this.systemType = systemType;
            this.displayOrder = displayOrder;
        }

        public int systemType;
        public int displayOrder;
    }

    /// <remarks>
    /// KWPからCANにも使えるように改造
    /// </remarks>
    public class TgtSrcSet {
        public TgtSrcSet(byte tgt, byte src, KwpMode kwpMode) {
            this.tgt = tgt;
            this.src = src;
            this.kwpMode = kwpMode;
        }

        /// <summary>
        /// This overload leaves kwpMode at its default value.
        /// </summary>
        public TgtSrcSet(byte tgt, byte src) {
            this.tgt = tgt;
            this.src = src;
        }

        public byte tgt;
        public byte src;
        public KwpMode kwpMode;
    }

    #endregion

    /// <summary>
    /// A FIFO queue built on a LinkedList. Enqueue adds at the tail and Dequeue or Peek read the
    /// head, while EnqueueAtFront and Remove allow changes out of FIFO order.
    /// </summary>
    public class LinkedQueue<T> {
        private LinkedList<T> queue = new LinkedList<T>();

        public void Clear() {
            queue.Clear();
        }

        /// <summary>
        /// A linear search through the list.
        /// </summary>
        public bool Contains(T item) {
            return queue.Contains(item);
        }

        public int Count {
            get {
                return queue.Count;
            }
        }

        /// <summary>
        /// On an empty queue, First is null, so Dequeue throws a NullReferenceException instead of
        /// returning a default value. Check Empty first.
        /// </summary>
        public T Dequeue() {
            T item = queue.First.Value;
            queue.RemoveFirst();
            return item;
        }

        public void Enqueue(T item) {
            queue.AddLast(item);
        }

        /// <summary>
        /// Like Dequeue, this throws on an empty queue because First is null.
        /// </summary>
        public T Peek() {
            return queue.First.Value;
        }

        public bool Empty { get { return queue.Count == 0; } }

        /// <summary>
        /// The item becomes the next one returned by Peek or Dequeue.
        /// </summary>
        public void EnqueueAtFront(T item) {
            queue.AddFirst(item);
        }


        /// <summary>
        /// Removes only the first occurrence; an item that is not present is ignored.
        /// </summary>
        public void Remove(T item) {
            queue.Remove(item);
        }
    }
}
