/*
 * Fetches one page of store records. It sends a store id and the last server time with the paging
 * values, then merges any extra parameters after the four named ones.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.baseinfo.getstores
    /// remark:获取门店信息
    /// </summary>
    public class GetStoresRequest : BaseWelreraRequest<GetStoresResponse>
    {
        /// <summary>
        /// long  上次服务器时间
        /// </summary>
        public long LastSyncTime { get; set; }

        /// <summary>
        /// 门店Id
        /// </summary>
        public ulong StoreID { get; set; }

        /// <summary>
        /// Int  页码
        /// </summary>
        public int PageNo { get; set; }

        /// <summary>
        /// Int  单页条数
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// No validation; PageNo and PageSize are passed exactly as set, 0 included.
        /// </summary>
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            // Uses the same four keys as the store-price request and differs only in API name.
            parameters.Add("lastsynctime", LastSyncTime);
            parameters.Add("storeid", StoreID);
            parameters.Add("pageno", PageNo);
            parameters.Add("pagesize", PageSize);
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            return "central.baseinfo.getstores";
        }

    }
}
