/*
 * Builds the same six query values as ErpPromosRequest (last sync time, local number, store id,
 * local version and paging) but targets central.promo.getpromos.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class GetPromosRequest : BaseWelreraRequest<CentralApiSdk.Response.GetPromosResponse>
    {
        public long LastSyncTime { get; set; }

        public string LocalNumber { get; set; }

        public ulong StoreId { get; set; }

        public ulong LocalVersion { get; set; }

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary dictionary = new WelreraDictionary();
            dictionary.Add("lastsynctime", this.LastSyncTime);
            dictionary.Add("localnumber", this.LocalNumber);
            dictionary.Add("storeid", this.StoreId);
            // LocalVersion is a ulong, so it cannot be negative, and an unset value is 0.
            dictionary.Add("localversion", this.LocalVersion);
            dictionary.Add("pageno", this.PageNo);
            // With PageNo 3 and PageSize 20, the map holds pageno 3 and pagesize 20. The server
            // decides which range those values select.
            dictionary.Add("pagesize", this.PageSize);
            if (this.otherParams != null)
            {
                dictionary.AddAll(this.otherParams);
            }
            return dictionary;
        }

        public override string GetApiName()
        {
            return "central.promo.getpromos";
        }
    }
}
