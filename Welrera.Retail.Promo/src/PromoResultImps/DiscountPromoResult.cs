/*
 * Discount promotion result, reported as PromoResultType.Discount and returned by PromoResultFac
 * for discount requests. Applying it rewrites each given item's discount, unit price and line
 * total in place, and folds the member discount into the promotion rate.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Castle.DynamicProxy;
using GalaSoft.MvvmLight;
using System.Collections.Generic;
using System.Linq;

namespace Welrera.Retail.Promo.PromoResultImps
{
    /// <summary>
    /// 折扣
    /// </summary>
    public class DiscountPromoResult : IPromoResult
    {
        #region IBusinessPlugin 成员

        public string Name
        {
            get { return "折扣"; }
        }

        public BusinessPluginType Type
        {
            get { return BusinessPluginType.Promo; }
        }

        #endregion
        #region IPromoResult 成员

        public PromoResultType PromoResultType
        {
            get { return PromoResultType.Discount; }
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
        /// <param name="vipdiscount">会员优惠</param>
        /// <param name="ptypeEntityListall">整个订单其他商品</param>
        public void OperateOnResultType(PromotiondlyEntity dly, IList<PtypeShowEntity> ptypeEntityList, IDictionary<string, PromotiondlyEntity> orderPromoPreferences,decimal vipdiscount = 1m, IList<PtypeShowEntity> ptypeEntityListall = null, PromotionShowEntity promo = null, PtypeShowEntity ptype = null)
        {
            // A null or empty list leaves every item unchanged.
            if (ptypeEntityList!= null && ptypeEntityList.Any())
            {
                foreach (var ptypeEntity in ptypeEntityList)
                {
                    // The two rates multiply: a promotion Discount of 0.9 with vipdiscount 0.95
                    // gives 0.855. The default vipdiscount of 1 keeps the promotion rate as it is.
                    ptypeEntity.Discount = dly.Discount * vipdiscount;
                    // This must follow the Discount assignment because it reads the new value.
                    // With Price 100 and Discount 0.855, JPrice is 85.5, and with Count 2 the next
                    // line makes LightTotal 171.
                    ptypeEntity.JPrice = ptypeEntity.Price * ptypeEntity.Discount;
                    ptypeEntity.LightTotal = ptypeEntity.JPrice * ptypeEntity.Count;
                    // Items priced by this result are marked as not part of a combo.
                    ptypeEntity.IsCombos = false;
                }
            }
        }

        public bool ChcekGiveaway(IList<PtypeShowEntity> ptypeEntityList)
        {
            return true;
        }

        #endregion
    }
}
