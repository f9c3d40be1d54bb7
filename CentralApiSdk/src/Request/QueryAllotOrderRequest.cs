using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;
using System;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.allotorder.queryallotorder
    /// remark:中央调拨单--查询头信息
    /// </summary>
    public class QueryAllotOrderRequest : BaseWelreraRequest<QueryAllotOrderResponse>
    {
        /// <summary>
        /// StordId 仓库id
        /// </summary>
        public string StordId { get; set; }

        /// <summary>
        /// 开始时间 
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 截止时间
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        ///  单据编号
        /// </summary>
        public string OrderNumber { get; set; }

        /// <summary>
        ///  审核状态
        /// </summary>
        public int AuditState { get; set; }

        /// <summary>
        /// 头信息分页页数
        /// </summary>
        public int PageNo { get; set; }

        /// <summary>
        /// 头信息分页条数
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// No range check runs, so an EndTime earlier than StartTime or a zero page size is sent
        /// unchanged.
        /// </summary>
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            parameters.Add("stordid", StordId);
            // The DateTime values are passed to the dictionary as they are, so their text format
            // depends on how WelreraDictionary formats dates.
            parameters.Add("starttime", StartTime);
            parameters.Add("endtime", EndTime);
            parameters.Add("ordernumber", OrderNumber);
            // AuditState is an int with no nullable form, so the value 0 is always sent and cannot
            // mean that no filter is set.
            parameters.Add("auditstate", AuditState);
            parameters.Add("pageno", PageNo);
            parameters.Add("pagesize", PageSize);
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            return "central.allotorder.queryallotorder";
        }

    }
}
