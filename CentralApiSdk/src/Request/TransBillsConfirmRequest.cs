/*
 * Sends a list of TransBillEntity records to central.order.transbillsconfirm, JSON-encoded under
 * transbills, with PageNo and PageSize as separate keys.
 */
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using CentralApiSdk.Util;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    public class TransBillsConfirmRequest : BaseWelreraRequest<TransBillsConfirmResponse>
    {

        public IList<TransBillEntity> TransBills { get; set; }

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {

        }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();
            // TransBillsRequest also uses the key transbills, but its list holds TransBill, not
            // TransBillEntity, and it goes to a different API name.
            textParams.Add("transbills", TransBills.ToJson<IList<TransBillEntity>>());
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
            return "central.order.transbillsconfirm";
        }
    }
}
