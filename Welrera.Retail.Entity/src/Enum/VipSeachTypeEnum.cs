using System;
using System.ComponentModel;

namespace Welrera.Retail.Entity.Enum
{
    /// <summary>
    /// 会员查询条件枚举
    /// </summary>
    public enum VipSeachTypeEnum
    {
        /// <summary>
        /// 默认
        /// </summary>
        [Description("默认")]
        Default = 0,
        /// <summary>
        /// 会员名
        /// </summary>
        [Description("会员名")]
        VipName = 1,
        /// <summary>
        /// 卡号
        /// </summary>
        [Description("卡号")]
        VipCardNo = 2,
        /// <summary>
        /// 手机号
        /// </summary>
        [Description("手机号")]
        Phone = 3,
        /// <summary>
        /// 会员类型
        /// </summary>
        [Description("会员类型")]
        CardType=4
    }


    /// <summary>
    /// This enum is a VIP applicability filter with no captions. All is 0, so an unset value means
    /// no restriction. VipOnly, VipRemove and VipSum are separate modes and are not flags, so they
    /// cannot be combined.
    /// </summary>
    public enum VipUseType
    {
        /// <summary>
        /// This is the default value for a zero-initialised field or column.
        /// </summary>
        All=0,
        VipOnly = 1,
        VipRemove = 2,
        VipSum = 3
    }
}
