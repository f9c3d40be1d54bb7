/*
 * Times a using block and writes the name and elapsed milliseconds to the log when Dispose finds
 * the run slower than the threshold.
 */
using System;
using System.Diagnostics;

namespace Welrera.Retail.Common.Helper
{
    /// <summary>
    /// 计时：Dispose 时耗时超过 warnMilliseconds 则写日志
    /// </summary>
    public class TimeCost : IDisposable
    {
        private readonly string name;
        private readonly long warnMilliseconds;
        /// <summary>
        /// The field initialiser starts the stopwatch at construction time.
        /// </summary>
        private readonly Stopwatch watch = Stopwatch.StartNew();

        public TimeCost(string name, long warnMilliseconds)
        {
            this.name = name;
            this.warnMilliseconds = warnMilliseconds;
        }

        public void Dispose()
        {
            watch.Stop();
            // The test is strictly greater: with a threshold of 500, a run of exactly 500 ms is
            // not logged.
            if (watch.ElapsedMilliseconds > warnMilliseconds)
            {
                Loger.WriteLog(string.Format("{0} 耗时 {1} 毫秒", name, watch.ElapsedMilliseconds));
            }
        }
    }
}
