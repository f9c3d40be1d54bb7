/*
 * Payment-code kinds with alias names, and shortcut label strings.
 */
namespace Welrera.Retail.Common.Helper
{
    public enum ThirdPayType
    {
        //现金
        Normal = 0,
        //支付宝
        AliPay = 1,
        //微信
        WxPay = 2,
        //无效的付款码
        None = -1,
        /// <summary>
        /// Aliases share their target's value, so 无效 equals None, and both WeixinPay and 微信 equal
        /// WxPay.
        /// </summary>
        无效 = None,
        WeixinPay = WxPay,
        微信 = WxPay
    }
    /// <summary>
    /// 快捷键的值
    /// </summary>
    public static class ShortCutString
    {
        /// <summary>
        /// 开退货单
        /// </summary>
        public const string Bill_Return = "开单退货";
        public const string UpBill = "挂单";
        public const string GetBill = "取单";
    }
}
