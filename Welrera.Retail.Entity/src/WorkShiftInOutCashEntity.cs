using Dapper.Contrib.Extensions;
using System;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 班次投入或取出的现金金额
    /// <para>内  容：封装班次投入或取出的现金金额属性</para>
    /// <para>修改时间：2015-01-10</para>
    /// </summary>
    [Table("BF_WorkShift_InOutCash")]
    public class WorkShiftInOutCashEntity
    {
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
		/// WorkShiftID
		/// </summary>
		public string WorkShiftID
		{ get; set; }
		/// <summary>
		/// Type
		/// </summary>
		public bool Type
		{ get; set; }
		/// <summary>
		/// Cash
		/// </summary>
		public decimal Cash
		{ get; set; }
		/// <summary>
		/// InOutTime
		/// </summary>
		public DateTime InOutTime
		{ get; set; }
		/// <summary>
		/// UploadTime
		/// </summary>
		public DateTime? UploadTime
		{ get; set; }
		/// <summary>
		/// UploadStatus
		/// </summary>
		public char UploadStatus
		{ get; set; }
        /// <summary>
        /// 关联员工名称
        /// </summary>
        [Write(false)]
        public string ETypeName { set; get; }

        /// <summary>
        /// 关联员工ID
        /// </summary>
        [Write(false)]
        public string ETypeID { set; get; }
        #endregion Model
    }
}
