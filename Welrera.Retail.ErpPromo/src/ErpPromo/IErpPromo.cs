using System.Collections.Generic;
using Welrera.Retail.ErpPromo.Entity;


namespace Welrera.Retail.ErpPromo
{
    /// <summary>
    /// 1、汇总订单中的所有符合促销的商品信息
    /// 2、找出比较促销方式（只适用于任一的享受优先，全部享受优惠时根据类型返回）
    /// 3、根据不同的类型进行不用的操作 
    /// </summary>
    public interface IErpPromo
    {
        /// <summary>
        /// 对单个活动的处理
        /// </summary>
        /// <param name="promo">活动对象</param>
        /// <param name="ptypeEntityList">订单中的商品列表</param>
        /// <param name="param">促销参数</param>
        PromoResult OperateOrderPtype(PromotionRuleDto promo, IList<PromoPtypeEntity> ptypeEntityList, PromoParam param);
    }
}
