/*
 * Fetches marketing rules, sending the last server time as the only named parameter plus any extra
 * ones.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.baseinfo.retailrule
    /// remark:获取营销规则
    /// </summary>
    public class RetailRuleRequest : BaseWelreraRequest<RetailRuleResponse>
    {
        /// <summary>
        /// long  上次服务器时间
        /// </summary>
        public long LastSyncTime { get; set; }

        /// <summary>
        /// No validation; a LastSyncTime of 0 is sent as it is.
        /// </summary>
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            parameters.Add("lastsynctime", LastSyncTime);
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            // Apart from this name, the request is built like the points-rule and system-config
            // requests.
            return "central.baseinfo.retailrule";
        }

    }
}
