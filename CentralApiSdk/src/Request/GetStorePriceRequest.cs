/*
 * Fetches one page of item prices for one store. The last sync time, the store key and the paging
 * values go out as four named parameters, followed by any extra ones.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.baseinfo.getstoreprice
    /// remark:获取门店商品价格
    /// </summary>
    public class GetStorePriceRequest : BaseWelreraRequest<GetStorePriceResponse>
    {
        /// <summary>
        /// 上次同步时间
        /// </summary>
        public long LastSyncTime { get; set; }

        /// <summary>
        /// 门店主键
        /// </summary>
        public ulong StoreID { get; set; }

        /// <summary>
        /// PageNo
        /// </summary>
        public int PageNo { get; set; }

        /// <summary>
        /// PageSize
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// None of the four values is checked; a StoreID of 0 or a PageSize of 0 is sent unchanged.
        /// </summary>
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            parameters.Add("lastsynctime", LastSyncTime);
            // The property is StoreID, but the key is the lower-case storeid used by the other
            // store-scoped requests.
            parameters.Add("storeid", StoreID);
            parameters.Add("pageno", PageNo);
            parameters.Add("pagesize", PageSize);
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            return "central.baseinfo.getstoreprice";
        }

    }
}
