/*
 * Extends the promotion header for order entry with two display lists. Its constructor starts four
 * of the five lists empty, so callers can add to them without null checks. PromoStoreList stays
 * null unless something sets it.
 */
using System.Collections.Generic;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 开单使用的促销单，明细列表创建时为空
    /// </summary>
    public class PromotionShowEntity : PromotionNdxEntity
    {
        public PromotionShowEntity()
        {
            this.PromdlyList = new List<PromotiondlyEntity>();
            this.PromPlanList = new List<PromotionPlanEntity>();
            this.PromoShowDlyList = new List<PromotionDlyShowEntity>();
            this.PromoShowPlanList = new List<PromotionPlanShowEntity>();
        }

        public List<PromotionPlanShowEntity> PromoShowPlanList { get; set; }
        public List<PromotionDlyShowEntity> PromoShowDlyList { get; set; }
    }
}
