/*
 * Submits one RetailBillDrafEntity to central.order.saveretailbilldraf as a JSON string under
 * billdraft, alongside PageNo and PageSize.
 */
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    public class SaveRetailBillDrafRequest : BaseWelreraRequest<SaveRetailBillDrafResponse>
    {

        public RetailBillDrafEntity BillDraft { get; set; }

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {

        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();
            // This single-draft form differs from NewSaveRetailBillDrafRequest, which serializes a
            // List under the billdraftlst key.
            textParams.Add("billdraft", BillDraft.ToJson<RetailBillDrafEntity>());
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
            return "central.order.saveretailbilldraf";
        }
    }
}
