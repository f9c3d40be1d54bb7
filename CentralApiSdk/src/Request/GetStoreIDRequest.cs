/*
 * Asks the server for the store id without any named fields; only extra parameters merged from
 * otherParams are sent.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.baseinfo.getstoreid
    /// remark:获取门店ID
    /// </summary>
    public class GetStoreIDRequest : BaseWelreraRequest<GetStoreIDResponse>
    {
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            // Skipped when otherParams is null, which leaves an empty parameter map.
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            return "central.baseinfo.getstoreid";
        }

    }
}
