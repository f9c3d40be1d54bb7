/*
 * Queries central.order.getorders for orders between StartDate and EndDate, narrowed by
 * LocalNumber, AppendType and StoreId, one page at a time. GetParameters copies all seven
 * properties under lowercase keys and then appends any extras from the base class.
 */
using CentralApiSdk.Response;
using System;

namespace CentralApiSdk.Request
{
    public class GetOrdersRequest : BaseWelreraRequest<GetOrdersResponse>
    {

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public string LocalNumber { get; set; }

        public int AppendType { get; set; }

        public ulong StoreId { get; set; }

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {

        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();

            // Both dates go to Add as DateTime values. An unset DateTime is DateTime.MinValue, and
            // it is passed along as it is.
            textParams.Add("startdate", this.StartDate);
            textParams.Add("enddate", this.EndDate);
            textParams.Add("localnumber", this.LocalNumber);
            textParams.Add("appendtype", this.AppendType);
            textParams.Add("storeid", this.StoreId);
            textParams.Add("pageno", this.PageNo);
            textParams.Add("pagesize", this.PageSize);

            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.order.getorders";
        }
    }
}
