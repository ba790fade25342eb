/*
 * Records start and stop moments of four Bluetooth phases (scan, connect, disconnect, service
 * discovery) and builds a debug line for each event through the base class's GetDateStr. A START_
 * or STOP_ state stamps DateTime.Now into the matching field; the matching _PERIOD state subtracts
 * the stored start ticks from the stored stop ticks. A period is therefore only meaningful after
 * both its START_ and STOP_ calls, in that order, on the same instance. The fields are public, so
 * callers can also set or read the stamps directly.
 */
using System;

namespace CommonLib.CaldaRel.Log
{
    /// <summary>
    /// 此類別主要用來記錄藍芽程序時間戳記與輸出DEBUG資訊
    /// </summary>
    public class BleTimestampLogRecord : TimestampLogRecord
    {
        /// <summary>
        /// 記錄藍芽狀態enum列舉
        /// </summary>
        public enum BleProcessLogStates
        {
            NONE,               // 只輸出DEBUG資訊
            /// <summary>
            /// Every phase below has a START_, a STOP_ and a _PERIOD member; NONE is the only state
            /// that stores no stamp.
            /// </summary>
            START_SCAN,
            STOP_SCAN,
            SCAN_PERIOD,
            START_CONNECT,
            STOP_CONNECT,
            CONNECT_PERIOD,
            START_DISCONNECT,
            STOP_DISCONNECT,
            DISCONNECT_PERIOD,
            START_DISCOVER_SERVICES,
            STOP_DISCOVER_SERVICES,
            DISCOVER_SERVICES_PERIOD,
        }

        /// <summary>
        /// 開始搜尋時間
        /// </summary>
        public DateTime StartScanTime;

        /// <summary>
        /// 停止搜尋時間
        /// </summary>
        public DateTime StopScanTime;

        /// <summary>
        /// 開始搜尋時間點Tick
        /// </summary>
        public long StartScanTicks => StartScanTime.Ticks;

        /// <summary>
        /// 停止搜尋時間點Tick
        /// </summary>
        public long StopScanTicks => StopScanTime.Ticks;

        /// <summary>
        /// 開始連線時間
        /// </summary>
        public DateTime StartConnectTime;

        /// <summary>
        /// 停止連線時間
        /// </summary>
        public DateTime StopConnectTime;

        /// <summary>
        /// 開始連線時間點Tick
        /// </summary>
        public long StartConnectTicks => StartConnectTime.Ticks;

        /// <summary>
        /// 停止連線時間點Tick
        /// </summary>
        public long StopConnectTicks => StopConnectTime.Ticks;

        /// <summary>
        /// 開始探索服務時間
        /// </summary>
        public DateTime StartDiscoverServiceTime;

        /// <summary>
        /// 停止探索服務時間
        /// </summary>
        public DateTime StopDiscoverServiceTime;

        /// <summary>
        /// 開始服務時間點Tick
        /// </summary>
        public long StartDiscoverServiceTicks => StartDiscoverServiceTime.Ticks;

        /// <summary>
        /// 停止服務時間點Tick
        /// </summary>
        public long StopDiscoverServiceTicks => StopDiscoverServiceTime.Ticks;

        /// <summary>
        /// 開始斷線時間
        /// </summary>
        public DateTime StartDisconnectTime;

        /// <summary>
        /// 停止斷線時間
        /// </summary>
        public DateTime StopDisconnectTime;

        /// <summary>
        /// 開始斷線時間點Tick
        /// </summary>
        public long StartDisconnectTicks => StartDisconnectTime.Ticks;

        /// <summary>
        /// 停止斷線時間點Tick
        /// </summary>
        public long StopDisconnectTicks => StopDisconnectTime.Ticks;

        /// <summary>
        /// 依照相對應的藍芽狀態，並根據時間戳記輸出對應的時間記錄
        /// </summary>
        /// <param name="bleProcessLogStates"></param>
        public void PrintDebugWithTimestamp(BleProcessLogStates bleProcessLogStates = BleProcessLogStates.NONE)
        {
            // Every line begins with the state name, e.g. "***** START_SCAN ***** - ", and
            // GetDateStr then appends the chosen time's ticks, " - " and the time in yyyy-MM-dd
            // HH:mm:ss.ffffff form.
            string tmpDebugContent = string.Format("***** {0} ***** - ", bleProcessLogStates.ToString());

            DateTime currentTime;

            // The switch has no default, so a value outside the enum leaves only the state header.
            switch (bleProcessLogStates)
            {
                case BleProcessLogStates.NONE: //僅輸出DEBUG資訊
                    // NONE uses the current time without storing it in any field.
                    currentTime = DateTime.Now;
                    tmpDebugContent += GetDateStr(currentTime);
                    break;

                case BleProcessLogStates.START_SCAN: //開始搜尋時間
                    // START_ and STOP_ states overwrite any earlier stamp, so a second scan
                    // replaces the first scan's start.
                    StartScanTime = DateTime.Now;
                    tmpDebugContent += GetDateStr(StartScanTime);
                    break;

                case BleProcessLogStates.STOP_SCAN: //停止搜尋時間
                    StopScanTime = DateTime.Now;
                    tmpDebugContent += GetDateStr(StopScanTime);
                    break;

                case BleProcessLogStates.SCAN_PERIOD: //搜尋耗時
                    long elapsedScanTicks = StopScanTicks - StartScanTicks;

                    // An unset DateTime field has 0 ticks, so asking for the period after
                    // START_SCAN but before STOP_SCAN gives a negative difference, which is
                    // clamped to 0.
                    if (elapsedScanTicks < 0)
                    {
                        elapsedScanTicks = 0;
                    }

                    // The elapsed ticks are shown as a DateTime counted from DateTime.MinValue, so
                    // a 2.5 s scan (25,000,000 ticks) prints its ticks followed by a time part of
                    // 00:00:02.500000; a period over a day advances the day field.
                    currentTime = new DateTime(elapsedScanTicks);
                    tmpDebugContent += GetDateStr(currentTime);
                    break;

                case BleProcessLogStates.START_CONNECT: //開始連線時間
                    StartConnectTime = DateTime.Now;
                    tmpDebugContent += GetDateStr(StartConnectTime);
                    break;

                case BleProcessLogStates.STOP_CONNECT: //停止連線時間
                    StopConnectTime = DateTime.Now;
                    tmpDebugContent += GetDateStr(StopConnectTime);
                    break;

                case BleProcessLogStates.CONNECT_PERIOD: //連線耗時
                    long elapsedConnectTicks = StopConnectTicks - StartConnectTicks;
                    // Same clamping as the scan period: a missing or earlier stop stamp gives a
                    // zero duration.
                    if (elapsedConnectTicks < 0)
                    {
                        elapsedConnectTicks = 0;
                    }

                    currentTime = new DateTime(elapsedConnectTicks);
                    tmpDebugContent += GetDateStr(currentTime);
                    break;

                case BleProcessLogStates.START_DISCONNECT: //開始斷線時間
                    StartDisconnectTime = DateTime.Now;
                    tmpDebugContent += GetDateStr(StartDisconnectTime);
                    break;

                case BleProcessLogStates.STOP_DISCONNECT: //停止斷線時間
                    StopDisconnectTime = DateTime.Now;
                    tmpDebugContent += GetDateStr(StopDisconnectTime);
                    break;

                case BleProcessLogStates.DISCONNECT_PERIOD: //斷線耗時
                    long elapsedDisconnectTicks = StopDisconnectTicks - StartDisconnectTicks;
                    // The disconnect period also falls back to zero when the stop stamp precedes
                    // the start.
                    if (elapsedDisconnectTicks < 0)
                    {
                        elapsedDisconnectTicks = 0;
                    }

                    currentTime = new DateTime(elapsedDisconnectTicks);
                    tmpDebugContent += GetDateStr(currentTime);
                    break;

                // Service discovery stamps go to the DiscoverService fields, whose tick properties
                // feed DISCOVER_SERVICES_PERIOD.
                case BleProcessLogStates.START_DISCOVER_SERVICES: //開始探索服務時間
                    StartDiscoverServiceTime = DateTime.Now;
                    tmpDebugContent += GetDateStr(StartDiscoverServiceTime);
                    break;

                case BleProcessLogStates.STOP_DISCOVER_SERVICES: //停止探索服務時間
                    StopDiscoverServiceTime = DateTime.Now;
                    tmpDebugContent += GetDateStr(StopDiscoverServiceTime);
                    break;

                case BleProcessLogStates.DISCOVER_SERVICES_PERIOD: //探索服務耗時
                    long elapsedDiscoverServicesTicks = StopDiscoverServiceTicks - StartDiscoverServiceTicks;
                    if (elapsedDiscoverServicesTicks < 0)
                    {
                        elapsedDiscoverServicesTicks = 0;
                    }

                    currentTime = new DateTime(elapsedDiscoverServicesTicks);
                    tmpDebugContent += GetDateStr(currentTime);
                    break;
            }
        }

        /// <summary>
        /// 輸出DEBUG資訊
        /// </summary>
        /// <param name="info"></param>
        public void PrintDebugWithTimestamp(string info)
        {
            // GetDateStr places info first, then a space, then the ticks and the formatted current
            // time; an empty info leaves no leading space.
            DateTime currentTime = DateTime.Now;
            info = GetDateStr(currentTime, info);
        }
    }
}
