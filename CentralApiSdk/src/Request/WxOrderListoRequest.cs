/*
 * Queries the mini-program order list by unique code, session string, order time, order status and
 * order code, adding each under its lowercase key, then any otherParams entries, alongside the
 * fixed order-list API name.
 */
using System;
using CentralApiSdk.Response;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// 发送订单请求
    /// </summary>
    public class WxOrderListoRequest : BaseWelreraRequest<WxOrderListResponse>
    {
        /// <summary>
        /// 唯一编码
        /// </summary>
        public string UniqueCode { get; set; }

        /// <summary>
        /// 会话串
        /// </summary>
        public string SessionMap { get; set; }

        /// <summary>
        /// 订单时间
        /// </summary>
        public DateTime OrderTime { get; set; }

        /// <summary>
        /// 订单状态
        /// </summary>
        public int OrderStatus { get; set; }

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
            // Every key is added on each call, so unset string properties are passed to Add as
            // null.
            parameters.Add("uniquecode", UniqueCode);
            parameters.Add("sessionmap", SessionMap);
            // OrderTime is a DateTime and OrderStatus an int, so they go through
            // WelreraDictionary's non-string Add overloads; left unset, they are sent as
            // DateTime.MinValue and 0 rather than omitted.
            parameters.Add("ordertime", OrderTime);
            parameters.Add("orderstatus", OrderStatus);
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
            return "central.wechatminapp.wxorderlist";
        }
    }
}
