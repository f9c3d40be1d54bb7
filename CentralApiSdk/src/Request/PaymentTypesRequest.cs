/*
 * Fetches the payment methods for one store. The last server time and the store id go out as named
 * parameters, followed by any extra ones.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.baseinfo.paymenttypes
    /// remark:获取支付方式信息
    /// </summary>
    public class PaymentTypesRequest : BaseWelreraRequest<PaymentTypesResponse>
    {
        /// <summary>
        /// long  上次服务器时间
        /// </summary>
        public long LastSyncTime { get; set; }

        /// <summary>
        /// 门店Id
        /// </summary>
        public ulong StoreId { get; set; }

        /// <summary>
        /// No checks; a store id of 0 is sent as it is.
        /// </summary>
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            parameters.Add("lastsynctime", LastSyncTime);
            // The key is storeid, the same spelling the other store-scoped requests use.
            parameters.Add("storeid", StoreId);
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            return "central.baseinfo.paymenttypes";
        }

    }
}
