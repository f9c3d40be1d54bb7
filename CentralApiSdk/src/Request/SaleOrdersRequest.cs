/*
 * Requests a page of sale orders from central.erpcentral.getsaleorders, starting at startTime and
 * scoped by CentralProfileId. The lowercase startTime, pageNo and pageSize properties map to
 * all-lowercase keys that are written out by hand.
 */
using CentralApiSdk.Response;
using System;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    public class SaleOrdersRequest : BaseWelreraRequest<SaleOrdersResponse>
    {

        /// <summary>
        /// DateTime is a value type, so a startTime that was never set is DateTime.MinValue rather
        /// than missing.
        /// </summary>
        public DateTime startTime { get; set; }

        public int pageNo { get; set; }

        public int pageSize { get; set; }

        /// <summary>
        /// 总部profile的Id
        /// </summary>
        public ulong CentralProfileId { get; set; }

        public override void Validate()
        {

        }

        /// <summary>
        /// Sends the start time, paging values and profile id. How the DateTime is formatted is
        /// left to WelreraDictionary.Add.
        /// </summary>
        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();

            textParams.Add("starttime", this.startTime);
            textParams.Add("pageno", this.pageNo);
            textParams.Add("pagesize", this.pageSize);
            textParams.Add("centralprofileid", this.CentralProfileId);

            // Extra parameters from the base class are added after the four fixed keys.
            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.erpcentral.getsaleorders";
        }
    }
}
