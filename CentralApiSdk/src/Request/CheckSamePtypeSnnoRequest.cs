/*
 * Packs a store id and the Snnos list for the duplicate-item check. The list is turned into one
 * JSON string so it fits the string-to-string parameter map.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.baseinfo.checksameptypesnno
    /// remark:验证单据中出现重复商品 使用 /api/v1/baseinfo/checksameptypesnno
    /// </summary>
    public class CheckSamePtypeSnnoRequest : BaseWelreraRequest<CheckSamePtypeSnnoResponse>
    {
        /// <summary>
        /// 门店id
        /// </summary>
        public ulong StoreId { get; set; }

        /// <summary>
        /// 档号集合
        /// </summary>
        public IList<string> Snnos { get; set; }

        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            parameters.Add("storeid", StoreId);
            // Serialized as a single JSON string because the returned map holds only string
            // values.
            parameters.Add("snnos", Snnos.ToJson());
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            // Shares its parameter layout with the used-type check and differs only in this API
            // name.
            return "central.baseinfo.checksameptypesnno";
        }

    }
}
