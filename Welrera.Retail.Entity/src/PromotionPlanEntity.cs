/*
 * Maps a BF_PromotionPlan row, one product line of a promotion, with a Vchcode field matching the
 * header's key. PromotionNdxEntity keeps these in PromPlanList, and PromotionPlanShowEntity
 * extends the class without adding members.
 */
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 促销商品明细
    /// </summary>
    [Table("BF_PromotionPlan")]
    public class PromotionPlanEntity
    {
        public string CompanyID { get; set; }
        public string PlanId { get; set; }
        public string Vchcode { get; set; }
        public string PtypeId { get; set; }
        public decimal Num { get; set; }
        public decimal Price { get; set; }
        public decimal Total { get; set; }
        public int Unit { get; set; }
        public string Comment { get; set; }
    }
}
