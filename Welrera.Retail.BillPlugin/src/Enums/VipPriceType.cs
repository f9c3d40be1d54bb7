using System.ComponentModel;

namespace Welrera.Retail.BillPlugin.Enums
{
    /// <summary>
    /// 价格类型
    /// </summary>
    public enum VipPriceType
    {
        /// <summary>
        /// 会员价1
        /// </summary>
        [Description("会员价1")]
        FirstVipPrice = 0,
        /// <summary>
        /// 会员价2
        /// </summary>
        [Description("会员价2")]
        SecondVipPrice = 1,
        /// <summary>
        /// 会员价3
        /// </summary>
        [Description("会员价3")]
        ThirdVipPrice = 2,
        /// <summary>
        /// 会员价4
        /// </summary>
        [Description("会员价4")]
        FourthVipPrice = 3,
        /// <summary>
        /// 会员价5
        /// </summary>
        [Description("会员价5")]
        FifthVipPrice = 4
    }
}
