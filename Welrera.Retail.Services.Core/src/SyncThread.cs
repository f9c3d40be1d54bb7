/*
 * Runs one ISync on its own background thread. While the current user isn't marked lost, the
 * thread runs IncrementSync when the cached connection flag is set, then sleeps for the sync's
 * TimeSencond seconds. Exceptions are logged and followed by a back-off pause that grows with each
 * failure in a row. The constructor starts the thread, so creating a SyncThread is enough to begin
 * syncing.
 */
using System;
using System.Threading;
using Welrera.Retail.Services.Core.Interface;
using Welrera.Retail.Services.Core.Utils;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;

namespace Welrera.Retail.Services.Core
{
    /// <summary>
    /// 主线程工作
    /// </summary>
    public class SyncThread
    {
        /// <summary>
        /// 线程
        /// </summary>
        Thread thread;

        /// <summary>
        /// 主线程构造
        /// </summary>
        /// <param name="sync"></param>
        public SyncThread(ISync sync)
        {
            // With a null sync no thread is created, and the object does nothing.
            if (sync == null)
                return;

            thread = new Thread(() =>
            {
                int errTimes = 0;
                while (!CurrentAuthHelper.CurrentUser.IsLost)
                {
                    try
                    {
                        if (sync != null)
                        {
                            // BackgroundServerConnected only reads the status cached by
                            // ClientUtils, so this loop makes no network check of its own. When
                            // the flag is false, the loop goes straight to the sleep.
                            if (ClientUtils.BackgroundServerConnected() && !CurrentAuthHelper.CurrentUser.IsLost)
                            {
                                // 增量同步的工作进行执行
                                sync.IncrementSync();
                                errTimes = 0;
                            }
                        }
                        Thread.Sleep(sync.TimeSencond * 1000);//每次验证间隔同步时间

                        if (string.IsNullOrEmpty(CurrentAuthHelper.CurrentUser.AuthToken))
                        {
                            thread.Abort(); //增加终止线程
                        }
                    }
                    catch (Exception err)
                    {
                        Loger.WriteSyncErrorLog("同步线程出错。", err);
                        // The error count resets after a successful sync, so each failure in a row
                        // waits longer: the third in a row waits 3 × 5 = 15 minutes.
                        errTimes++;
                        Thread.Sleep(errTimes * 5 * 60 * 1000);
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
