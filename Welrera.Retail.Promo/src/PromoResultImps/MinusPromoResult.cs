/*
 * Reprices the lines an instant-discount promotion covers and records the tier it reached in the
 * order's preference dictionary, keyed by the tier's Vchcode as a string.
 * OverTotalPromo.CheckAllPreferenceMatched later compares that entry's Total with the list value
 * of the lines tagged with the same code. It drops the entry when those lines fall short.
 */
using System;
using System.Collections.Generic;
using Welrera.Retail.Common;
using Welrera.Retail.Entity.Enum;
using Castle.DynamicProxy;
using Welrera.Retail.Entity;
using GalaSoft.MvvmLight;

namespace Welrera.Retail.Promo.PromoResultImps
{
    /// <summary>
    /// 立减
    /// </summary>
    public class MinusPromoResult : IPromoResult
    {
        #region IBusinessPlugin- 该插件基本属性（默认）

        public string Name
        {
            get { return "立减"; }
        }

        public BusinessPluginType Type
        {
            get { return BusinessPluginType.Engin; }
        }

        public PromoResultType PromoResultType
        {
            get { return PromoResultType.Minus; }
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
        /// <param name="orderPromoPreferences"></param>
        public void OperateOnResultType(PromotiondlyEntity dly, IList<PtypeShowEntity> ptypeEntityList, IDictionary<string, PromotiondlyEntity> orderPromoPreferences, decimal vipdiscount = 1M, IList<PtypeShowEntity> ptypeEntityListall = null, PromotionShowEntity promo = null, PtypeShowEntity ptype = null)
        {
            // The list must not be null; OverTotalPromo.MatchVip calls here only with a non-empty
            // list. For example, Price 15, Count 4 and vipdiscount 0.8 give JPrice 12 and
            // LightTotal 48.
            foreach (PtypeShowEntity temp in ptypeEntityList)
            {
                temp.Discount = vipdiscount;
                temp.JPrice = temp.Price * temp.Discount;
                temp.LightTotal = temp.JPrice * temp.Count;
                temp.IsCombos = false;
            }
            // Inserts or overwrites the entry, so a later run replaces the stored tier with the
            // newly reached one instead of failing on a duplicate key.
            if (orderPromoPreferences.ContainsKey(dly.Vchcode.ToString()))
            {
                orderPromoPreferences[dly.Vchcode.ToString()] = dly;
            }
            else { orderPromoPreferences.Add(dly.Vchcode.ToString(), dly); }
        } 

        #endregion

        /// <summary>
        /// 立减不存在赠送的问题
        /// </summary>
        /// <param name="ptypeEntityList"></param>
        /// <returns></returns>
        public bool ChcekGiveaway(IList<PtypeShowEntity> ptypeEntityList)
        {
            // Always returns true without inspecting any line.
            return true;
        }
    }
}
