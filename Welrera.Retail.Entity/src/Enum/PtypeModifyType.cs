using System;

namespace Welrera.Retail.Entity.Enum
{
    /// <summary>
    /// This enum names which field of a goods line is being modified. Price, the transaction price,
    /// and JPrice, the retail price, are distinct members. Its values start at 0, so a
    /// default-initialised field reads as Price.
    /// </summary>
    public enum PtypeModifyType
    {
        /// <summary>
        /// 价格
        /// </summary>
        Price = 0,
        /// <summary>
        /// 零售价
        /// </summary>
        JPrice = 1,
        /// <summary>
        /// 数量
        /// </summary>
        Count = 2,
        /// <summary>
        /// 折扣率
        /// </summary>
        Discount = 3,
        /// <summary>
        /// 折后单价
        /// </summary>
        PriceAfterDiscount = 4
    }
}
