using System;
using System.ComponentModel;

namespace Welrera.Retail.Entity.Enum
{
    /// <summary>
    /// 交易状态确认
    /// </summary>
    public enum ConfirmStatusEnum
    {
        /// <summary>
        /// 未完成
        /// </summary>
        [Description("未完成")]
        Unconfirmed=0,
        /// <summary>
        /// 已完成
        /// </summary>
        [Description("完成")]
        Confirmed=1,

        /// <summary>
        /// 全部
        /// </summary>
        [Description("全部")]
        All = 2
    }
}
