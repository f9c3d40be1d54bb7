/*
 * Asks the server for the system deployment information. The request has no named fields, so only
 * extra parameters, if any, are sent.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.baseinfo.getdeploy
    /// remark:获取系统布署
    /// </summary>
    public class GetDeployeRequest : BaseWelreraRequest<GetDeployResponse>
    {
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            // Starts empty; without extra parameters the call carries an empty map.
            WelreraDictionary parameters = new WelreraDictionary();
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            return "central.baseinfo.getdeploy";
        }

    }
}
