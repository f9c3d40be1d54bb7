/*
 * Requests a page of members for incremental sync; GetParameters places the last sync time, page
 * number and page size under lowercase keys, appends any otherParams entries, and GetApiName
 * returns the fixed members API name.
 */
using CentralApiSdk.Response;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// 会员请求
    /// </summary>
    public class GetVipMembersRequest : BaseWelreraRequest<GetVipMembersResponse>
    {
        /// <summary>
        /// 上次同步时间
        /// </summary>
        public long LastSyncTime { get; set; }

        /// <summary>
        /// 页号
        /// </summary>
        public int PageNo { get; set; }

        /// <summary>
        /// 页大小
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// 请求验证
        /// </summary>
        public override void Validate()
        {
        }

        /// <summary>
        /// 获得请求参数
        /// </summary>
        /// <returns></returns>
        public override IDictionary<string, string> GetParameters()
        {
            var parameters = new WelreraDictionary();
            // Numeric values use WelreraDictionary's non-string Add overload; because the
            // properties are value types, an unset PageNo or PageSize is still sent, as 0.
            parameters.Add("lastsynctime", LastSyncTime);
            parameters.Add("pageno", PageNo);
            parameters.Add("pagesize", PageSize);
            // Extra parameters are merged only when otherParams exists.
            if (otherParams != null)
            {
                parameters.AddAll(otherParams);
            }
            return parameters;
        }

        /// <summary>
        /// api名称
        /// </summary>
        /// <returns></returns>
        public override string GetApiName()
        {
            return "central.vipmember.getvipmembers";
        }
    }
}
