/*
 * Sends the product type and the current client version number to the version call.
 * WelreraDictionary converts the integer version on the way in.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.clientversion.updateclientversion
    /// remark:获取磨砺/收银最新版本
    /// </summary>
    public class ClientVersionRequest : BaseWelreraRequest<ClientVersionResponse>
    {
        /// <summary>
        /// 产品类型
        /// </summary>
        public string ClientType { get; set; }

        /// <summary>
        /// 当前版本
        /// </summary>
        public int ClientVersion { get; set; }

        /// <summary>
        /// There is no range check, so a version of 0 or a negative number is passed through.
        /// </summary>
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            parameters.Add("clienttype", ClientType);
            parameters.Add("clientversion", ClientVersion);
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            // The server method is chosen by this string alone; the request carries only the type
            // and the version.
            return "central.clientversion.updateclientversion";
        }

    }
}
