/*
 * Builds the token call. Product type, auth code, request time, grant type, sign and client IP go
 * out as six named parameters. All but the product type are strings the caller prepares, and the
 * sign is sent as given, not computed here.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.auth.token
    /// remark:获取令牌
    /// </summary>
    public class TokenGetRequest : BaseWelreraRequest<TokenGetResponse>
    {
        /// <summary>
        /// 产品类型 0微商城 1城市配送侠 2收银
        /// </summary>
        public int ProductType { get; set; }

        /// <summary>
        /// AuthCode
        /// </summary>
        public string AuthCode { get; set; }

        /// <summary>
        /// RequestTime
        /// </summary>
        public string RequestTime { get; set; }

        /// <summary>
        /// GrantType
        /// </summary>
        public string GrantType { get; set; }

        /// <summary>
        /// Sign
        /// </summary>
        public string Sign { get; set; }

        /// <summary>
        /// 外部系统ip
        /// </summary>
        public string ClientIp { get; set; }

        /// <summary>
        /// No checks run, so a missing sign or grant type is passed to the dictionary unchanged.
        /// </summary>
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            parameters.Add("producttype", ProductType);
            parameters.Add("authcode", AuthCode);
            parameters.Add("requesttime", RequestTime);
            parameters.Add("granttype", GrantType);
            // No signature is computed in this method; the caller must fill Sign before
            // GetParameters is called.
            parameters.Add("sign", Sign);
            parameters.Add("clientip", ClientIp);
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            return "central.auth.token";
        }

    }
}
