/*
 * Defines the GATT UUIDs the app uses to find services and characteristics on the device. Ten
 * groups are built from one base string by swapping the XXXX placeholder for four hex digits. In
 * each group, the digits end in 00 for the service and 01 and 02 for its two characteristics. The
 * strings are turned into Java UUID objects once, when the class is first used.
 */
using Java.Util;

namespace SyviTec.Communication.BLE.AndroidBLE
{
    /// <summary>
    /// Holds only static readonly values, so the first access to any member runs every initializer
    /// below.
    /// </summary>
    public class LorbefenUuid
    {
        /// <summary>
        /// Bluetooth base UUID with the 16-bit value 2902. This is the standard Client
        /// Characteristic Configuration descriptor, which a client writes to turn on characteristic
        /// notifications.
        /// </summary>
        private static readonly string NOTIFY_UUID_STR = "00002902-0000-1000-8000-00805f9b34fb";

        /// <summary>
        /// Declared below its string, because static initializers run in text order. If this line
        /// came first, FromString would receive null, and the type initializer would fail.
        /// </summary>
        public static readonly UUID CHARACTERISTIC_UPDATE_NOTIFICATION_DESCRIPTOR_UUID = UUID.FromString(NOTIFY_UUID_STR);

        /// <summary>
        /// Every derived string calls Replace on this field, so it must stay above them. For
        /// example, Replace("XXXX", "f101") turns it into "6274f101-506f-7765-7265-64627949434d".
        /// </summary>
        private static readonly string LORBEFEN_UUID_BASE_STR = "6274XXXX-506f-7765-7265-64627949434d";

        // XXXX : f000
        private static readonly string DM_ITEM_SERVICE_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f000");

        // XXXX : f001
        private static readonly string DM_ITEM_MULTIPLE_BLOCK_SEND_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f001");

        // XXXX : f002
        private static readonly string DM_ITEM_MULTIPLE_BLOCK_RECV_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f002");

        // XXXX : f100
        private static readonly string DM_SERVICE_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f100");

        // XXXX : f101
        private static readonly string DM_SEND_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f101");

        // XXXX : f102
        private static readonly string DM_RECV_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f102");

        // XXXX : f200
        private static readonly string INFO_SERVICE_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f200");

        // XXXX : f201
        private static readonly string INFO_SEND_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f201");
        
        // XXXX : f202
        private static readonly string INFO_RECV_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f202");

        // XXXX : f300
        private static readonly string SETTING_SERVICE_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f300");
        
        // XXXX : f301
        private static readonly string SETTING_SEND_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f301");
        
        // XXXX : f302
        private static readonly string SETTING_RECV_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f302");

        // XXXX : f400
        private static readonly string DTC_SERVICE_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f400");

        // XXXX : f401
        private static readonly string DTC_MULTIPLE_BLOCK_SEND_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f401");

        // XXXX : f402
        private static readonly string DTC_MULTIPLE_BLOCK_RECV_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f402");

        // XXXX : f500
        private static readonly string LOG_SERVICE_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f500");

        // XXXX : f501
        private static readonly string LOG_MULTIPLE_BLOCK_SEND_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f501");

        // XXXX : f502
        private static readonly string LOG_MULTIPLE_BLOCK_RECV_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f502");

        // XXXX : f600
        private static readonly string RW_SERVICE_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f600");

        // XXXX : f601
        private static readonly string RW_SEND_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f601");

        // XXXX : f602
        private static readonly string RW_RECV_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f602");

        // XXXX : f700
        private static readonly string CUSTOM_SERVICE_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f700");

        // XXXX : f701
        private static readonly string CUSTOM_READ_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f701");

        // XXXX : f702
        private static readonly string CUSTOM_WRITE_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f702");

        // XXXX : f800
        private static readonly string COMMAND_SERVICE_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f800");

        // XXXX : f801
        private static readonly string COMMAND_READ_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f801");

        // XXXX : f802
        private static readonly string COMMAND_WRITE_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f802");

        // XXXX : f900
        private static readonly string ECU_EXIST_CHECK_SERVICE_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f900");

        // XXXX : f901
        private static readonly string ECU_EXIST_CHECK_READ_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f901");

        // XXXX : f902
        private static readonly string ECU_EXIST_CHECK_WRITE_UUID_STR = LORBEFEN_UUID_BASE_STR.Replace("XXXX", "f902");

        /// <summary>
        /// These UUIDs come after all the strings they parse, for the same ordering reason. Group
        /// f0: the service, then characteristics f001 and f002.
        /// </summary>
        public static readonly UUID DM_ITEM_SERVICE_UUID = UUID.FromString(DM_ITEM_SERVICE_UUID_STR);
        public static readonly UUID DM_ITEM_MULTIPLE_BLOCK_SEND = UUID.FromString(DM_ITEM_MULTIPLE_BLOCK_SEND_STR);
        public static readonly UUID DM_ITEM_MULTIPLE_BLOCK_RECV = UUID.FromString(DM_ITEM_MULTIPLE_BLOCK_RECV_STR);

        /// <summary>
        /// Group f1: the service f100 with characteristics f101 and f102.
        /// </summary>
        public static readonly UUID DM_SERVICE_UUID = UUID.FromString(DM_SERVICE_UUID_STR);
        public static readonly UUID DM_SEND_UUID = UUID.FromString(DM_SEND_UUID_STR);
        public static readonly UUID DM_RECV_UUID = UUID.FromString(DM_RECV_UUID_STR);

        /// <summary>
        /// Group f2: the service f200 with f201 and f202.
        /// </summary>
        public static readonly UUID INFO_SERVICE_UUID = UUID.FromString(INFO_SERVICE_UUID_STR);
        public static readonly UUID INFO_SEND_UUID = UUID.FromString(INFO_SEND_UUID_STR);
        public static readonly UUID INFO_RECV_UUID = UUID.FromString(INFO_RECV_UUID_STR);

        /// <summary>
        /// Group f3: the service f300 with f301 and f302.
        /// </summary>
        public static readonly UUID SETTING_SERVICE_UUID = UUID.FromString(SETTING_SERVICE_UUID_STR);
        public static readonly UUID SETTING_SEND_UUID = UUID.FromString(SETTING_SEND_UUID_STR);
        public static readonly UUID SETTING_RECV_UUID = UUID.FromString(SETTING_RECV_UUID_STR);

        /// <summary>
        /// Group f4: the service f400 with f401 and f402.
        /// </summary>
        public static readonly UUID DTC_SERVICE_UUID = UUID.FromString(DTC_SERVICE_UUID_STR);
        public static readonly UUID DTC_MULTIPLE_BLOCK_SEND_UUID = UUID.FromString(DTC_MULTIPLE_BLOCK_SEND_UUID_STR);
        public static readonly UUID DTC_MULTIPLE_BLOCK_RECV_UUID = UUID.FromString(DTC_MULTIPLE_BLOCK_RECV_UUID_STR);

        /// <summary>
        /// Group f5: the service f500 with f501 and f502.
        /// </summary>
        public static readonly UUID LOG_SERVICE_UUID = UUID.FromString(LOG_SERVICE_UUID_STR);
        public static readonly UUID LOG_MULTIPLE_BLOCK_SEND_UUID = UUID.FromString(LOG_MULTIPLE_BLOCK_SEND_UUID_STR);
        public static readonly UUID LOG_MULTIPLE_BLOCK_RECV_UUID = UUID.FromString(LOG_MULTIPLE_BLOCK_RECV_UUID_STR);

        /// <summary>
        /// Group f6: the service f600 with f601 and f602.
        /// </summary>
        public static readonly UUID RW_SERVICE_UUID = UUID.FromString(RW_SERVICE_UUID_STR);
        public static readonly UUID RW_SEND_UUID = UUID.FromString(RW_SEND_UUID_STR);
        public static readonly UUID RW_RECV_UUID = UUID.FromString(RW_RECV_UUID_STR);

        /// <summary>
        /// Group f7: the service f700, where f701 is named read and f702 write.
        /// </summary>
        public static readonly UUID CUSTOM_SERVICE_UUID = UUID.FromString(CUSTOM_SERVICE_UUID_STR);
        public static readonly UUID CUSTOM_READ_UUID = UUID.FromString(CUSTOM_READ_UUID_STR);
        public static readonly UUID CUSTOM_WRITE_UUID = UUID.FromString(CUSTOM_WRITE_UUID_STR);

        /// <summary>
        /// Group f8: the service f800, where f801 is named read and f802 write.
        /// </summary>
        public static readonly UUID COMMAND_SERVICE_UUID = UUID.FromString(COMMAND_SERVICE_UUID_STR);
        public static readonly UUID COMMAND_READ_UUID = UUID.FromString(COMMAND_READ_UUID_STR);
        public static readonly UUID COMMAND_WRITE_UUID = UUID.FromString(COMMAND_WRITE_UUID_STR);

        /// <summary>
        /// Group f9: the service f900 with f901 and f902; this is the last group built from the
        /// base string.
        /// </summary>
        public static readonly UUID ECU_EXIST_CHECK_SERVICE_UUID = UUID.FromString(ECU_EXIST_CHECK_SERVICE_UUID_STR);
        public static readonly UUID ECU_EXIST_CHECK_READ_UUID = UUID.FromString(ECU_EXIST_CHECK_READ_UUID_STR);
        public static readonly UUID ECU_EXIST_CHECK_WRITE_UUID = UUID.FromString(ECU_EXIST_CHECK_WRITE_UUID_STR);
    }
}
