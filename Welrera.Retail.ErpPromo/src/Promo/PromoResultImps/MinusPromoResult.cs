/*
 * Gives a fixed amount off when a tier qualifies. The discount is the tier's Preference no matter
 * how far the total goes past the threshold. The result records the tier, a snapshot of the items,
 * the promotion, and a message that depends on RuleType.
 */
using System.Linq;
using Welrera.Retail.ErpPromo;
using Welrera.Retail.ErpPromo.Entity;
using System.Collections.Generic;


namespace Welrera.Retail.Promo.PromoResultImps
{
    /// <summary>
    /// 立减促销
    /// </summary>
    public class MinusPromoResult: IErpPromoResult
    {
        public string Name
        {
            get { return "立减"; }
        }

        /// <summary>
        /// 实现接口的促销类型
        /// </summary>
        public ErpPromoResultType PromoResultType
        {
            get { return ErpPromoResultType.Minus; } 
        }

        /// <summary>
        /// 执行立减促销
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
            result.UsedPtypes = ptypeEntityList.ToList().DeepClone();
            result.PromotionRuleDto = param.promo;

            // With a 200 threshold and Preference 20, a total of 200 and a total of 290 both get
            // 20 off.
            decimal preference = way.Preference;
            result.Preference = preference;

            //促销提示显示信息
            if (param.promo.RuleType == 3)
            {
                // The tier's Preference fills both the "minus" and the "discount amount" slots,
                // since they are the same value here. RuleTypes other than 2 and 3 leave Comment
                // unset.
                result.Comment = string.Format("参与促销商品数量[{0}],使用满[{1}]数量减[{2}]促销,优惠金额[{3}]", param.PromoCalcNum, way.LimitTotalNum, way.Preference, preference);
            }
            else if (param.promo.RuleType == 2)
            {
                result.Comment = string.Format("参与促销金额[{0}],使用满[{1}]金额减[{2}]促销,优惠金额[{3}]", param.PromoCalcTotal, way.LimitTotalPrice, way.Preference, preference);
            }

            return result;
        }
    }
}
