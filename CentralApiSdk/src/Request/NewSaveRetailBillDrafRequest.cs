/*
 * Submits a list of RetailBillDrafEntity drafts to central.order.newsaveretailbilldraf. The list
 * is JSON-encoded under billdraftlst and sent with PageNo and PageSize as separate keys.
 */
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using CentralApiSdk.Util;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    public class NewSaveRetailBillDrafRequest : BaseWelreraRequest<NewSaveRetailBillDrafResponse>
    {

        /// <summary>
        /// This is typed as List and not IList, and ToJson in GetParameters names the same type
        /// argument, so changing one means changing the other.
        /// </summary>
        public List<RetailBillDrafEntity> BillDraftLst { get; set; }

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {

        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();
            textParams.Add("billdraftlst", BillDraftLst.ToJson<List<RetailBillDrafEntity>>());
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
            return "central.order.newsaveretailbilldraf";
        }
    }
}
