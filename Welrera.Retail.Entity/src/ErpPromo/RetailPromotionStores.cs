/*
 * Maps a row of BF_RetailPromotionStore that links one store to one promotion rule;
 * RetailPromotionRule keeps these in its PromotionStores list.
 */
using Dapper.Contrib.Extensions;
using System;

namespace Welrera.Retail.Entity.ErpPromo
{
    /// <summary>
    /// 门店零售活动门店实体
    /// </summary>
    [Table("BF_RetailPromotionStore")]
    public class RetailPromotionStores
    {
        /// <summary>
        /// The caller supplies Id before insert.
        /// </summary>
        [ExplicitKey]
        public UInt64 Id { get; set; }

        /// <summary>
        /// 门店Id
        /// </summary>
        public UInt64 Storeid { get; set; }

        /// <summary>
        /// 规则Id
        /// </summary>
        public UInt64 Ruleid { get; set; }

        public UInt64 CompanyId { get; set; }
    }
}
