/*
 * Fetches retail bill drafts from central.order.getretailbilldraf by Number, StoreID and a
 * BeginDate to EndDate range, paged by PageNo and PageSize.
 */
using CentralApiSdk.Response;
using System;

namespace CentralApiSdk.Request
{
    public class GetRetailBillDrafRequest : BaseWelreraRequest<GetRetailBillDrafResponse>
    {

        public string Number { get; set; }


        public ulong StoreID { get; set; }

        public DateTime BeginDate { get; set; }

        public DateTime EndDate { get; set; }

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {

        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();

            textParams.Add("number", this.Number);
            // The property is StoreID but the key is storeid. Keys are literals, so renaming the
            // property leaves the parameter name alone.
            textParams.Add("storeid", this.StoreID);
            // Unset dates are DateTime.MinValue, never null, so both date keys are always passed
            // to Add.
            textParams.Add("begindate", this.BeginDate);
            textParams.Add("enddate", this.EndDate);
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
            return "central.order.getretailbilldraf";
        }
    }
}
