using System;

namespace Welrera.Retail.Entity.Enum
{
    /// <summary>
    /// 套餐类型
    /// </summary>
    public enum PTypeComboTypeEnum
    {
        /// <summary>
        /// 折扣
        /// </summary>
        ZH = 0,
        /// <summary>
        /// 特价
        /// </summary>
        CCC = 1,
        /// <summary>
        /// 积分
        /// </summary>
        JF = 2,
        /// <summary>
        /// 子项目
        /// </summary>
        ComboSku=3
    }
}
