/*
 * Looks up a product by Snno within one store through central.ptype.getptypebysnno, sending the
 * Snno string, the store id and paging values.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class GetPtypeBySnnoRequest: BaseWelreraRequest<CentralApiSdk.Response.GetPtypeBySnnoResponse>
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
            // Snno is passed as given, with no trimming or empty check, so an empty or null Snno
            // is handed to Add unchanged.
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
            return "central.ptype.getptypebysnno";
        }
    }
}
