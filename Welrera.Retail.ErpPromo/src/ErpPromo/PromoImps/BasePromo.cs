/*
 * Holds the checks that every promotion rule runs before its own logic. It gives a rule its
 * PromoType and PromoResultType. OperateOrderPtype gives a success result only when a promotion is
 * present, its RuleType matches this rule's PromoType, and the order has items. On success it
 * stores the promotion and the member-discount stacking flag in PromoParam for the rest of the
 * pipeline.
 */
using System.Linq;
using Welrera.Retail.ErpPromo.Entity;
using System.Collections.Generic;


namespace Welrera.Retail.ErpPromo.PromoImps
{
    /// <summary>
    /// 所有促销的基础类
    /// </summary>
    public class BasePromo
    {
        /// <summary>
        /// 促销类型
        /// </summary>
        public virtual ErpPromoType PromoType { get; set; }

        /// <summary>
        /// 促销提示的类型
        /// </summary>
        public virtual ErpPromoResultType PromoResultType { get; set; }

        /// <summary>
        /// 订单促销基础类
        /// </summary>
        /// <param name="promo">促销活动</param>
        /// <param name="ptypeEntityList">参与促销的商品</param>
        /// <param name="param">促销参数</param>
        /// <returns></returns>
        public virtual PromoResult OperateOrderPtype(PromotionRuleDto promo, IList<PromoPtypeEntity> ptypeEntityList, PromoParam param)
        {
            // On any early return this result is handed back without Success being set, and
            // overriding rules return at once when Success is not true.
            PromoResult result = new PromoResult();

            if (promo == null) return result;

            // This check ties a rule to one promotion type: RuleType must equal the integer value
            // of PromoType.
            if (promo.RuleType != (int)this.PromoType) return result;

            if (ptypeEntityList == null || (!ptypeEntityList.Any())) return result;

            // Result handlers later read the promotion from param.promo (its RuleType and the
            // PromotionRuleDto on results), so the order is: this call first, then the handler.
            // The param is not null-checked, so a null param throws at this point.
            param.promo = promo;

            //如果可以叠加会员折扣，我们要加上
            param.VipDiscountSum = param.HasVip && promo.CanVipDiscount;

            // VipDiscountSum is true only when the order has a member and the promotion allows
            // stacking with the member discount. The rules use it to decide whether to keep or
            // drop an item's member discount.
            result.Success = true;
            return result;
        }
    }
}
