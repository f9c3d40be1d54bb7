/*
 * Builds the parameters for the call that adds a central allot order. The order entity travels as
 * one JSON string, paging values go in as numbers, and any extra parameters are merged last.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.allotorder.addallotorder
    /// remark:中央调拨单--新增调拨单---请求超时事件设置（120s）
    /// </summary>
    public class AddAllotOrderRequest : BaseWelreraRequest<AddAllotOrderResponse>
    {
        /// <summary>
        /// 单据实体
        /// </summary>
        public DlyndxEntity SaveEntity { get; set; }

        /// <summary>
        /// 头信息分页页数
        /// </summary>
        public int PageNo { get; set; }

        /// <summary>
        /// 头信息分页条数
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// No checks run, so a default PageNo or PageSize of 0 is sent unchanged.
        /// </summary>
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            // The whole entity is flattened to JSON under this single key.
            parameters.Add("saveentity", SaveEntity.ToJson());
            parameters.Add("pageno", PageNo);
            parameters.Add("pagesize", PageSize);
            // Extra parameters are merged only after the named keys are already in the map.
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            return "central.allotorder.addallotorder";
        }

    }
}
