using System;
using System.ComponentModel;

namespace Welrera.Retail.Entity.Enum
{
    /// <summary>
    /// SN是否启用枚举
    /// </summary>
    public enum SnEnableTypeEnum
    {
        /// <summary>
        /// 未启用
        /// </summary>
        [Description("未启用")]
        UnEnable = 0,
        /// <summary>
        /// 严格管理
        /// </summary>
        [Description("严格管理")]
        StrictEnable = 1,
        /// <summary>
        /// 宽松管理
        /// </summary>
        [Description("宽松管理")]
        UnStrictEnable = 2
    }
}
