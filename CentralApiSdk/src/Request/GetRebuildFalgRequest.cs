/*
 * Asks for the current restore state of base data, sending the last server time as the only named
 * parameter.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.baseinfo.getrebuildfalg
    /// remark:获取当前基础资料恢复状态 使用 /api/v1/baseinfo/getrebuildfalg
    /// </summary>
    public class GetRebuildFalgRequest : BaseWelreraRequest<GetRebuildFalgResponse>
    {
        /// <summary>
        /// 上次服务器时间
        /// </summary>
        public long LastSyncTime { get; set; }

        /// <summary>
        /// Performs no checks; a LastSyncTime of 0 is passed as it is.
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
            // The server selects the method by this exact string.
            return "central.baseinfo.getrebuildfalg";
        }

    }
}
