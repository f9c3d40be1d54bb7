/*
 * Fetches the points rules, passing the last server time as the only named parameter.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.baseinfo.getpointsrule
    /// remark:获取积分规则
    /// </summary>
    public class GetPointsRuleRequest : BaseWelreraRequest<GetPointsRuleResponse>
    {
        /// <summary>
        /// long  上次服务器时间
        /// </summary>
        public long LastSyncTime { get; set; }

        /// <summary>
        /// There is no check on the time value, so 0 is sent like any other value.
        /// </summary>
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            // Sent under lastsynctime, the same key the other sync requests use for their last
            // server time.
            parameters.Add("lastsynctime", LastSyncTime);
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            return "central.baseinfo.getpointsrule";
        }

    }
}
