/*
 * Runs one sync job and keeps its status and log rows in the local database. SyncData loads or
 * creates the BF_SyncCurrentStatus row for the company and job type, applies a full-sync reset,
 * and under a lock decides whether a run may start and marks it running. DoSyncData then records
 * the start and a new log row, calls the job's own DoSyncData, and in every case records the end
 * time, run count, outcome and message. LastSyncTime moves forward only when the job reports
 * updated data.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Entity;
using CentralApiSdk;
using Dapper;
using Dapper.Contrib.Extensions;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Linq;

namespace Welrera.Retail.Services.Core.Biz
{
    /// <summary>
    /// 同步工厂类
    /// </summary>
    public class SyncFactory
    {
        public string companyId;
        public string authToken;
        public string storeId;
        public string loginUserId;
        /// <summary>
        /// Job stored by SyncData; the private methods read its type and message from here, so
        /// SyncData must set it before they run.
        /// </summary>
        IBaseSyncBiz GetSyncDataBiz;

        public SyncFactory()
        {
            // Loads the stored sync profile and takes company, token and creator id from it.
            SyncAuthHelper.InitSyncAuthData();
            this.companyId = SyncAuthHelper.SyncProfile.CompanyID;
            this.authToken = SyncAuthHelper.SyncProfile.AuthToken;
            this.loginUserId = SyncAuthHelper.SyncProfile.CreatorID;
        }
        public SyncFactory(string companyId, string authToken)
        {
            // Initialises the sync auth data with the given values; loginUserId stays unset with
            // this constructor.
            SyncAuthHelper.InitSyncAuthData(companyId, authToken);
            this.companyId = companyId;
            this.authToken = authToken;
        }
        public SyncResultEntity SyncData(IBaseSyncBiz syncDataBiz, bool fullSync = false)
        {
            GetSyncDataBiz = syncDataBiz;
            SyncCurrentStatusEntity syncStatusEntity;
            bool val;
            // The status is read and the run marked under one lock, so two callers of the same
            // type cannot both find it not running.
            lock (obj)
            {
                syncStatusEntity = GetSyncStatus();
                // A full sync moves LastSyncTime back to the epoch. OrdersAdd gets one second past
                // it and keeps its running flag, so the epoch check below does not let a running
                // OrdersAdd be started again.
                if (fullSync)
                {
                    if (syncDataBiz.GetSyncType == SyncType.OrdersAdd)
                    {
                        syncStatusEntity.LastSyncTime = new DateTime(1970, 1, 1, 0, 0, 1, DateTimeKind.Utc);
                    }
                    else
                    {
                        syncStatusEntity.IsRunning = false;
                        syncStatusEntity.LastSyncTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    }
                }

                //正在运行时，且时间为空，防止一直没有更新入口，1970 或没值都说明是初始化实例(其它不运行，需先清空数据)
                val = !syncStatusEntity.IsRunning
                       || (syncStatusEntity.IsRunning == true && (syncStatusEntity.LastSyncTime == new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc))
                          || (syncStatusEntity.IsRunning == true && syncStatusEntity.LastEndTime == null && syncStatusEntity.LastBeginTime.AddMinutes(20) < DateTime.Now)
                           ) ;
                // A run may start when the status is not running, when it is running with
                // LastSyncTime at exactly the epoch, or when it began over 20 minutes ago and
                // never ended; e.g. a run begun at 10:00 with no end time can be taken over after
                // 10:20. In all other cases the caller gets a skipped result.
                if (val)
                {
                    syncStatusEntity.IsRunning = true;
                    syncStatusEntity.LastBeginTime = DateTime.Now;
                    syncStatusEntity.LastEndTime = null;
                    // Written inside the lock so the next caller reads the running flag; for types
                    // whose row was never inserted, the update matches no row.
                    using (IDbConnection conn = DbCreator.GetOpenConn())
                    {
                        conn.Update(syncStatusEntity);
                    }
                }
            }

            if (val )
            {
                // The job itself runs outside the lock, so other calls are not held up while it
                // works.
                return DoSyncData(syncStatusEntity);
             }
            else
            {
                return new SyncResultEntity
                {
                    IsSuccessed = false,
                    ResMessage = "已存在同步实例，本次跳过"
                };
            }
        }
        /// <summary>
        /// Held while SyncData reads the status and marks the run.
        /// </summary>
        private static object obj = new object();
        /// <summary>
        /// 同步数据
        /// </summary>
        /// <param name="syncStatusEntity"></param>
        /// <returns></returns>
        private SyncResultEntity DoSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            // One id ties the log row and the start and finish log lines of this run together.
            string logId = Cuid.NewCuid();
            var isSuccess = false;
            var hasUpdateData = false;//是否有更新数据
            var resMeg = string.Empty;
            try
            {
                #region 数据同步
                BeginToSync(syncStatusEntity, logId);

                // Exceptions from here or from BeginToSync are caught, so the caller always gets a
                // result, and hasUpdateData stays false on failure.
                hasUpdateData = GetSyncDataBiz.DoSyncData(syncStatusEntity);
                resMeg = GetSyncDataBiz.Msg;
                isSuccess = true;
                #endregion
            }
            catch (Exception ex)
            {
                resMeg = ex.Message;
                Loger.WriteSyncErrorLog(string.Format("同步数据异常:{0},logid:{1}", GetSyncDataBiz.GetSyncType.ToString(), logId), ex);
                isSuccess = false;
            }
            finally
            {
                // Runs even after an exception, so the running flag is cleared and the run is
                // counted.
                FinishedSync(syncStatusEntity, logId, isSuccess, hasUpdateData, resMeg);
            }
            return new SyncResultEntity
            {
                ResMessage = resMeg,
                IsSuccessed = isSuccess
            };
        }
        /// <summary>
        /// 获取同步状态
        /// </summary>
        /// <returns></returns>
        private SyncCurrentStatusEntity GetSyncStatus()
        {
            SyncType orderType = GetSyncDataBiz.GetSyncType;

            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                string sql = "select * from BF_SyncCurrentStatus where companyid=@companyid and TypeID=@typeid";

                // Looks up the status by company and numeric type id; a missing row is built with
                // the epoch LastSyncTime that SyncData treats as an initial instance.
                SyncCurrentStatusEntity syncEntity = conn.QueryFirstOrDefault<SyncCurrentStatusEntity>(sql, new { companyid = companyId, typeid = (int)GetSyncDataBiz.GetSyncType });
                if (syncEntity == null)
                {
                    syncEntity = new SyncCurrentStatusEntity();
                    syncEntity.ID = Cuid.NewCuid();
                    syncEntity.IsRunning = false;
                    syncEntity.LastBeginTime = DateTime.Now;
                    syncEntity.LastSyncTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    syncEntity.CompanyID = companyId;
                    syncEntity.TypeID = GetSyncDataBiz.GetSyncType;
                    syncEntity.RunnedCount = 0;

                    // The allot-order and order-notice types get a fresh in-memory status on each
                    // call and never get a stored row; all other types insert theirs the first
                    // time.
                    switch (orderType)
                    {
                        case SyncType.OrderNoticeDeliver:
                        case SyncType.OrderNoticeQuery:
                        case SyncType.QueryAllotOrder:
                        case SyncType.QueryAllotOrderDetail:
                        case SyncType.AddAllotOrder:
                        case SyncType.ConfirmAllotOrder:
                            break;
                        default:
                            AddSyncStatus(syncEntity);
                            break;
                    }

                }
                return syncEntity;
            }
        }
        /// <summary>
        /// 初始化同步状态
        /// </summary>
        private void AddSyncStatus(SyncCurrentStatusEntity syncEntity)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                conn.Insert<SyncCurrentStatusEntity>(syncEntity);
            }
        }
        /// <summary>
        /// 准备开始同步之前修改状态
        /// </summary>
        /// <param name="syncEntity"></param>
        /// <param name="logId"></param>
        private void BeginToSync(SyncCurrentStatusEntity syncEntity, string logId)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // LastBeginTime is set again here, and FinishedSync later copies this value into
                // LastSyncTime.
                syncEntity.IsRunning = true;
                syncEntity.LastBeginTime = DateTime.Now;
                syncEntity.LastEndTime = null;
                conn.Update(syncEntity);

                SyncLogEntity syncLogEntity = new SyncLogEntity();
                syncLogEntity.ID = logId;
                // The log row starts as failed, so a run that never reaches FinishedSync's log
                // update stays marked failed.
                syncLogEntity.IsSuccessed = false;
                syncLogEntity.CompanyID = companyId;
                syncLogEntity.StartTime = DateTime.Now;
                syncLogEntity.CreateTime = DateTime.Now;
                syncLogEntity.TypeID = GetSyncDataBiz.GetSyncType;
                conn.Insert(syncLogEntity);
            }
            Loger.WriteSyncLog(string.Format("开始同步数据:{0},logid:{1}", GetSyncDataBiz.GetSyncType.ToString(), logId));
        }
        /// <summary>
        /// 同步结束之后修改状态
        /// </summary>
        /// <param name="syncEntity"></param>
        /// <param name="logId"></param>
        private void FinishedSync(SyncCurrentStatusEntity syncEntity, string logId, bool isSuccess, bool hasUpdateData, string resMessage)
        {
            if (syncEntity == null) return;
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // Every finished run is counted, whether it succeeded or not.
                syncEntity.RunnedCount += 1;
                syncEntity.IsRunning = false;
                syncEntity.LastEndTime = DateTime.Now;
                if (hasUpdateData)
                {
                    // E.g. a run begun at 10:00 that saved data sets LastSyncTime to 10:00; a run
                    // with no updates, or one that failed, keeps the old value.
                    syncEntity.LastSyncTime = syncEntity.LastBeginTime;
                }
                conn.Update(syncEntity);
                SyncLogEntity syncLogEntity = conn.Get<SyncLogEntity>(logId);

                // The status is already saved; returning here also skips the closing log line.
                if (syncLogEntity == null) return;
                syncLogEntity.EndTime = DateTime.Now;
                syncLogEntity.IsSuccessed = isSuccess;
                // An empty message leaves whatever ResponseMsg the row already holds.
                if (!String.IsNullOrEmpty(resMessage))
                {
                    syncLogEntity.ResponseMsg = resMessage;
                }
                conn.Update(syncLogEntity);
            }
            Loger.WriteSyncLog(string.Format("完成同步数据:{0},logid:{1},isSuccessed:{2}", GetSyncDataBiz.GetSyncType.ToString(), logId, isSuccess));
        }

    }

    /// <summary>
    /// Outcome returned to callers: IsSuccessed is false both for failed runs and for runs skipped
    /// because another is active, and ResMessage tells which.
    /// </summary>
    public class SyncResultEntity
    {
        public Boolean IsSuccessed { get; set; }
        public string ResMessage { get; set; }
    }

}
