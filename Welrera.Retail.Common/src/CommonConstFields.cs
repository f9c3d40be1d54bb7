/*
 * Shared string values: two config names, a member-service error message and two payment display
 * names. The payment names are assignable statics, not compile-time constants.
 */
using System.Windows.Threading;
using Welrera.Retail.Common.Business;

namespace Welrera.Retail.Common {
    public static class CommonConstFields {
        public const string STEELCONFIG = "steelconfig";
        public const string ANIMATECONFIG = "animationconfig";
        public const string VipApiError = "会员访问失败，请稍后重试";
        public static string ALI = "支付宝支付";
        public static string WEIXIN = "微信支付";
    }
}
