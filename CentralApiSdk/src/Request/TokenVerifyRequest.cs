/*
 * Checks a token with the auth area by sending a timestamp, the token and the client IP, all as
 * strings the caller supplies.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.auth.tokenverify
    /// remark:验证令牌
    /// </summary>
    public class TokenVerifyRequest : BaseWelreraRequest<TokenVerifyResponse>
    {
        /// <summary>
        /// Timestamp
        /// </summary>
        public string Timestamp { get; set; }

        /// <summary>
        /// AuthToken
        /// </summary>
        public string AuthToken { get; set; }

        /// <summary>
        /// 外部系统ip
        /// </summary>
        public string ClientIp { get; set; }

        /// <summary>
        /// Nothing is validated, so an empty AuthToken is still sent.
        /// </summary>
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            // The timestamp is text here, so its format is whatever the caller builds, not
            // WelreraDictionary's.
            parameters.Add("timestamp", Timestamp);
            parameters.Add("authtoken", AuthToken);
            parameters.Add("clientip", ClientIp);
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            return "central.auth.tokenverify";
        }

    }
}
