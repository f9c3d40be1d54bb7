/*
 * Fetches retail user permissions, sending only the last server time as a named parameter, plus
 * any extra ones.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.baseinfo.getretailuserpermissions
    /// remark:获取基础资料用户权限--包含角色权限，服务端传递全量资料数据
    /// </summary>
    public class UserPermissionsRequest : BaseWelreraRequest<UserPermissionsResponse>
    {
        /// <summary>
        /// 上次服务器时间
        /// </summary>
        public long LastSyncTime { get; set; }

        /// <summary>
        /// No validation; any LastSyncTime, 0 included, is sent.
        /// </summary>
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            // Shares the lastsynctime key with the other base-info sync requests.
            parameters.Add("lastsynctime", LastSyncTime);
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            return "central.baseinfo.getretailuserpermissions";
        }

    }
}
