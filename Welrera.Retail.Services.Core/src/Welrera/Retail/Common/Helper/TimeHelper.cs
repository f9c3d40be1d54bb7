/*
 * Turns DateTime values into Unix millisecond timestamps for sync requests.
 */
using System;

namespace Welrera.Retail.Common.Helper
{
    /// <summary>
    /// 时间转换
    /// </summary>
    public static class TimeHelper
    {
        /// <summary>
        /// 转为GMT时间戳（自1970-01-01 UTC起的毫秒数），用作同步请求的lastsynctime
        /// </summary>
        public static long ToGmtTimestampDelay(this DateTime time)
        {
            // Local and unspecified times are shifted to UTC first. One day after the epoch gives
            // 86400000, and the cast drops fractional milliseconds.
            return (long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }
    }
}
