using Dapper.Contrib.Extensions;
using System;
namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 付款账户信息
    /// </summary>
    [Table("BF_RechargePayment")]
    public class RechargePaymentEntity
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
		/// WorkID
		/// </summary>
		public string WorkID
		{ get; set; }
		/// <summary>
		/// PaymentTypeID
		/// </summary>
		public string PaymentTypeID
		{ get; set; }
		/// <summary>
		/// Total
		/// </summary>
		public decimal Total
		{ get; set; }
		/// <summary>
		/// AccountCode
		/// </summary>
		public string AccountCode
		{ get; set; }
		/// <summary>
		/// CreatDate
		/// </summary>
		public DateTime CreatDate
		{ get; set; }
        /// <summary>
        /// VIP充值类型
        /// </summary>
        public int RechargeType { set; get; }
        /// <summary>
        /// VIP充值员工流水号
        /// </summary>
        public string RechargeSerialNumber { set; get; }

        /// <summary>
        /// 当前账目名称
        /// </summary>
        [Write(false)]
        public string ATypeName { set; get; }

        #endregion Model
    }
}
