/*
 * Declares the contract for a promotion result plugin that is also a Castle DynamicProxy
 * interceptor. It applies one promotion detail row to a product list and the order's preference
 * map, and separately checks a product list for a qualifying record. The member discount defaults
 * to 1, and the full product list, promotion and selected product default to null, so callers may
 * omit them.
 */
using System.Collections.Generic;
using Welrera.Retail.Common;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;

namespace Welrera.Retail.Promo
{
    /// <summary>
    /// 促销结果类接口
    /// </summary>
    public interface IPromoResult:IBusinessPlugin, Castle.DynamicProxy.IInterceptor
    {
        /// <summary>
        /// 促销方式
        /// </summary>
        PromoResultType PromoResultType
        {
            // Only a getter is declared, so the result type comes from the implementing class and
            // callers cannot assign it.
            get;
        }
        /// <param name="dly">促销结案明细信息</param>
        /// <param name="ptypeEntityList">商品信息集合</param>
        /// <param name="orderPromoPreferences">订单优惠信息</param>
        /// <param name="vipdiscount">会员折扣信息</param>
        void OperateOnResultType(PromotiondlyEntity dly, IList<PtypeShowEntity> ptypeEntityList, IDictionary<string, PromotiondlyEntity> orderPromoPreferences, decimal vipdiscount = 1,IList<PtypeShowEntity> ptypeEntityListall=null,PromotionShowEntity promo=null,PtypeShowEntity ptype=null);

        /// <summary>
        /// 判断红冲集合是否存在满足条件的记录
        /// </summary>
        bool ChcekGiveaway(IList<PtypeShowEntity> ptypeEntityList);

    }
}
