using Dapper.Contrib.Extensions;
using System;

namespace Welrera.Retail.Entity.ErpPromo
{
    /// <summary>
    /// 门店零售活动优惠方式
    /// <para>主要用于款满制</para>
    /// <para>满赠按指定厂家品牌数量优惠金额大于等于限制 则送 满赠</para>
    /// <para>可多条满制</para>
    /// </summary>
    [Table("BF_RetailPromotionWay")]
    public class RetailPromotionWay
    {
        /// <summary>
        /// One threshold tier of a rule; a rule can hold several ways, linked by Ruleid. Id is an
        /// explicit key.
        /// </summary>
        [ExplicitKey]
        public UInt64 Id { get; set; }

        /// <summary>
        /// 规则Id
        /// </summary>
        public UInt64 Ruleid { get; set; }
        /// <summary>
        /// 限制总数量（+=0）
        /// </summary>
        public int LimitTotalNum { get; set; }

        /// <summary>
        /// 限制ptype 总金额（优惠活动后，要减）（总金额=0.00）
        /// </summary>
        public decimal LimitTotalPrice { get; set; }

        /// <summary>
        /// 优惠方案 提示
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 优惠折扣
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal Preference { get; set; }

        /// <summary>
        /// Company that owns the tier.
        /// </summary>
        public UInt64 CompanyId { get; set; }
    }
}
