using Dapper.Contrib.Extensions;
using System;
namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 会员价
    /// </summary>
    [Table("BF_VipPrice")]
    public class BFVipPriceEntity
    {
        #region Model
        /// <summary>
        /// Explicit key: Id must be set before insert. One row holds five level prices for a
        /// product, unit and store.
        /// </summary>
        [ExplicitKey]
        public string Id
		{ get; set; }
		/// <summary>
		/// 公司ID
		/// </summary>
		public string CompanyId
		{ get; set; }
		/// <summary>
		/// 货品ID
		/// </summary>
		public string PtypeId
		{ get; set; }
		/// <summary>
		/// 单位值
		/// </summary>
		public int Unit
		{ get; set; }
		/// <summary>
		/// 上传时间
		/// </summary>
		public DateTime ModifiedTime
		{ get; set; }
		/// <summary>
		/// 一级会员价
		/// </summary>
		public decimal FirstVipPrice
		{ get; set; }
		/// <summary>
		/// 二级会员价
		/// </summary>
		public decimal SecondVipPrice
		{ get; set; }
		/// <summary>
		/// 三级会员价
		/// </summary>
		public decimal ThirdVipPrice
		{ get; set; }
		/// <summary>
		/// 四级会员价
		/// </summary>
		public decimal FourthVipPrice
		{ get; set; }
		/// <summary>
		/// Fifth-level member price.
		/// </summary>
		public decimal FifthVipPrice
		{ get; set; }

        /// <summary>
        /// 门店ID
        /// </summary>
        public string StoreId
        { get; set; }

        #endregion Model
    }
}
