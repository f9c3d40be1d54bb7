/*
 * Row type for BF_ExceptionLog, recording a company user's log type, title, message and creation
 * time, plus an upload time and an integer upload status whose values are listed on that property.
 * UploadTime is a non-nullable DateTime, so an entry that was never uploaded holds
 * DateTime.MinValue unless a value is set.
 */
using System;
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity
{
    [Table("BF_ExceptionLog")]
    public class ExceptionLogEntity
    {
        [ExplicitKey]
        public string ID { get; set; }

        public string CompanyID { get; set; }

        public string UserID { get; set; }

        public string UserName { get; set; }

        public int LogType { get; set; }

        public string LogTitle { get; set; }

        public string LogMessage { get; set; }

        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 上传时间
        /// </summary>
        public DateTime UploadTime { get; set; }

        /// <summary>
        /// 上传状态, ，0:未上传，1：已上传，2：未到期，3：上传失败, 4:重新上传
        /// </summary>
        public int UploadStatus { get; set; }
    }
}
