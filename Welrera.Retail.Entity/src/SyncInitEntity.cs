/*
 * Maps one row of BF_SyncInit through Dapper.Contrib; every property is a column.
 */
using Dapper.Contrib.Extensions;
using System;
namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 数据同步初始化信息
    /// </summary>
    [Table("BF_SyncInit")]
    public class SyncInitEntity
    {
        #region Model
        /// <summary>
        /// ID is marked ExplicitKey, so it must be set before insert.
        /// </summary>
        [ExplicitKey]
		public string ID
		{ get; set; }
		public string CompanyID
		{ get; set; }
		public int SyncType
		{ get; set; }
		public bool IsSuccessed
		{ get; set; }
		public DateTime CreateDate
		{ get; set; }
        #endregion Model
    }
}
