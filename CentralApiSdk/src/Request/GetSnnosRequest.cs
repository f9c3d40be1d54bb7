using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.baseinfo.getsnnos
    /// remark:获取档号信息
    /// </summary>
    public class GetSnnosRequest : BaseWelreraRequest<GetSnnosResponse>
    {
        /// <summary>
        /// List<string>  要验证是否已存在的档号列表
        /// </summary>
        public IList<string> Snnos { get; set; }

        /// <summary>
        /// uint64   门店ID
        /// </summary>
        public ulong StoreId { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public ApiVchTypes VchType { get; set; }

        /// <summary>
        /// Snnos and VchType are not checked before sending.
        /// </summary>
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            // The serial-number list goes as one JSON array string.
            parameters.Add("snnos", Snnos.ToJson());
            parameters.Add("storeid", StoreId);
            // The enum is passed as is, so whether it goes as a name or a number depends on
            // WelreraDictionary.
            parameters.Add("vchtype", VchType);
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            return "central.baseinfo.getsnnos";
        }

    }
}
