/*
 * Collects the fields for a face-to-face Alipay or WeChat Pay charge and sends them as ten
 * string-keyed parameters. Every value except the union-pay flag is already a string, so the
 * caller must format amounts and ids. WelreraDictionary renders the flag.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.baseinfo.aliandwechatpay
    /// remark:支付宝或微信支付接口
    /// </summary>
    public class F2fPayRequest : BaseWelreraRequest<F2fPayResponse>
    {
        /// <summary>
        /// 订单号（商城为tid（交易ID），POS为小票号）
        /// </summary>
        public string OutTradeNo { get; set; }

        /// <summary>
        /// 金额（分为单位）
        /// </summary>
        public string TotalAmount { get; set; }

        /// <summary>
        /// 描述(banner、标题名称)
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// 20～28 开头 微信，25～30开头支付宝
        /// </summary>
        public string AuthCode { get; set; }

        /// <summary>
        /// 标题显示的名称（商户名称）
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 门店ID
        /// </summary>
        public string StoreId { get; set; }

        /// <summary>
        /// 机器编号（posid）
        /// </summary>
        public string TerminalId { get; set; }

        /// <summary>
        /// 操作员ID
        /// </summary>
        public string OperatorId { get; set; }

        /// <summary>
        /// 科目编号
        /// </summary>
        public string AtypeId { get; set; }

        /// <summary>
        /// 是否是银联扫一扫
        /// </summary>
        public bool IsUnionPay { get; set; }

        /// <summary>
        /// No checks run, so the auth-code prefix ranges and the cent-based amount are not enforced
        /// here.
        /// </summary>
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            // A later status lookup through the search request takes the same OutTradeNo and
            // AtypeId values.
            parameters.Add("outtradeno", OutTradeNo);
            // Passed through as text. For a charge of 12.50 the caller supplies 1250, since the
            // amount is in cents.
            parameters.Add("totalamount", TotalAmount);
            parameters.Add("body", Body);
            parameters.Add("authcode", AuthCode);
            parameters.Add("title", Title);
            parameters.Add("storeid", StoreId);
            parameters.Add("terminalid", TerminalId);
            parameters.Add("operatorid", OperatorId);
            parameters.Add("atypeid", AtypeId);
            parameters.Add("isunionpay", IsUnionPay);
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            return "central.baseinfo.aliandwechatpay";
        }

    }
}
