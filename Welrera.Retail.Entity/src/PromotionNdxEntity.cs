/*
 * Maps the header of a promotion in BF_Promotionndx and holds three child lists in memory: tier
 * and gift lines, product lines and stores. All three lists are Write(false), so Dapper.Contrib
 * saves only the header. Each child type carries a Vchcode field with the same name as this key.
 * PromotionShowEntity derives from this class for order entry.
 */
using Dapper.Contrib.Extensions;
using System;
using System.Collections.Generic;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 促销单（套餐、特价、满量、满额），以单据编号Vchcode为键
    /// </summary>
    [Table("BF_Promotionndx")]
    public class PromotionNdxEntity
    {
        [ExplicitKey]
        public string Vchcode { get; set; }
        public string CompanyID { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// 促销员（套餐编码）
        /// </summary>
        public string MCode { get; set; }
        /// <summary>
        /// 促销类型 1套餐 2特价 3满量 其它满额
        /// </summary>
        public int Type { get; set; }
        public int ResultType { get; set; }
        public string Stores { get; set; }
        public bool IsStop { get; set; }
        public bool Deleted { get; set; }
        public bool AllPos { get; set; }
        public bool AllPtype { get; set; }
        public bool UseDate { get; set; }
        public bool UseTime { get; set; }
        public DateTime PromoStartDate { get; set; }
        public DateTime PromoEndDate { get; set; }
        public DateTime PromoStartTime { get; set; }
        public DateTime PromoEndTIme { get; set; }
        /// <summary>
        /// 使用日期，空为每天
        /// </summary>
        public string PromoDays { get; set; }
        public int PromoDayType { get; set; }
        public int VipuseType { get; set; }
        public int Limitptypecount { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime ModifyTime { get; set; }

        /// <summary>
        /// Not written by Dapper.Contrib. The list is null unless a caller or a subclass such as
        /// PromotionShowEntity fills it.
        /// </summary>
        [Write(false)]
        public List<PromotiondlyEntity> PromdlyList { get; set; }
        [Write(false)]
        public List<PromotionPlanEntity> PromPlanList { get; set; }
        [Write(false)]
        public List<PromotionStoresEntity> PromoStoreList { get; set; }
    }
}
