/*
 * Maps one sync log row in BF_SyncLogs through Dapper.Contrib, recording the company, sync type,
 * outcome, response message and timing.
 */
using Dapper.Contrib.Extensions;
using System;

namespace Welrera.Retail.Services.Core.Entity
{
    [Table("BF_SyncLogs")]
    public class SyncLogEntity
    {

        /// <summary>
        /// ExplicitKey means the caller must supply ID before insert.
        /// </summary>
        [ExplicitKey]
        public string ID { get; set; }

        public string CompanyID { get; set; }

        public SyncType TypeID { get; set; }

        public Boolean IsSuccessed { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime CreateTime { get; set; }

        public string ResponseMsg { get; set; }

        public DateTime? EndTime { get; set; }
    }
}
