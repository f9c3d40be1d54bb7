/*
 * Reprices the lines a gift-type promotion covers and is one of the IPromoResult handlers that
 * OverTotalPromo.MatchVip reaches through PromoResultFac. Each line gets the supplied discount
 * factor, and its JPrice and LightTotal are rebuilt from it. Unlike MinusPromoResult, it leaves
 * the order's preference dictionary untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Common;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Castle.DynamicProxy;
using GalaSoft.MvvmLight;

namespace Welrera.Retail.Promo.PromoResultImps
{
    /// <summary>
    /// 赠品
    /// </summary>
    public class GiftPromoResult : IPromoResult
    {
        #region IBusinessPlugin- 该插件基本属性（默认）

        public string Name
        {
            get { return "赠品"; }
        }

        public BusinessPluginType Type
        {
            get { return BusinessPluginType.Engin; }
        }

        public PromoResultType PromoResultType
        {
            get { return PromoResultType.Gift; }
        }

        #endregion

        #region IInterceptor - 拦截器 （可不重写）

        public void Intercept(IInvocation invocation)
        {
            if (invocation.Method.Name == "AlterCount")
            {

            }
            invocation.Proceed();
        }

        #endregion

        #region public methods

        public void Init(ViewModelBase viewModel)
        {

        }

        /// <summary>
        /// 方法实现
        /// 根据活动实现类型，在原单商品数据进行再处理，然后刷新商品列表
        /// </summary>
        /// <param name="dly"></param>
        /// <param name="ptypeEntityList"></param>
        /// <param name="ptypeEntityListall"></param>
        /// <param name="orderPromoPreferences"></param>
        public void OperateOnResultType(PromotiondlyEntity dly, IList<PtypeShowEntity> ptypeEntityList, IDictionary<string, PromotiondlyEntity> orderPromoPreferences, decimal vipdiscount = 1, IList<PtypeShowEntity> ptypeEntityListall = null, PromotionShowEntity promo = null, PtypeShowEntity ptype = null)
        {
            // A null or empty list leaves everything unchanged; dly, ptypeEntityListall, promo and
            // ptype are not read here. For example, Price 20, Count 2 and vipdiscount 1 give
            // JPrice 20 and LightTotal 40.
            if (ptypeEntityList != null && ptypeEntityList.Any())
            {
                foreach (PtypeShowEntity temp in ptypeEntityList)
                {
                    temp.Discount = vipdiscount;
                    temp.JPrice = temp.Price * temp.Discount;
                    temp.LightTotal = temp.JPrice * temp.Count;
                    temp.IsCombos = false;
                }
            }
        } 

        #endregion
    
        /// <summary>
        /// 验证赠品有效性，是否被拆散了
        /// </summary>
        /// <param name="ptypeEntityList"></param>
        /// <returns></returns>
        public bool ChcekGiveaway(IList<PtypeShowEntity> ptypeEntityList)
        {
            // Always reports the gifts as intact without inspecting any line.
            return true;
        }
    }
}
