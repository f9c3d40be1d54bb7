using System.ComponentModel;

namespace Welrera.Retail.BillPlugin.Enums
{
    /// <summary>
    /// 优惠方式
    /// </summary>
    public enum PreferenceType
    {
        /// <summary>
        /// 折扣
        /// </summary>
        [Description("折扣")]
        Discount,

         /// <summary>
        /// 会员价
        /// </summary>
        [Description("会员卡")]
        VipPrice
    }
}
