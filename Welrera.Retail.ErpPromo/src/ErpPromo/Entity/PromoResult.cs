using System.Collections.Generic;

namespace Welrera.Retail.ErpPromo.Entity
{
    /// <summary>
    /// 单次活动总结果 
    /// 原始值 数值为不考虑优惠减免数 负为优惠数
    /// </summary>
    public  class PromoResult
    {
        /// <summary>
        /// 计算之后对订单造成的优惠值
        /// </summary>
        public decimal Preference { get; set; }
        /// <summary>
        /// 适用本活动的所有商品
        /// </summary>
        public List<PromoPtypeEntity> UsedPtypes { get; set; }

        /// <summary>
        /// 活动内容述说
        /// </summary>
        public string Comment { get; set; }
        /// <summary>
        /// 该活动
        /// </summary>
        public PromotionRuleDto PromotionRuleDto { get; set; }
        /// <summary>
        /// 促销使用的方式
        /// </summary>
        public PromotionWayDto PromUsedWay { get; set; }
        /// <summary>
        /// 活动是否可用
        /// 场景：
        /// 1、指定会员可用，而实际用户身份不是会员
        /// 2、买2件享受折扣，但实际用户购买件数不足
        /// </summary>
        public bool Success { get; set; }
    }
}
