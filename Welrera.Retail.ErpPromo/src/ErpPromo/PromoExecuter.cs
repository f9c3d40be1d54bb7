/*
 * Runs a set of promotions against one order's items and collects the ones that succeed. The rule
 * list is built once per process by ErpPromoFac and shared by all calls. InvokePromo sorts the
 * promotions and gives each one to every rule, adding each successful result and its Preference to
 * a PromoResultAll. The rules change the shared item list and PromoParam as they run, so the sort
 * order decides which promotion claims an item first.
 */
using System;
using System.Linq;
using Welrera.Retail.ErpPromo.Entity;
using System.Collections.Generic;
using Welrera.Retail.ErpPromo.PromoImps;

namespace Welrera.Retail.ErpPromo
{
    /// <summary>
    /// 促销执行引擎
    /// </summary>
    public class PromoExecuter
    {
        //促销规则集合
        private static IList<IErpPromo> promoBusinessList;

        static PromoExecuter()
        {
            // This runs once, on first use of the class, so rule classes are found by reflection
            // one time and not on every order.
            promoBusinessList = new ErpPromoFac().CreatePromoRuleList();        
        }

        /// <summary>
        /// 执行促销规则接口
        /// </summary>
        /// <param name="PromoList">促销规则,该规则已经是根据当前时间段应该获取的促销规则集合</param>
        /// <param name="ptypeList">订单中的商品列表</param>
        /// <param name="param">促销参数</param>
        /// <returns></returns>
        public static PromoResultAll InvokePromo(IList<PromotionRuleDto> PromoList, IList<PromoPtypeEntity> ptypeList, PromoParam param)
        {
            try
            {
                //先执行优惠券促销，按优惠券促销等级执行
                List<PromotionRuleDto> ls = PromoList.Where(x => x.RuleType == 1).OrderBy(x => x.Rulesort).ToList();
                //再执行其他促销，按促销等级执行
                var ls2 = PromoList.Where(x => x.RuleType != 1).OrderBy(x => x.Rulesort).ToList();

                // Coupon promotions (RuleType 1) come first, by Rulesort, then all others by
                // Rulesort. OrderBy is stable, so equal Rulesort values keep their input order.
                // For example, RuleType/Rulesort pairs (2,1),(1,5),(3,0) run as (1,5),(3,0),(2,1).
                ls.AddRange(ls2);
                PromoList = ls;

                PromoResultAll promoResultAll = new PromoResultAll();

                promoResultAll.PromoResult = new List<PromoResult>();

                foreach (var promo in PromoList)
                {
                    // Each promotion is offered to every rule. Every rule shown first calls
                    // BasePromo, which refuses a promotion whose RuleType differs from the rule's
                    // PromoType, so normally only the matching rule can report success.
                    foreach (var promoRule in promoBusinessList)
                    {
                        //执行促销方法
                        PromoResult promoResult = promoRule.OperateOrderPtype(promo, ptypeList, param);

                        //如果促销成功，计算优惠金额
                        if (promoResult.Success)
                        {
                            // A failed result is dropped, but a rule may already have changed the
                            // items or param before it failed.
                            promoResultAll.PromoResult.Add(promoResult);
                            promoResultAll.TotalPrference += promoResult.Preference;
                        }
                    }
                }

                // The same item objects the rules changed are returned, so callers see the final
                // prices, discounts and promotion marks.
                promoResultAll.PtypeList = ptypeList;

                return promoResultAll;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }  
    }
}
