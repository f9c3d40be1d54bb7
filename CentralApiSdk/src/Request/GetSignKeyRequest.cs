/*
 * Requests the encryption key from the auth area. It defines no fields, so the call carries only
 * any extra parameters.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.auth.getsignkey
    /// remark:获取加密钥匙
    /// </summary>
    public class GetSignKeyRequest : BaseWelreraRequest<GetSignKeyResponse>
    {
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            // Only this name sets the request apart from other requests without named fields, such
            // as the deploy and store-id calls.
            return "central.auth.getsignkey";
        }

    }
}
