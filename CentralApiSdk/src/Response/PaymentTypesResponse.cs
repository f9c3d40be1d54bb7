using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取自定义支付方式响应
    /// </summary>
    public class PaymentTypesResponse : WelreraResponse
    {
        /// <summary>
        /// 支付方式集合
        /// </summary>
        public IList<PaymentTypesEntity> PaymentTypeList { get; set; }

        /// <summary>
        /// 支付宝与微信支付
        /// </summary>
        public IList<Atypef2fPayEntity> Atypef2fPayList { get; set; }

    }
}
