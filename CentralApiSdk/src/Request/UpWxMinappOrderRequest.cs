/*
 * Submits a mini-program order: the order and the user info are each serialized to JSON strings,
 * then the unique code and session string are added, extra otherParams entries follow, and the
 * fixed upload API name is returned.
 */
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using CentralApiSdk.Util;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    /// <summary>
    ///发送订单请求
    /// </summary>
    public class UpWxMinappOrderRequest : BaseWelreraRequest<UpWxMinappOrderResponse>
    {
        /// <summary>
        /// 订单信息
        /// </summary>
        public Wxappdlyorder order { get; set; }

        /// <summary>
        /// 用户信息
        /// </summary>
        public WxMinAppUserInfo userInfo { get; set; }

        /// <summary>
        /// 唯一编码
        /// </summary>
        public string UniqueCode { get; set; }

        /// <summary>
        /// 会话串
        /// </summary>
        public string SessionMap { get; set; }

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

            // order and userInfo are complex objects, so ToJson from CentralApiSdk.Util turns each
            // into one string value for the string-to-string dictionary.
            parameters.Add("order", order.ToJson());
            parameters.Add("userinfo", userInfo.ToJson());
            // UniqueCode and SessionMap are already strings and are added as they are.
            parameters.Add("uniquecode", UniqueCode);
            parameters.Add("sessionmap", SessionMap);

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
            return "central.wechatminapp.upwxminapporder";
        }
    }
}
