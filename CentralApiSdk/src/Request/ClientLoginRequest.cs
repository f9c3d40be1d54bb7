/*
 * Builds the parameter set for a mini-program client login call: the login code and a unique code
 * go under lowercase keys, any extra parameters held in otherParams are appended, and GetApiName
 * supplies the fixed API name paired with these parameters.
 */
using CentralApiSdk.Response;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// 小程序登录请求
    /// </summary>
    public class ClientLoginRequest : BaseWelreraRequest<ClientLoginResponse>
    {
        /// <summary>
        /// 授权信息接口返回BeefunApi.wxappapi调用获取当前人信息，返回json，openid，session_key，unionid,iv,encryptedData
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 唯一信息如门店编号
        /// </summary>
        public string UniqueCode { get; set; }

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
            parameters.Add("code", code);
            parameters.Add("uniquecode", UniqueCode);
            // otherParams is optional; when it is null only the two fixed keys are returned.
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
            return "central.wechatminapp.clientlogin";
        }
    }
}
