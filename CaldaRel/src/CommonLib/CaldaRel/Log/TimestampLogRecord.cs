using System;
using System.Globalization;

namespace CommonLib.CaldaRel.Log
{
    /// <summary>
    /// This Class record DEBUG info with timestamp info
    /// </summary>
    public class TimestampLogRecord
    {
        /// <summary>
        /// 取得目前時間戳記
        /// </summary>
        /// <param name="dateTime">日期Structure</param>
        /// <returns></returns>
        protected virtual long GetTimeTick(DateTime dateTime)
        {
            return dateTime.Ticks;
        }

        /// <summary>
        /// 組合該時戳字串
        /// </summary>
        /// <param name="dateTime">目前時間,由DateTime.Now取得即可</param>
        /// <returns></returns>
        protected virtual string GetDateStr(DateTime dateTime)
        {
            return GetDateStr(dateTime, "");
        }

        /// <summary>
        /// 組合該時戳字串，外帶欲附加的訊息
        /// </summary>
        /// <param name="dateTime">目前時間,由DateTime.Now取得即可</param>
        /// <param name="appendInfo">欲附加的訊息</param>
        /// <returns></returns>
        protected virtual string GetDateStr(DateTime dateTime, string appendInfo)
        {
            return GetDateStr(dateTime, appendInfo, "yyyy-MM-dd HH:mm:ss.ffffff");
        }

        /// <summary>
        /// 組合該時戳字串，外帶欲附加的訊息與時間戳記格式
        /// </summary>
        /// <param name="dateTime">目前時間,由DateTime.Now取得即可</param>
        /// <param name="appendInfo">欲附加的訊息</param>
        /// <param name="format">時間戳記</param>
        /// <returns></returns>
        protected virtual string GetDateStr(DateTime dateTime, string appendInfo, string format)
        {
            string curentTimeTickInfo = appendInfo;
            if (appendInfo != "")
            {
                curentTimeTickInfo += " ";
            }

            curentTimeTickInfo += String.Format("{0} - {1}", dateTime.Ticks, dateTime.ToString(format, CultureInfo.InvariantCulture));
            return curentTimeTickInfo;
        }
    }
}
