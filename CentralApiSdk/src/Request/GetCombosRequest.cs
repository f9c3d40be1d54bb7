/*
 * Builds the parameter map for central.ptype.getcombos from a last sync time and a page position.
 * No field is checked, since Validate does nothing.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class GetCombosRequest: BaseWelreraRequest<CentralApiSdk.Response.GetCombosResponse>
    {
        public long LastSyncTime { get; set; }

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary dictionary = new WelreraDictionary();
            // With LastSyncTime 0, PageNo 1 and PageSize 100, the map holds lastsynctime 0, pageno
            // 1 and pagesize 100 before any otherParams are merged.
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
            return "central.ptype.getcombos";
        }
    }
}
