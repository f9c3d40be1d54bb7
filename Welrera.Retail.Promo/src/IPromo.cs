/*
 * Declares the contract for a promotion plugin, which is both a business plugin and a Castle
 * DynamicProxy interceptor. It exposes its promotion type and result type and applies itself to an
 * order through a void call, so any outcome surfaces through the passed objects, instance state or
 * the ReloadDiscount event.
 */
using System.Collections.Generic;
using Welrera.Retail.Common;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;

namespace Welrera.Retail.Promo
{
    /// <summary>
    /// Handlers receive only the sender, so a listener must ask the raising plugin itself for any
    /// state it needs.
    /// </summary>
    public delegate void PromoReloadDiscountEventHandler(object sender);
    /// <summary>
    /// 促销插件的接口
    /// </summary>
    public interface IPromo : IBusinessPlugin, Castle.DynamicProxy.IInterceptor
    {
        int Gobindex
        {
            get;
            set;
        }
        PromoType PromoType
        {
            get;
        }
        /// <summary>
        /// Unlike the read-only property on IPromoResult, this one also has a setter, so callers
        /// can assign a promotion's result type after construction.
        /// </summary>
        PromoResultType PromoResultType
        {
            get;
            set;
        }
        /// <summary>
        /// 重新计算促销值
        /// </summary>
        event PromoReloadDiscountEventHandler ReloadDiscount;
        /// <summary>
        /// 对订单进行促销
        /// </summary>
        /// <param name="promo">选择的单据</param>
        /// <param name="ptypeEntity">可适用单据的商品信息表</param>
        /// <param name="orderPromoPreferences">现有优惠项的计算结果</param>
        /// <param name="vipMember">会员</param>
        /// <param name="ptype">选中的商品</param>
        /// <param name="isEnableSerialNo">是否启用串码</param>
        /// <param name="isCumulation">是否可以累加</param>
        void OperateOrderPtype(PromotionShowEntity promo, IList<PtypeShowEntity> ptypeEntity,
            IDictionary<string, PromotiondlyEntity> orderPromoPreferences, CustomerEntity vipMember,
            PtypeShowEntity ptype, bool isEnableSerialNo, bool isCumulation);
    }
}
