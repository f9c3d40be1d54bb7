using System;

namespace Welrera.Retail.Entity.Enum
{
    /// <summary>
    /// 优惠类型
    /// </summary>
    public enum PromoResultType
    {
        /// <summary>
        /// 折扣
        /// </summary>
        Discount = 1,
        /// <summary>
        /// 金额减免
        /// </summary>
        Minus = 2,
        /// <summary>
        /// 赠送积分
        /// </summary>
        Gift = 3,
        /// <summary>
        /// 优惠券
        /// </summary>
        Coupon = 4,
        /// <summary>
        /// 赠品
        /// </summary>
        Giveaway = 5,
        /// <summary>
        /// 特价
        /// </summary>
        SpePrice = 6,
        /// <summary>
        /// 测试用
        /// </summary>
        Test=999
    }
}
