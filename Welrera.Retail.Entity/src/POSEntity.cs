/*
 * Maps a BF_POS row for Dapper.Contrib. ID is marked as an explicit key, so the caller must set it
 * before an insert because the database does not generate it.
 */
using Dapper.Contrib.Extensions;
using System;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 门店机台（收银台）
    /// </summary>
    [Table("BF_POS")]
    public class POSEntity
    {
        [ExplicitKey]
        public string ID { get; set; }
        public string CompanyID { get; set; }
        /// <summary>
        /// 所属门店
        /// </summary>
        public string StoreID { get; set; }
        public string POSCode { get; set; }
        public string POSName { get; set; }
        public bool IsStop { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime ModifiedTime { get; set; }
    }
}
