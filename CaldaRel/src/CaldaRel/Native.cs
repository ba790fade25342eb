/*
 * Declares shared types for the program: a P/Invoke binding class for two entry points of a native
 * shared object, integer message codes, several mode and step enums, a byte-sized table of
 * diagnostic service identifiers, and a generic keyed byte-segment struct. None of it holds state
 * or runs logic, and the native library is loaded only when one of its functions is first called.
 */
using System;
using System.Runtime.InteropServices;

namespace CaldaRel
{
    public static class Native
    {
        /// <summary>
        /// CharSet.Ansi makes the marshaller convert the returned native char pointer into a
        /// managed string; a missing library surfaces as DllNotFoundException at the first call,
        /// not at startup.
        /// </summary>
        [DllImport("libFuckLib.so", EntryPoint = "getNativeWords", CharSet = CharSet.Ansi)]
        public static extern string getNativeWords();

        /// <summary>
        /// Three ints go in by value and one int comes back; what the native side computes is not
        /// visible here.
        /// </summary>
        [DllImport("libFuckLib.so", EntryPoint = "plusandmuti", CharSet = CharSet.Ansi)]
        public static extern int plusandmuti(int a, int b, int c);
    }

    /// <summary>
    /// Two separate code groups share one class, values 0 to 10 and then 1 to 6 again, so
    /// DISMISS_MESSAGE equals CLOSE_SOCKET and so on; one switch cannot hold labels from both
    /// groups, and a received int alone does not say which group it came from.
    /// </summary>
    public static class What
    {
        public const int STOP_PROGRAM = 0;
        public const int CLOSE_SOCKET = 1;
        public const int STOP_HARDWARE = 2;
        public const int STOP_COMMUNICATION = 3;
        public const int LOAD_SYSTEM_INFO = 4;
        public const int DATA_ASKER = 5;
        public const int INFO_READER = 6;
        public const int ATYPE_ACT = 7;
        public const int ERASE_DTC = 8;
        public const int GET_VIN = 9;
        public const int START = 10;
        public const int DISMISS_MESSAGE = 1;
        public const int ENTER_PROGRAM = 2;
        public const int INIT_PROGRAM = 3;
        public const int REFRESH_LISTVIEW = 4;
        public const int PROGRESS_MESSAGE = 5;
        public const int RELINK = 6;
    }

    public enum PcMode
    {
        Setting,
        Reading
    }

    public enum PidGroup
    {
        HWSetting,
        Diagnostic
    }

    public enum ProgramStep
    {
        GetVin,
        LoadSystemFile,
        SystemHead,
        Program
    }

    public enum SendMode
    {
        IDLE,
        SYN_MOD0,
        SYN_MOD1,
        SYN_MOD2,
        MultBlock,
        SingleBlock,
        WakeUp,
        Setting,
        Stop,
        PacketData
    }

    /// <summary>
    /// Backed by byte so each member casts directly to a single request byte; Invalid is zero,
    /// which is also what default(ServiceId) yields.
    /// </summary>
    public enum ServiceId : byte
    {
        Invalid = 0x00,
        StartDiagnosticSession = 0x10,
        ECUReset = 0x11,
        ReadEreezeFrameData = 0x12,
        ReadDiagnosticTroubleCodes = 0x13,
        ClearDiagnosticlnformation = 0x14,
        ReadStatusOfDiagnosticTroubleCodes = 0x17,
        ReadDiagnosticTroubleCodesByStatus = 0x18,
        ReadECUIdentification = 0x1A,
        StopDiagnosticSession = 0x20,
        ReadDataByLocalIdentifier = 0x21,
        ReadDataByCommonIdentifier = 0x22,
        ReadMemoryByAddress = 0x23,
        SetDataRates = 0x26,
        SecurityAccess = 0x27,
        DynamicallyDefineLocalIdentifier = 0x2C,
        WriteDataByCommonIdentifier = 0x2E,
        InputOutputControlByCommonIdentifier = 0x2F,
        InputOutputControlByLocalIdentifier = 0x30,
        StartRoutineByLocalIdentifier = 0x31,
        StopRoutineByLocalIdentifier = 0x32,
        RequestRoutineResuItsByLocalIdentitier = 0x33,
        RequestDownload = 0x34,
        RequestUpload = 0x35,
        TransferData = 0x36,
        RequestTransferExit = 0x37,
        StartRoutineByAddress = 0x38,
        StopRoutineByAddress = 0x39,
        RequestRoutineResuItsByAddress = 0x3A,
        WriteDataByLocalIdentifier = 0x3B,
        WriteMemoryByAddress = 0x3D,
        TesterPresent = 0x3E,
        /// <summary>
        /// The only member above 0x3E.
        /// </summary>
        EscCode1 = 0x80
    }

    /// <summary>
    /// ArraySegment is a view over an existing array with an offset and count, so data refers into
    /// the caller's buffer rather than holding its own bytes; in a default Session the segment's
    /// Array is null.
    /// </summary>
    public struct Session<K>
    {
        public K key;
        public ArraySegment<byte> data;
    }

    public enum SetType
    {
        SetHardWare,
        LinkHardWare
    }

    /// <summary>
    /// Members are numbered implicitly from zero in declaration order, so inserting one shifts the
    /// number of every later member.
    /// </summary>
    public enum SW_name
    {
        pq_MOTOR,
        pq_SYM,
        pq_SYM_Flash_Program,
        pq_YAMAHA,
        NACS_TGB,
        NACS_TGB_Flash_Program,
        NACS_SYM,
        NACS_SYM_Flash_Program,
        MAGUS_SYM,
        MAGUS_SYM_Flash_Program,
        NACS_DINLI,
        NACS_DINLI_Flash_Program,
        NACS_MOTOR,
        M3_DTC_Specially,
        pq_SYMXPRO,
        pq_SYMXPRO_Flash_Program,
        NACS_MOTORBIKE,
        pq_SYM_E5A,
        OT_MOTOR,
        OT_MOTOR_Reader,
        OT_DINLI,
        OT_KEIHIN,
        NACS_KEIHIN,
        NACS_TGB_EPS_Reflash,
        pq_PGO,
        NACS_TGB_Flash_Single,
        IDT,
        NACS_TVS
    }

    /// <summary>
    /// Null is zero, so an unset field of this type reads as Null.
    /// </summary>
    public enum SystemType
    {
        Null,
        P,
        C,
        I,
        A,
        B,
        S
    }

    public enum SystemVersion
    {
        WithoutFunction,
        TS,
        TC,
        TP
    }

    public enum User
    {
        Normal,
        Dealer
    }

    /// <summary>
    /// Numbering starts at 1, so default(_78ErrorType) is 0 and matches no named member.
    /// </summary>
    public enum _78ErrorType
    {
        ByTimer = 1,
        ByCounter = 2
    }
}
