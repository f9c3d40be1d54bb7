/*
 * Sends a store id and the Snnos list to the usage check. The list goes as one JSON string, the id
 * is converted by WelreraDictionary, and extra parameters follow.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.baseinfo.checksnnousedtype
    /// remark:验证档号使用情况 使用 /api/v1/baseinfo/checksnnousedtype
    /// </summary>
    public class CheckSnnoUsedTypeRequest : BaseWelreraRequest<CheckSnnoUsedTypeResponse>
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
            // The list becomes one JSON value under the snnos key, since the map holds only
            // strings.
            parameters.Add("snnos", Snnos.ToJson());
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            // Built the same way as the duplicate-item check; only this name tells them apart.
            return "central.baseinfo.checksnnousedtype";
        }

    }
}
