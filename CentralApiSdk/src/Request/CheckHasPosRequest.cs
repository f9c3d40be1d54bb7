/*
 * Sends a company name as the only named parameter of an auth-area call, and merges any extra
 * parameters after it.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.auth.checkhaspos
    /// remark:检查企业是否有海外版收银
    /// </summary>
    public class CheckHasPosRequest : BaseWelreraRequest<CheckHasPosResponse>
    {
        /// <summary>
        /// 企业名
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// Nothing is validated, so a null or empty company name still goes into the dictionary.
        /// </summary>
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            parameters.Add("company", Company);
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            // This string picks the server method; the response type comes from the generic base
            // argument.
            return "central.auth.checkhaspos";
        }

    }
}
