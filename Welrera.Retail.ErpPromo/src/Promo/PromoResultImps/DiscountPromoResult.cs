/*
 * Works out a percentage discount for a qualifying tier. The amount off is the promotion total
 * stored by the rule in PromoParam.PromoCalcTotal, times one minus the tier's Discount, rounded to
 * cents. The result records the tier, a snapshot of the items, the promotion, and a message that
 * depends on the promotion's RuleType.
 */
using System;
using System.Linq;
using Welrera.Retail.ErpPromo;
using Welrera.Retail.ErpPromo.Entity;
using System.Collections.Generic;


namespace Welrera.Retail.Promo.PromoResultImps
{
    /// <summary>
    /// 折扣促销
    /// </summary>
    public class DiscountPromoResult : IErpPromoResult
    {
        public string Name
        {
            get { return "折扣"; }
        }

        /// <summary>
        /// 实现接口的促销类型
        /// </summary>
        public ErpPromoResultType PromoResultType
        {
            get { return ErpPromoResultType.Discount; } 
        }

        /// <summary>
        /// 执行折扣促销
        /// </summary>
        /// <param name="way">满足条件的促销方式</param>
        /// <param name="ptypeEntityList">参与促销的商品</param>
        /// <param name="param">促销参数</param>
        /// <returns></returns>
        public PromoResult OperateOnResultType(PromotionWayDto way, IList<PromoPtypeEntity> ptypeEntityList, PromoParam param)
        {
            PromoResult result = new PromoResult();
            result.Success = true;
            result.PromUsedWay = way;
            // The snapshot is taken before the amount is worked out, but the items are not changed
            // here, so it matches their state after the rule marked them.
            result.UsedPtypes = ptypeEntityList.ToList().DeepClone();
            result.PromotionRuleDto = param.promo;

            //商品促销金额
            var PromoCalcTotal = param.PromoCalcTotal;
            //应优惠金额
            var preference = PromoCalcTotal - PromoCalcTotal * way.Discount;
            // way.Discount is the share still paid. A total of 123.45 at 0.9 gives 12.345 off, and
            // rounding away from zero makes it 12.35.
            preference = decimal.Round(preference, 2, MidpointRounding.AwayFromZero);
            result.Preference = preference;

            //促销提示显示信息
            if (param.promo.RuleType == 3)
            {
                // RuleType 3 messages use item counts and the tier's LimitTotalNum. RuleType 2
                // messages use amounts. Any other RuleType leaves Comment unset.
                result.Comment = string.Format("参与促销商品数量[{0}],使用满[{1}]数量[{2}]折优惠,优惠金额[{3}]", param.PromoCalcNum, way.LimitTotalNum, way.Discount, preference);
            }
            else if (param.promo.RuleType == 2)
            {
                result.Comment = string.Format("参与促销金额[{0}],使用满[{1}]金额[{2}]折优惠,优惠金额[{3}]", param.PromoCalcTotal, way.LimitTotalPrice, way.Discount, preference);
            }

            return result;
        }
    }
}
