/*
 * Searches bills through central.order.gettransbills by date range, StoreId, Vchcode, VchType and
 * AuditState, a page at a time. GetParameters copies the eight properties into a WelreraDictionary
 * under lowercase keys and then merges otherParams.
 */
using CentralApiSdk.Response;
using System;

namespace CentralApiSdk.Request
{
    public class GetTransBillRequest : BaseWelreraRequest<GetTransBillsResponse>
    {

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public ulong StoreId { get; set; }

        public string Vchcode { get; set; }

        public int VchType { get; set; }

        public int AuditState { get; set; }

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {

        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();

            // DateTime values are handed to Add as they are, and their text form comes from
            // WelreraDictionary.
            textParams.Add("startdate", this.StartDate);
            textParams.Add("enddate", this.EndDate);
            textParams.Add("storeid", this.StoreId);
            textParams.Add("vchcode", this.Vchcode);
            // VchType and AuditState are plain ints that default to 0, so a filter left unset is
            // passed as 0 rather than left out.
            textParams.Add("vchtype", this.VchType);
            textParams.Add("auditstate", this.AuditState);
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
            return "central.order.gettransbills";
        }
    }

}
