/*
 * Applies a special-price promotion ("特价"): it sets each eligible item to a fixed promotional
 * price once its quantity reaches a minimum. After the base checks it finds untaken order items
 * listed in the promotion and refuses members-only promotions when there is no member. It sums
 * each product's quantity in base units across all order lines. Each qualifying line gets the
 * promotion's OptimalPrice, with the discount cleared and the price scaled up for larger units. It
 * returns a snapshot of the candidate lines and how many lines it repriced.
 */
using System.Linq;
using Welrera.Retail.ErpPromo;
using Welrera.Retail.ErpPromo.Entity;
using System.Collections.Generic;
using Welrera.Retail.ErpPromo.PromoImps;


namespace Welrera.Retail.Promo.PromoImps
{
    /// <summary>
    /// 特价促销
    /// </summary>
    public class SpePricePromo:BasePromo,IErpPromo
    {
        public string Name
        {
            get { return "特价"; }
        }

        public SpePricePromo()
        {
            this.PromoType = ErpPromoType.SpecialPrice;
        }

        public override PromoResult OperateOrderPtype(PromotionRuleDto promo, IList<PromoPtypeEntity> ptypeEntityList, PromoParam param)
        {
            var result = base.OperateOrderPtype(promo, ptypeEntityList, param);

            if (!result.Success) return result;

            //查询促销商品是否存在
            List<PromoPtypeEntity> minptypeEntityList = ptypeEntityList.ToList().Where(x => x.IsErpPromoTaken == false && promo.PromotionPtypes.Any(pp => pp.PtypeId == x.Id)).ToList();
            // When none of the promotion's products are left untaken, the else branch returns a
            // failed result.
            if (minptypeEntityList.Any())
            {
                //>>如果促销方案含有会员折扣，且本次订单含有会员，则执行活动，否则不执行
                //计算订单中包含的会员折扣
                bool HasVip = param.HasVip;
                // A members-only special price needs a member on the order.
                if (promo.IsVipMember && !HasVip)
                {
                    result.Success = false;
                    return result;
                }

                //如果特价促销存在会员折扣，则根据是否可以叠加会员折扣来计算价格
                param.VipDiscountSum = HasVip && promo.CanVipDiscount;

                //执行特价规则
                int AllSpePrice = 0;//总共执行特价商品的数目
                // Every promotion product is paired with every candidate line, and a line is
                // repriced only in the pass where its Id equals that product's PtypeId.
                foreach (var promoPtype in promo.PromotionPtypes)
                {
                    foreach (var item in minptypeEntityList)
                    {
                       //用来判断是否满最低数量
                        var curGoods =minptypeEntityList.Where(x =>x.Id==item.Id).ToList();
                        // Quantity is counted in base units across all lines of the same product.
                        // Lines of Count 2 at UnitRate 6 and Count 3 at UnitRate 1 give 15, which
                        // meets a LimitPtypeCount of 10.
                        decimal sumNumber = curGoods.Sum(x => x.Count * x.UnitRate);//购物车中当前商品的数量（小单位）

                        if (sumNumber >= promo.LimitPtypeCount)
                        {
                            if (!param.IsSumPromo) 
                            {
                                // The line is claimed in every pass where its product meets the
                                // minimum, even in passes for other promotion products, unless
                                // promotions stack.
                                item.IsErpPromoTaken = true;
                            }
                            //有可能促销方案一下有2种商品，所以需要判断
                            if (item.Id == promoPtype.PtypeId)
                            {
                                item.IsPromo = true;
                                item.Discount = 1;
                                // Discount is set to 1 so the special price is not reduced further
                                // by a member discount or an earlier discount.
                                item.Price = promoPtype.OptimalPrice;
                                item.Comment = item.Comment + "[促销:" + promo.RuleName  + "]";
                                item.IsSpecial = true;
                                if (item.Unit > 1)//大单位
                                {
                                    // OptimalPrice is treated as a price per base unit. With
                                    // OptimalPrice 5, UnitRate 6 and Unit 2, the line price
                                    // becomes 30.
                                    item.Price = item.Price * item.UnitRate;//商品的零售价按详细单位中的数量重新计算
                                }
                                // This counts repriced lines, not units. It decides success and
                                // appears in the result comment.
                                AllSpePrice++;//执行促销商品数量
                            }
                        }
                    }
                }

                // This failed result stands when no line reached the minimum quantity.
                result = new PromoResult() { Success = false, PromUsedWay = null, PromotionRuleDto = param.promo };
                //如果有特价商品，返回
                if (AllSpePrice > 0)
                {
                    // UsedPtypes holds copies of all candidate lines, including ones that did not
                    // meet the minimum, taken after repricing so later promotions cannot change
                    // them.
                    result = new PromoResult() { Success = true, PromUsedWay = null, UsedPtypes = minptypeEntityList.ToList().DeepClone<PromoPtypeEntity>(), Comment = string.Format("共执行[{0}]个特价", AllSpePrice), PromotionRuleDto = param.promo};
                }
                return result;
            }
            else
            {
                var iResult = new PromoResult() { Success = false, PromUsedWay = null, PromotionRuleDto = param.promo };
                return iResult;
            }
        }
    }
}
