/*
 * Asks for the mini-program order list for a POS by order code, sending only that code under the
 * key ordercode plus any extra otherParams entries, paired with a fixed API name.
 */
using CentralApiSdk.Response;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// 小程序订单列表请求
    /// </summary>
    public class GetWxOrderListForPosRequest : BaseWelreraRequest<GetWxOrderListForPosResponse>
    {
        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderCode { get; set; }

        /// <summary>
        /// 验证
        /// </summary>
        public override void Validate()
        {
        }

        /// <summary>
        /// 请求参数
        /// </summary>
        public override IDictionary<string, string> GetParameters()
        {
            var parameters = new WelreraDictionary();
            // OrderCode is a reference type with no default value, so if never set it is passed to
            // Add as null.
            parameters.Add("ordercode", OrderCode);
            if (otherParams != null)
            {
                parameters.AddAll(otherParams);
            }
            return parameters;
        }

        /// <summary>
        /// api名称
        /// </summary>
        public override string GetApiName()
        {
            return "central.wechatminapp.getwxorderlistforpos";
        }
    }
}
