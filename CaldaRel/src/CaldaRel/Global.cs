/*
 * Holds process-wide state in public static fields that any code can read or overwrite at any
 * time, with nothing here setting them. Until they are assigned, strings and arrays are null,
 * bools false, numbers zero and enum fields hold their 0 value. The nested structs declare only
 * static fields, so they act as named groups: their values are reached through the type, as in
 * Global.Vehicle.year, and an instance of one carries no data.
 */
namespace CaldaRel
{
    public static class Global
    {
        public static ATP atp;
        /// <summary>
        /// Holds Diagnosis, the 0 member, until it is assigned.
        /// </summary>
        public static DiagnosisMode diagnosisMode;
        public static SW_name swName;
        /// <summary>
        /// Mode has no member 0, so until it is assigned this holds an unnamed value.
        /// </summary>
        public static Mode mode;
        /// <summary>
        /// Holds pq_MOTOR, the 0 member, until it is assigned.
        /// </summary>
        public static HardwareVersion ver;
        public static CanId canId;
        public static CommType hwBus;
        public static CaldaRel.MultiLang.LanPattern lan;
        /// <summary>
        /// Jagged arrays: each row is its own array and may differ in length or be null.
        /// </summary>
        public static string[][] SpecialData;
        public static string[][] standardValue;
        public static string Model;
        public static string diagPin_c;
        public static string car;
        public static string ecuId;
        public static string HW_SW_Version;
        public static string HW_VERSION;
        public static string InstallDir;
        public static string KWP_ECUID;
        public static string logDirectoryPath;
        public static string logFilePath;
        public static string repairPcode;
        public static string saveDatalogPath;
        public static string serialNo;
        public static string SW_VERSION;
        public static string swLimitTime;
        public static string System;
        public static string targetAddress;
        public static string upgradeVersion;
        public static string VEHICLE_DATA;
        public static bool fcControl;
        public static bool help_PSW_ok;
        public static bool igOn;
        public static bool internet;
        public static bool saveDataLog;
        public static bool swOverTime;
        public static bool SynOK;
        public static bool unPowerFailure;
        public static short dealerNo;
        public static short commnuVersion;
        public static short loop;
        public static short portNumber;
        public static short version;
        /// <summary>
        /// Stored as int rather than the Interface enum; its starting 0 matches Interface.Unknown
        /// when cast.
        /// </summary>
        public static int _interface;
        /// <summary>
        /// Stored as int, not an enum; casting it to Language or AppLanguage maps by their shared 0
        /// to 13 numbering.
        /// </summary>
        public static int Language;
        public static int systemVersion;
        public static int user;
        public static long baudRate;
        public static long stringLength;

        public struct InfoCluster
        {
            public static string serialNo;
            public static string delar;
            public static string phone;
            public static string fax;
            public static string email;
            public static string HW;
            public static string SW;
            public static string validUntil;
        }

        public struct Query_cluster
        {
            public static string machineCode;
            public static string carType;
            public static string carBrand;
            public static string carModel;
            public static string year;
            public static string capacity;
            public static string catalog;
            public static string errorCode;
        }

        /// <summary>
        /// Year and month as short, both 0 until set.
        /// </summary>
        public struct ValidUntil
        {
            public static short year;
            public static short month;
        }

        /// <summary>
        /// phase and busType are bytes, so each holds 0 to 255.
        /// </summary>
        public struct Vehicle
        {
            public static byte phase;
            public static byte busType;
            public static string vehicleMode;
            public static string engineType;
            public static string cylinderNo;
            public static string Transmission;
            public static string desination;
            public static string year;
            public static string systemIdentification;
        }
    }
}
