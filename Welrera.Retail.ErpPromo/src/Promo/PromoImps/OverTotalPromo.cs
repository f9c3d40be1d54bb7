/*
 * Applies a spend-threshold promotion ("满额"): it totals the eligible items and applies the highest
 * tier the total reaches. After the base checks it picks the untaken items the promotion covers,
 * or every untaken item for a store-wide promotion. It stores the total in
 * PromoParam.PromoCalcTotal. It then chooses the highest PromotionWay tier whose LimitTotalPrice
 * does not exceed that total. If a tier qualifies, it marks the items and hands them to the
 * IErpPromoResult that matches the promotion's WayType, which calculates the discount from
 * PromoCalcTotal.
 */
using System.Linq;
using Welrera.Retail.ErpPromo;
using Welrera.Retail.Promo.PromoResultImps;
using Welrera.Retail.ErpPromo.Entity;
using System.Collections.Generic;
using Welrera.Retail.ErpPromo.PromoImps;


namespace Welrera.Retail.Promo.PromoImps
{
    /// <summary>
    /// 满额促销
    /// </summary>
    public class OverTotalPromo : BasePromo, IErpPromo
    {
        public string Name
        {
            get { return "满额"; }
        }

        public OverTotalPromo()
        {
            // BasePromo compares this PromoType with promo.RuleType, so this rule acts only on
            // promotions of that type.
            this.PromoType = ErpPromoType.OverTotal;
        }

        /// <summary>
        /// 执行促销规则
        /// </summary>
        /// <param name="promo">促销规则</param>
        /// <param name="ptypeEntityList">订单中的商品</param>
        /// <param name="param">促销参数</param>
        /// <returns></returns>
        public override PromoResult OperateOrderPtype(PromotionRuleDto promo, IList<PromoPtypeEntity> ptypeEntityList, PromoParam param)
        {
            var result = base.OperateOrderPtype(promo, ptypeEntityList, param);

            if (!result.Success) return result;

            //促销商品的总零售金额
            decimal total = 0;
            // Items already claimed by an earlier promotion (IsErpPromoTaken) are left out, so
            // earlier promotions in the executer's order take priority.
            List<PromoPtypeEntity> promoPtypesEntityList = ptypeEntityList.ToList().Where(p => promo.PromotionPtypes.Any(pp => pp.PtypeId == p.Id) && p.IsErpPromoTaken == false).ToList();

            if (promo.IsAllPtype)//全场促销，会把所有商品算作促销商品   
            {
                // A store-wide promotion replaces the product list with all untaken items,
                // whatever PromotionPtypes holds.
                promoPtypesEntityList = ptypeEntityList.ToList().Where(x => x.IsErpPromoTaken==false).ToList();
            }
           
            //计算订单中包含的会员折扣 
            if (param.HasVip && !param.VipDiscountSum)
            {
                foreach (PromoPtypeEntity item in promoPtypesEntityList)
                {
                    // When the order has a member but this promotion cannot stack with the member
                    // discount, an item whose Discount equals the member discount counts at full
                    // price. For example, Price 10, Count 3, Discount 0.9 and VipDiscount 0.9 add
                    // 30. An item with Discount 0.8 still adds 24.
                    if (item.Discount == param.VipDiscount)
                    {
                        total += item.Price*item.Count;
                        item.PromoTotal = item.Price * item.Count;
                    }
                    else
                    {
                        total += item.Price * item.Count * item.Discount;//会员折扣所占的订单比例  特价商品的折扣已经计算过了。
                        item.PromoTotal = item.Price * item.Count * item.Discount;
                    }
                }
            }
            else
            {
                // Without that conflict every item counts at its current discount: Price 10, Count
                // 3, Discount 0.9 adds 27.
                promoPtypesEntityList.ForEach(item =>
                {
                    total += item.Price * item.Count * item.Discount;
                    item.PromoTotal = item.Price * item.Count * item.Discount;
                });
            }

            // DiscountPromoResult uses this amount as the base for its percentage discount.
            param.PromoCalcTotal = total;

            /////>>如果促销方案含有会员折扣，且本次订单含有会员，则执行活动，否则不执行
            var HasVip = param.HasVip;
            // A members-only promotion fails here when there is no member. Items' PromoTotal and
            // param.PromoCalcTotal have already been written by this point.
            if (promo.IsVipMember && !HasVip)
            {
                result.Success = false;
                return result;
            }

            // WayType is cast to ErpPromoResultType, and it also chooses the handler used below.
            // For the tier choice, with thresholds 100, 200 and 300 and a total of 250, the 200
            // tier is used. With a total of 80, no tier qualifies and the promotion fails.
            this.PromoResultType = (ErpPromoResultType)promo.WayType;

            //取满足金额条件的最高一档促销方式
            var way = promo.PromotionWay.OrderByDescending(x => x.LimitTotalPrice).Where(x => x.LimitTotalPrice <= total).FirstOrDefault();

            //促销商品也要考虑是否要叠加会员折扣，如果为叠加会员折扣，则在促销商品上也叠加会员折扣
            param.VipDiscountSum = promo.CanVipDiscount && param.HasVip;

            //查询出来的参与促销的促销也要参与活动，如果可以叠加则使用原有折扣Discount，否则折扣为1
            if (way != null && promoPtypesEntityList.Any())//执行符合活动的促销商品参与活动
            {   
                //促销时所有参与促销的商品都不再参与ERP自身的价格促销
                if (!param.IsSumPromo)
                {
                    // When promotions do not stack (IsSumPromo false), claiming the items keeps
                    // any later promotion from using them.
                    promoPtypesEntityList.ForEach(x => { x.IsErpPromoTaken = true; });
                }

                //促销商品要记录促销规则编号
                promoPtypesEntityList.ForEach(p => { p.IsPromo = true; p.RuleId = promo.Id; p.Comment = p.Comment + "[促销:" + promo.RuleName + "]"; if (!param.VipDiscountSum && p.Discount == param.VipDiscount) { p.Discount = 1; } });

                // If no handler in the assembly reports this WayType, the factory returns null and
                // the next line throws.
                IErpPromoResult iResult = ErpPromoResultFac.CreatePromoResult((ErpPromoResultType)promo.WayType);
                // The handler builds the final result and takes over Success, Preference and
                // Comment.
                result = iResult.OperateOnResultType(way, promoPtypesEntityList, param);

                return result;
            }
            else
            {
                // Reached when no tier qualifies or no eligible items are left. The items have not
                // been marked.
                result.Success = false;
                return result;
            }
        }
    }
}
