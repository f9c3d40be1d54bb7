/*
 * Reports a gift or reminder promotion: it returns a successful result that carries the tier's
 * message and a snapshot of the items, without working out any amount off.
 */
using System.Linq;
using Welrera.Retail.ErpPromo;
using Welrera.Retail.ErpPromo.Entity;
using System.Collections.Generic;


namespace Welrera.Retail.Promo.PromoResultImps
{
    /// <summary>
    /// 满赠促销时的结果
    /// </summary>
    public class RemindPromoResult:IErpPromoResult
    {
        /// <summary>
        /// 实现接口的促销类型
        /// </summary>
        public ErpPromoResultType PromoResultType
        {
            get { return ErpPromoResultType.Remind; } 
        }

        public PromoResult OperateOnResultType(PromotionWayDto way, IList<PromoPtypeEntity> ptypeEntityList, PromoParam param)
        {
            PromoResult result = new PromoResult();

            result.Success = true;
            result.PromUsedWay = way;
            result.UsedPtypes = ptypeEntityList.ToList().DeepClone();
            result.PromotionRuleDto = param.promo;
            // Only the tier's Message is shown. Preference is not set here, so this result adds to
            // the executer's total only whatever PromoResult already holds.
            result.Comment = way.Message;

            return result;
        }
    }
}
