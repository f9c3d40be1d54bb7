/*
 * Maps a BF_PromotionDly row, one tier or gift line of a promotion. These rows are kept in
 * PromotionNdxEntity.PromdlyList, and each has a Vchcode field that matches the header. Like
 * PromotionPlanEntity, it declares no key attribute.
 */
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 促销单明细（满额、满件档位与赠品）
    /// </summary>
    [Table("BF_PromotionDly")]
    public class PromotiondlyEntity
    {
        public string CompanyID { get; set; }
        public string Vchcode { get; set; }
        public string Dlyorder { get; set; }
        public decimal Num { get; set; }
        public decimal Discount { get; set; }
        public decimal Preference { get; set; }
        public decimal Total { get; set; }
        public string GiveawayId { get; set; }
        public decimal GiveawayNum { get; set; }
        public decimal GiveawayPrice { get; set; }
        public string Summary { get; set; }
    }
}
