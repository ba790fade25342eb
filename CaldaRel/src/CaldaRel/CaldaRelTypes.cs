/*
 * Declares the shared enums and one struct of the CaldaRel namespace: language choices, CAN and
 * KWP bus speeds and header forms, DTC and data decoding kinds, hardware and interface variants,
 * and diagnostic modes. There is no logic here. Other code stores, compares and casts these
 * values, so the explicit numbers are what must stay fixed; reordering members whose numbers are
 * implicit would change them.
 */
namespace CaldaRel
{
    public enum AddSpase
    {
        AddByte = 0,
        NoAdd = 1,
    }

    /// <summary>
    /// Both language enums number their 14 members 0 to 13 in the same order, so a cast by value
    /// pairs EN with English and CN with Chinese_Simplified; an insertion in one breaks that
    /// pairing.
    /// </summary>
    public enum AppLanguage
    {
        EN = 0,
        CH = 1,
        JP = 2,
        DE = 3,
        FR = 4,
        PT = 5,
        DK = 6,
        IT = 7,
        ES = 8,
        TR = 9,
        SE = 10,
        CN = 11,
        VN = 12,
        RU = 13,
    }

    public enum BaudCan
    {
        _500K = 0,
        _250K = 1,
        _125K = 2,
        _100K = 3,
    }

    /// <summary>
    /// The numbers follow no speed order (_10K4 is 0, _115K is 15), so comparing two values says
    /// nothing about which rate is faster.
    /// </summary>
    public enum BaudKwp
    {
        _10K4 = 0,
        _9K6 = 1,
        _2K4 = 2,
        _1K2 = 3,
        _15K6 = 4,
        _2K = 5,
        _8K = 6,
        _1K = 7,
        _4K8 = 8,
        _600 = 9,
        _122 = 10,
        _60 = 11,
        _19K2 = 12,
        _38K4 = 13,
        _57K6 = 14,
        _115K = 15,
    }

    /// <summary>
    /// SendData is an array and so a reference: copying this struct shares one buffer between the
    /// copies, and a default instance holds null.
    /// </summary>
    public struct CanIdSet
    {
        public CanId CanId;
        public byte[] SendData;
    }

    public enum CanStatus
    {
        Normal = 0,
        CAN_Hi = 1,
        CAN_Lo = 2,
    }

    public enum CanType
    {
        NoSubId = 0,
        SubId = 1,
    }

    public enum CommStatus
    {
        NoSystem = 0,
        SysOk = 1,
        DtcError = 2,
        SysOkwDtc = 3,
    }

    public enum ConditionType
    {
        NotLessThan = 0,
        LessThan = 1,
        NotGreaterThan = 2,
        GreaterThan = 3,
        NotEquals = 4,
        Equals = 5,
        Range = 6,
    }

    public enum DTCType
    {
        Current = 0,
        History = 1,
        Pendding = 2,
    }

    /// <summary>
    /// Numbered 0 to 16 with no gaps.
    /// </summary>
    public enum DataType
    {
        EcuInfo = 0,
        OnOrOff = 1,
        Formula = 2,
        HexToHexString = 3,
        Ascii = 4,
        P_Code = 5,
        none2 = 6,
        ReciprocalLSB = 7,
        FormulaInRange = 8,
        RangeWithoutMask = 9,
        HexToBCD = 10,
        String = 11,
        none3 = 12,
        FormulaAndText = 13,
        MaskThenPattern = 14,
        BCDandASCII = 15,
        Special = 16,
    }

    public enum DiagnosisMode
    {
        Diagnosis = 0,
        HistoryRecord = 1,
        SoftwareLearning = 2,
        OBDTrace = 3,
    }

    public enum DrivePanelPattern
    {
        A = 0,
        B = 1,
        D = 2,
        H = 3,
        I = 4,
        Z = 5,
    }

    public enum ExceptionHandlingCategory
    {
        None = 0,
        Update = 1,
        Addition = 2,
        Deletion = 3,
    }

    public enum FCmodel
    {
        C6010A = 0,
        C60104 = 1,
        FC_OFF = 2,
    }

    public enum GesturePos
    {
        NONE = 0,
        LEFT = 1,
        RIGHT = 2,
    }

    public enum HardwareVersion
    {
        pq_MOTOR = 0,
        pq_SYM = 1,
        pq_YAMAHA = 2,
        NACS_TGB = 3,
        NACS_SYM = 4,
        MAGUS_SYM = 5,
        NACS_DINLI = 6,
        NACS_MOTOR = 7,
        pq_SYMXPRO = 8,
    }

    public enum Head
    {
        _11bit = 0,
        _29bit = 1,
    }

    /// <summary>
    /// These numbers differ from KwpType for the same names (_80 is 0 here but 2 there), so a
    /// direct cast between the two enums gives the wrong header.
    /// </summary>
    public enum HeadType
    {
        _80 = 0,
        _8X = 1,
        _CX = 2,
        NoHead = 3,
    }

    public enum InsertByte
    {
        _0x00 = 0,
        _0xFF = 1,
    }

    public enum Interface
    {
        Unknown = 0,
        WIN_STAR = 1,
        MAGUS = 2,
        WIN_STAR_PLUS = 3,
        pq_HW = 4,
        EDR = 5,
        NACS = 6,
        OBDTrace = 7,
        V_Dialogue = 8,
    }

    /// <summary>
    /// Numbering starts at 1, so an unassigned field of this type holds 0, which matches no named
    /// member.
    /// </summary>
    public enum KwpMode
    {
        Iso9141_2 = 1,
        Kwp2000 = 2,
        Mobd = 3,
        ToyotaIs9141 = 4,
        YAMAHA = 5,
        H_99 = 6,
    }

    public enum KwpType
    {
        J1979 = 0,
        _8X = 1,
        _80 = 2,
        NoHeader = 3,
        _CX = 4,
        Vovlo8X = 5,
    }

    public enum Language
    {
        English = 0,
        Chinese_Traditional = 1,
        Japanese = 2,
        German = 3,
        French = 4,
        Portuguese = 5,
        Danish = 6,
        Italian = 7,
        Spanish = 8,
        Turkish = 9,
        Northern_Sami = 10,
        Chinese_Simplified = 11,
        Vietnamese = 12,
        Russia = 13,
    }

    /// <summary>
    /// The values are explicit and not sequential (0x22 follows 0xE1), so only the numbers
    /// themselves, never declaration order, may be relied on.
    /// </summary>
    public enum Mode
    {
        m01 = 0x01,
        m21 = 0x21,
        mE1 = 0xE1,
        m22 = 0x22,
        m1C = 0x1C,
    }
}
