/*
 * Classifies a scanned payment code by its digit pattern, and returns None for null, empty or
 * unmatched input.
 */
using System.Text.RegularExpressions;

namespace Welrera.Retail.Common.Helper
{
    /// <summary>
    /// 付款码识别：微信付款码 18 位、以 10~15 开头；支付宝付款码 16~24 位、以 25~30 开头；其余为无效
    /// </summary>
    public static class ThirdPayHelper
    {
        public static ThirdPayType CheckThirdPay(string payCode)
        {
            if (string.IsNullOrEmpty(payCode))
            {
                return ThirdPayType.None;
            }
            // A 1, then 0–5, then 16 more digits: exactly 18 digits starting 10–15.
            if (Regex.IsMatch(payCode, @"^1[0-5][0-9]{16}$"))
            {
                return ThirdPayType.WxPay;
            }
            // A prefix of 25–30 plus 14 to 22 digits gives 16 to 24 digits in all.
            if (Regex.IsMatch(payCode, @"^(2[5-9]|30)[0-9]{14,22}$"))
            {
                return ThirdPayType.AliPay;
            }
            return ThirdPayType.None;
        }
    }
}
