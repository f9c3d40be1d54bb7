using System;
using System.ComponentModel;

namespace Welrera.Retail.Entity.Enum
{
    /// <summary>
    /// VIP卡类型状态枚举
    /// </summary>
    public enum CardTypeStatusEnum
    {
        /// <summary>
        /// 启用
        /// </summary>
        [Description("启用")]
        Enable = 0,

        /// <summary>
        /// 停用
        /// </summary>
        [Description("停用")]
        Stop = 1,

        /// <summary>
        /// 挂失
        /// </summary>
        [Description("挂失")]
        Lost = 2
    }
}
