/*
 * Applies a quantity-threshold promotion. Order items covered by the rule are gathered, or every
 * item for a store-wide rule, skipping any already taken by an earlier ERP promotion. Their
 * base-unit quantity and subtotal go into param. The way with the highest threshold reached is
 * chosen. The items are then marked and handed to the result handler for the rule's WayType.
 */
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.ErpPromo.Entity;

namespace Welrera.Retail.ErpPromo.PromoImps
{
    public class OverNumPromo : BasePromo, IErpPromo
    {
        public OverNumPromo()
        {
            base.PromoType = ErpPromoType.OverNum;
        }

        public override PromoResult OperateOrderPtype(PromotionRuleDto promo, IList<PromoPtypeEntity> ptypeEntityList,
            PromoParam param)
        {
            var result = base.OperateOrderPtype(promo, ptypeEntityList, param);
            if (!result.Success)
            {
                return result;
            }

            decimal promoTotal;
            decimal promoNum = 0;//商品已参与活动的计数

            // An item fits when some PromotionPtypes entry has its Id as PtypeId and no earlier
            // ERP promotion took it.
            var ptypeEntityFitList = ptypeEntityList.Where(p => promo.PromotionPtypes.Where(pp => pp.PtypeId == p.Id).Any() && !p.IsErpPromoTaken).ToList();
            if (promo.IsAllPtype)
            {
                ptypeEntityFitList = ptypeEntityList.Where(x => !x.IsErpPromoTaken).ToList();
            }

            // Quantity in base units, e.g. 2 boxes at UnitRate 6 plus 3 pieces at rate 1 gives 15.
            promoNum = ptypeEntityFitList.Sum(x => x.Count * x.UnitRate);

            promoTotal = 0;

            // Price 10, Count 2, Discount 0.9 equal to VipDiscount 0.9 counts as 20, not 18; any
            // other discount still applies.
            if (param.HasVip && !param.VipDiscountSum)
            {
                //所有商品只参与促销 不参与会员折扣
                foreach (var item in ptypeEntityFitList)
                {
                    if (item.Discount == param.VipDiscount)
                    {
                        promoTotal += item.Price * item.Count;
                        item.PromoTotal = item.Price * item.Count;
                    }
                    else
                    {
                        promoTotal += item.Price * item.Count * item.Discount;
                        item.PromoTotal = item.Price * item.Count * item.Discount;
                    }
                }
            }
            else
            {
                ptypeEntityFitList.ForEach(item =>
                {
                    promoTotal += (item.Price * item.Count * item.Discount);
                    item.PromoTotal = item.Price * item.Count * item.Discount;
                });
            }

            param.PromoCalcTotal = promoTotal;
            param.PromoCalcNum = promoNum;

            var hasVip = param.HasVip;

            // 判断是否只适用于会员的活动
            if (promo.IsVipMember && !hasVip)
            {
                result.Success = false;
                return result;
            }

            // With thresholds 3, 5 and 10 and promoNum 7, the way at 5 wins; if none is reached
            // the result fails.
            var promowWay = promo.PromotionWay.OrderByDescending(x => x.LimitTotalNum)
                .Where(x => x.LimitTotalNum <= promoNum).FirstOrDefault();

            //促销方式根据【商品总数量】
            PromoResultType = (ErpPromoResultType)promo.WayType;
            if (promowWay != null&& ptypeEntityFitList.Any())
            {
                //可参加活动的商品信息
                if (!param.IsSumPromo)
                {
                    ptypeEntityFitList.ForEach(x => { x.IsErpPromoTaken = true; });
                }

                ptypeEntityFitList.ForEach(p =>
                {
                    p.IsPromo = true;
                    p.RuleId = promo.Id;
                    p.Comment = p.Comment + "[促销:" + promo.RuleName + "]";
                    // Matches the undiscounted subtotal above by clearing the VIP discount on
                    // these items.
                    if (!param.VipDiscountSum && p.Discount == param.VipDiscount)
                    {
                        p.Discount = 1;
                    }
                });

                IErpPromoResult erpPromoResult = ErpPromoResultFac.CreatePromoResult((ErpPromoResultType)promo.WayType);
                result = erpPromoResult.OperateOnResultType(promowWay, ptypeEntityFitList, param);
                return result;
            }
            else
            {
                result.Success = false;
                return result;
            }
        }
    }
}
