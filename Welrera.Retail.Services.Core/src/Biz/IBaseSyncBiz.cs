/*
 * Defines the contract for a sync worker: each implementation reports its SyncType, exposes a
 * message and an error code as results, and does the work in DoSyncData from the current sync
 * status.
 */
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Entity;

namespace Welrera.Retail.Services.Core.Biz
{
    public interface IBaseSyncBiz
    {
        SyncType GetSyncType { get; }
        /// <summary>
        /// 错误或成功提示;
        /// </summary>
        string Msg { get; set; }
        /// <summary>
        /// 错误码
        /// </summary>
        int ErrorCode { get; set; }

        /// <summary>
        /// 做具体的同步工作;
        /// </summary>
        /// <returns></returns>
        bool DoSyncData(SyncCurrentStatusEntity syncStatusEntity);
    }
}
