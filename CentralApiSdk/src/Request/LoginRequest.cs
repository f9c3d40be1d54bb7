/*
 * Builds the login call for the auth area. The product type, company, user, an already encrypted
 * password, a request time and the client IP go out as six named parameters. The caller formats
 * the time as a string, and WelreraDictionary converts the integer product type.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.auth.login
    /// remark:登录
    /// </summary>
    public class LoginRequest : BaseWelreraRequest<LoginResponse>
    {
        /// <summary>
        /// 产品类型 0微商城 1城市配送侠 2收银
        /// </summary>
        public int ProductType { get; set; }

        /// <summary>
        /// 企业名
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// 密文密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 用户
        /// </summary>
        public string User { get; set; }

        /// <summary>
        /// 外部系统请求时间
        /// </summary>
        public string RequestTime { get; set; }

        /// <summary>
        /// 外部系统ip
        /// </summary>
        public string ClientIp { get; set; }

        /// <summary>
        /// Nothing is checked here, so a ProductType outside 0 to 2 or an empty password still goes
        /// out.
        /// </summary>
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            parameters.Add("producttype", ProductType);
            parameters.Add("companyname", CompanyName);
            // Sent exactly as given. This method does no encryption, so the caller must pass the
            // ciphertext.
            parameters.Add("password", Password);
            parameters.Add("user", User);
            parameters.Add("requesttime", RequestTime);
            parameters.Add("clientip", ClientIp);
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            return "central.auth.login";
        }

    }
}
