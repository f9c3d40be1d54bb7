/*
 * Maps a row of BF_SyncCurrentStatus through Dapper.Contrib, holding the run state, run count and
 * timing for one company and sync type. IsFullSync is derived and never stored.
 */
using Welrera.Retail.Services.Core.Entity;
using Dapper.Contrib.Extensions;
using System;

namespace Welrera.Retail.Services.Core.Entity
{
    [Table("BF_SyncCurrentStatus")]
    public class SyncCurrentStatusEntity
    {
        [ExplicitKey]
        public string ID { get; set; }

        public string CompanyID { get; set; }

        public SyncType TypeID { get; set; }

        public bool IsRunning { get; set; }

        public DateTime LastSyncTime { get; set; }

        public DateTime LastBeginTime { get; set; }

        public DateTime? LastEndTime { get; set; }

        public int RunnedCount { get; set; }

        /// <summary>
        /// 是否数据初始化
        /// </summary>
        [Write(false)]
        public bool IsFullSync
        {
            get
            {
                // DateTime comparison ignores Kind, so a default DateTime in year 1, or exactly
                // 1970-01-01, counts as a full sync, while any later time does not.
                if (LastSyncTime <= new DateTime(1970, 1, 1, 0, 0, 0,DateTimeKind.Utc))
                {
                    return true;
                }
                return false;
            }
        }
    }
}
