/*
 * Builds the parameters for central.ptype.getptypescount from a last sync time and paging values.
 * It uses the same three keys, in the same order, as the other sync-style requests in this folder.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class GetPTypesCountRequest: BaseWelreraRequest<CentralApiSdk.Response.GetPTypesCountResponse>
    {
        public long LastSyncTime { get; set; }

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            // Validate performs no checks, so negative PageNo or PageSize values are passed on
            // exactly as set.
            WelreraDictionary dictionary = new WelreraDictionary();
            dictionary.Add("lastsynctime", this.LastSyncTime);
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
            return "central.ptype.getptypescount";
        }
    }
}
