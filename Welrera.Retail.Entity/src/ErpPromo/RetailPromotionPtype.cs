/*
 * Maps one promoted product to a row of BF_RetailPromotionPtype through Dapper.Contrib; both
 * display subclasses add nothing to their bases.
 */
using Dapper.Contrib.Extensions;
using System;

namespace Welrera.Retail.Entity.ErpPromo
{
    /// <summary>
    /// 门店零售促销商品
    /// </summary>
    [Table("BF_RetailPromotionPtype")]
    public class RetailPromotionPtype
    {
        /// <summary>
        /// With ExplicitKey, the caller must set Id before insert; the database does not generate
        /// it.
        /// </summary>
        [ExplicitKey]
        public UInt64 Id { get; set; }

        public UInt64 RuleId { get; set; }

        public UInt64 PtypeId { get; set; }

        public UInt64 CompanyId { get; set; }

        public decimal OptimalPrice { get; set; }
    }

    /// <summary>
    /// 门店零售促销方案
    /// </summary>
    public class RetailPromotionWayShowEntity : RetailPromotionWay
    {

    }

    /// <summary>
    /// 门店零售促销商品
    /// </summary>
    public class RetailPromotionPtypeShowEntity : RetailPromotionPtype
    { }
}
