/*
 * Fetches product brand data, passing only the last server time as a named parameter.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.baseinfo.ptypeprop
    /// remark:获取商品品牌信息
    /// </summary>
    public class PtypePropRequest : BaseWelreraRequest<PtypePropResponse>
    {
        /// <summary>
        /// long  上次服务器时间
        /// </summary>
        public long LastSyncTime { get; set; }

        /// <summary>
        /// Performs no validation, so any long value, 0 included, is sent.
        /// </summary>
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            // Same lastsynctime key as the other base-info sync requests; only the API name tells
            // them apart.
            parameters.Add("lastsynctime", LastSyncTime);
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            return "central.baseinfo.ptypeprop";
        }

    }
}
