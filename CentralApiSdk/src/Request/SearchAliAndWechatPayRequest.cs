/*
 * Queries the status of an Alipay or WeChat Pay transaction by its trade number and account id,
 * both sent as strings.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.baseinfo.searchaliandwechatpay
    /// remark:微信和支付宝在线查询
    /// </summary>
    public class SearchAliAndWechatPayRequest : BaseWelreraRequest<SearchAliAndWechatPayResponse>
    {
        /// <summary>
        /// 订单号
        /// </summary>
        public string OutTradeNo { get; set; }

        /// <summary>
        /// 科目编号
        /// </summary>
        public string AtypeId { get; set; }

        /// <summary>
        /// Nothing is checked, so a null trade number still goes into the map.
        /// </summary>
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            // Uses the same outtradeno and atypeid keys as the face-to-face pay request, so the
            // values from that call can be reused.
            parameters.Add("outtradeno", OutTradeNo);
            parameters.Add("atypeid", AtypeId);
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            return "central.baseinfo.searchaliandwechatpay";
        }

    }
}
