/*
 * Builds the Serialno stock query for central.ptype.getserialnostock from a last sync time and
 * paging values.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class SerialnoStockRequest: BaseWelreraRequest<CentralApiSdk.Response.SerialnoStockResponse>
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
            // Uses the same three keys, in the same order, as the other sync-style requests. With
            // LastSyncTime 0, the map still carries lastsynctime 0 rather than leaving the key
            // out.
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
            return "central.ptype.getserialnostock";
        }
    }
}
