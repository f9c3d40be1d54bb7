using Dapper.Contrib.Extensions;
using System;
using System.Collections.Generic;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 注：班次是处在发生经营交易的时候才会产出,所以是屏去了删除字段
    /// 此方法没有使用
    /// </summary>
    [Table("BF_WorkShifts")]
    public class WorkShiftsEntity
    {
        /// <summary>
        /// 结构方法
        /// </summary>
        public WorkShiftsEntity()
        {
            // Keys start empty rather than null so a new shift can be compared or written before
            // they are assigned.
            this.ID = string.Empty;
            this.CompanyID = string.Empty;
            this.StoreID = string.Empty;
            // POSId and ETypeID identify the till and cashier that own the shift.
            this.POSId = string.Empty;
            // Only these five strings are initialised; ETypeName, EndTime and UploadTime stay null
            // until set.
            this.ETypeID = string.Empty;
        }

        #region Model
        /// <summary>
		/// ID
		/// </summary>
        [ExplicitKey]
		public string ID
		{ get; set; }
		/// <summary>
		/// CompanyID
		/// </summary>
		public string CompanyID
		{ get; set; }
		/// <summary>
		/// StoreID
		/// </summary>
		public string StoreID
		{ get; set; }
		/// <summary>
		/// POSId
		/// </summary>
		public string POSId
		{ get; set; }
		/// <summary>
		/// ETypeID
		/// </summary>
		public string ETypeID
		{ get; set; }
        /// <summary>
        /// ETypeName
        /// </summary>
        public string ETypeName
        { get; set; }
        /// <summary>
        /// 班次状态
        /// <para>0：咋上班阶段，1：已下班 2：出结阶段</para>
        /// </summary>
        public int WorkStatus
        { get; set; }
		/// <summary>
		/// StartTime
		/// </summary>
		public DateTime StartTime
		{ get; set; }
		/// <summary>
		/// EndTime
		/// </summary>
		public DateTime? EndTime
		{ get; set; }
		/// <summary>
		/// SaleCount
		/// </summary>
		public int SaleCount
		{ get; set; }
		/// <summary>
		/// SaleTotal
		/// </summary>
		public decimal SaleTotal
		{ get; set; }
		/// <summary>
		/// ReturnCount
		/// </summary>
		public int ReturnCount
		{ get; set; }
		/// <summary>
		/// ReturnTotal
		/// </summary>
		public decimal ReturnTotal
		{ get; set; }
		/// <summary>
		/// UploadStatus
		/// </summary>
		public int UploadStatus
		{ get; set; }
		/// <summary>
		/// UploadTime
		/// </summary>
		public DateTime? UploadTime
		{ get; set; }
        /// <summary>
		/// ChangeTotal
		/// </summary>
		public decimal ChangeTotal
        { get; set; }
        /// <summary>
		/// ChangeCount
		/// </summary>
		public int ChangeCount
        { get; set; }
        /// <summary>
        /// IniCash
        /// </summary>
        public decimal IniCash
        { get; set; }
        /// <summary>
        /// InCash
        /// </summary>
        public decimal InCash
        { get; set; }
        /// <summary>
        /// OutCash
        /// </summary>
        public decimal OutCash
        { get; set; }
        /// <summary>
        /// 店铺名称
        /// </summary>
        [Write(false)]
        public string StoreName { set; get; }

        /// <summary>
        /// 关联仓库编码
        /// </summary>
        [Write(false)]
        public string KTypeId { get; set; }
        /// <summary>
        /// 关联机台编码
        /// </summary>
        [Write(false)]
        public string PosName { get; set; }

        /// <summary>
        /// 关联具体金额流水细节
        /// </summary>
        [Write(false)]
        public List<WorkShiftInOutCashEntity> cashEntities { get; set; }

        #endregion Model
    }
}
