/*
 * Looks up the detail lines of one allot order by its order code, sent under the key vchcode.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.allotorder.queryallotorderdetail
    /// remark:中央调拨单--查询调拨单明细
    /// </summary>
    public class QueryAllotOrderDetailRequest : BaseWelreraRequest<QueryAllotOrderDetailResponse>
    {
        /// <summary>
        /// 订单号
        /// </summary>
        public string vchCode { get; set; }

        /// <summary>
        /// A null or empty vchCode is not rejected here.
        /// </summary>
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            // The only named parameter; any extra ones are merged after it.
            parameters.Add("vchcode", vchCode);
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            return "central.allotorder.queryallotorderdetail";
        }

    }
}
