namespace CommonLib.CaldaRel.Data
{
    /// <summary>
    /// 藍芽裝置訊息
    /// </summary>
    public class BleDeviceInfo
    {
        /// <summary>
        /// 韌體版本
        /// </summary>
        public string FirmwareRevision;

        /// <summary>
        /// 軟體版本(暫時保留)
        /// </summary>
        public string SoftwareRevision;

        /// <summary>
        /// 資料庫版本(暫時保留)
        /// </summary>
        public string DatabaseRevision;

        /// <summary>
        /// 設備名稱，如果選用Automation，必須填寫
        /// </summary>
        public string DeviceName;

        /// <summary>
        /// 設備MAC，如果選用Manual，必須填寫
        /// </summary>
        public string DeviceMacAddress;

        /// <summary>
        /// 設備燒寫於Memory的Serial Number
        /// </summary>
        public string SerialNumber;
    }
}
