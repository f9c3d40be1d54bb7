/*
 * Collects a last sync time, a store id and paging values for central.vipmember.getvipprice, then
 * merges any otherParams entries after them.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class GetVipPriceRequest : BaseWelreraRequest<CentralApiSdk.Response.GetVipPriceResponse>
    {
        public long LastSyncTime { get; set; }

        public string StoreId { get; set; }

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary dictionary = new WelreraDictionary();
            dictionary.Add("lastsynctime", this.LastSyncTime);
            // StoreId here is a string, not a ulong as in most store-scoped requests. The caller
            // must pass the id as text, and a null value reaches Add unchanged.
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
            return "central.vipmember.getvipprice";
        }
    }
}
