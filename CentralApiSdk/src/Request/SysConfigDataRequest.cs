/*
 * Fetches system configuration data, sending the last server time as its only named parameter.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.baseinfo.getsysconfigdata
    /// remark:获取系统配置数据
    /// </summary>
    public class SysConfigDataRequest : BaseWelreraRequest<SysConfigDataResponse>
    {
        /// <summary>
        /// 最后服务时间
        /// </summary>
        public long LastSyncTime { get; set; }

        /// <summary>
        /// No checks are made on LastSyncTime.
        /// </summary>
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            // The lastsynctime key is shared with the other sync requests; only the API name below
            // differs.
            parameters.Add("lastsynctime", LastSyncTime);
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            // The server method is chosen by this string alone.
            return "central.baseinfo.getsysconfigdata";
        }

    }
}
