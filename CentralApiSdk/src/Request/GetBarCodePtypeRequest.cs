/*
 * Requests one page of product information by page number and page size. No filters are sent apart
 * from any extra parameters merged at the end.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.baseinfo.getbarcodeptype
    /// remark:获取商品信息
    /// </summary>
    public class GetBarCodePtypeRequest : BaseWelreraRequest<GetBarCodePtypeResponse>
    {
        /// <summary>
        /// int  页码
        /// </summary>
        public int PageNo { get; set; }

        /// <summary>
        /// int  单页条数
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// Page values are not checked, so a PageNo of 0 or a PageSize of 0 goes to the server
        /// unchanged.
        /// </summary>
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            // The integers are passed as they are and converted to text by WelreraDictionary.
            parameters.Add("pageno", PageNo);
            parameters.Add("pagesize", PageSize);
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            return "central.baseinfo.getbarcodeptype";
        }

    }
}
