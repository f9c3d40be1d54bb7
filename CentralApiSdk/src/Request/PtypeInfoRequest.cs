/*
 * Looks up product information for the mini-program by barcode, front-end product number, store
 * id, store code and unique code; each value goes under its lowercase key, extra otherParams
 * entries follow, and GetApiName returns the fixed product-info API name.
 */
using CentralApiSdk.Response;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// 获取商品信息请求
    /// </summary>
    public class PtypeInfoRequest : BaseWelreraRequest<PtypeInfoResponse>
    {
        /// <summary>
        /// 条码
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// 前台商品编号
        /// </summary>
        public string Serno { get; set; }

        /// <summary>
        /// 门店ID
        /// </summary>
        public string storeId { get; set; }

        /// <summary>
        /// 门店编码
        /// </summary>
        public string StoreCode { get; set; }

        /// <summary>
        /// 唯一编码
        /// </summary>
        public string UniqueCode { get; set; }

        /// <summary>
        /// 请求验证
        /// </summary>
        public override void Validate()
        {
        }

        /// <summary>
        /// 获得请求参数
        /// </summary>
        public override IDictionary<string, string> GetParameters()
        {
            var parameters = new WelreraDictionary();
            // All five keys are added on every call, set or not; choosing which identifier matters
            // is left to the caller.
            parameters.Add("barcode", Barcode);
            parameters.Add("serno", Serno);
            parameters.Add("storeid", storeId);
            parameters.Add("storecode", StoreCode);
            parameters.Add("uniquecode", UniqueCode);
            if (otherParams != null)
            {
                parameters.AddAll(otherParams);
            }
            return parameters;
        }

        /// <summary>
        /// api名称
        /// </summary>
        public override string GetApiName()
        {
            return "central.wechatminapp.getptypeinfo";
        }
    }
}
