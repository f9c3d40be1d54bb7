using System;
using System.ComponentModel;

namespace Welrera.Retail.Entity.Enum
{
    /// <summary>
    /// This enum is the return mode. It defaults to UnKnow (0), so a value that was never set is
    /// distinguishable from an original-bill return (1) or a goods-only return (2).
    /// </summary>
    public enum ReturnTypeEnum
    {
        /// <summary>
        /// 未知
        /// </summary>
        [Description("未知")]
        UnKnow=0,

        /// <summary>
        /// 原单退
        /// </summary>
        [Description("原单退")]
        OriginalReturn=1,
        /// <summary>
        /// 商品退
        /// </summary>
        [Description("商品退")]
        PtypeReturn=2
    }
}
