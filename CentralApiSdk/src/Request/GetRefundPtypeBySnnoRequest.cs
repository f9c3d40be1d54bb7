/*
 * Builds the refund-side Snno lookup for central.ptype.getrefundptypebysnno. Its fields and keys
 * match GetPtypeBySnnoRequest, so only the API name separates the two calls.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class GetRefundPtypeBySnnoRequest: BaseWelreraRequest<CentralApiSdk.Response.GetRefundPtypeBySnnoResponse>
    {
        public string Snno { get; set; }

        public ulong StoreId { get; set; }

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary dictionary = new WelreraDictionary();
            // The keys are added in the order snno, storeid, pageno, pagesize. Entries from
            // otherParams, when present, are added last.
            dictionary.Add("snno", this.Snno);
            dictionary.Add("storeid", this.StoreId);
            dictionary.Add("pageno", this.PageNo);
            dictionary.Add("pagesize", this.PageSize);
            if (this.otherParams != null)
            {
                dictionary.AddAll(this.otherParams);
            }
            return dictionary;
        }

        public override string GetApiName()
        {
            return "central.ptype.getrefundptypebysnno";
        }
    }
}
