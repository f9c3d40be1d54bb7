using System;
using System.ComponentModel;

namespace Welrera.Retail.Entity.Enum
{
    /// <summary>
    /// 发货状态
    /// </summary>
    public enum OrderNoticeEnum
    {
        /// <summary>
        /// 待发货
        /// </summary>
        [Description("待发货")]
        NoDelivered = 1,

        /// <summary>
        /// 已发货
        /// </summary>
        [Description("已发货")]
        Delivered = 2,

        /// <summary>
        /// 全部
        /// </summary>
        [Description("全部")]
        All = 0
    }
}
