/*
 * Row type for BF_OperatorEventLogs, recording one operator event, either LOGIN or LOGOUT as its
 * summary lists, with a description and creation time under a company and WorkID.
 */
using Dapper.Contrib.Extensions;
using System;


namespace Welrera.Retail.Entity
{
    [Table("BF_OperatorEventLogs")]
    public class OperatorEventLogEntity
    {
        /// <summary>
        /// The key is a caller-assigned string, inserted as given because of ExplicitKey.
        /// </summary>
        [ExplicitKey]
        public String ID { get; set; }

        public String CompanyID { get; set; }

        public String WorkID { get; set; }
        
        public String OperatorID { get; set; }

        public String OperatorName { get; set; }

        /// <summary>
        /// LOGIN:登陆
        /// LOGOUT:退出
        /// </summary>
        public String EventType { get; set; }

        /// <summary>
        /// 操作员事件描述
        /// </summary>
        public String EventDescription { get; set; }

        /// <summary>
        /// CreateTime is non-nullable, so it must be set or it holds DateTime.MinValue.
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
}
