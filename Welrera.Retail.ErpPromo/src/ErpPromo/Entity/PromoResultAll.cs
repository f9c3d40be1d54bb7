using System.Collections.Generic;


namespace Welrera.Retail.ErpPromo.Entity
{
    /// <summary>
    /// 合并前的接口 每个商品参与的每个活动计算结果
    /// </summary>
    public class PromoResultAll
    {
        /// <summary>
        /// This holds one result per promotion applied, before results are merged.
        /// </summary>
        public IList<PromoResult> PromoResult { get; set; }

        /// <summary>
        /// 优惠总价
        /// </summary>
        public decimal TotalPrference { get; set; }
        /// <summary>
        /// 合并前的接口 商品信息
        /// </summary>
        public IList<PromoPtypeEntity> PtypeList { get; set; }

    }
}
