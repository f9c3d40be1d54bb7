/*
 * Coupon promotion result: a Promo-kind plugin that reports PromoResultType.Coupon, so
 * PromoResultFac returns it for coupon requests. Applying it leaves item prices untouched and only
 * records the promotion detail in the order's preference map for later saving.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Castle.DynamicProxy;
using GalaSoft.MvvmLight;
using System.Collections.Generic;

namespace Welrera.Retail.Promo.PromoResultImps
{
    /// <summary>
    /// 优惠劵
    /// </summary>
    public class CouponPromoResult : IPromoResult
    {
        #region IBusinessPlugin 成员

        public string Name
        {
            get { return "优惠券"; }
        }

        public BusinessPluginType Type
        {
            get { return BusinessPluginType.Promo; }
        }

        #endregion
        #region IPromoResult 成员

        public PromoResultType PromoResultType
        {
            get { return PromoResultType.Coupon; }
        }

        #endregion



        #region IInterceptor 成员

        /// <summary>
        /// 拦截代理
        /// </summary>
        public void Intercept(IInvocation invocation)
        {
            if (invocation.Method.Name == "AlterCount")
            {
            }
            // Every intercepted call, AlterCount included, is passed straight on to its target.
            invocation.Proceed();
        }

        #endregion
        #region IPromoResult 成员

        public void Init(ViewModelBase viewModel)
        {
        }

        /// <summary>
        /// 对该促销的结果进行描述,具体操作，折扣，赠送
        /// </summary>
        /// <param name="orderPromoPreferences">最终保存键值对</param>
        public void OperateOnResultType(PromotiondlyEntity dly, IList<PtypeShowEntity> ptypeEntityList, IDictionary<string, PromotiondlyEntity> orderPromoPreferences, decimal vipdiscount = 1m, IList<PtypeShowEntity> ptypeEntityListall = null, PromotionShowEntity promo = null, PtypeShowEntity ptype = null)
        {
            // The map is keyed by the detail's Vchcode as text. A second detail with the same code
            // replaces the first instead of throwing, as Add would on a duplicate key.
            if (orderPromoPreferences.ContainsKey(dly.Vchcode.ToString()))
                orderPromoPreferences[dly.Vchcode.ToString()] = dly;
            else
                orderPromoPreferences.Add(dly.Vchcode.ToString(), dly);
        }

        public bool ChcekGiveaway(IList<PtypeShowEntity> ptypeEntityList)
        {
            // Reports the giveaway check as passed for any list, including null.
            return true;
        }

        #endregion
    }
}
