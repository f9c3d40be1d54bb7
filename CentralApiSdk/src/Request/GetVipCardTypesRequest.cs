/*
 * Builds the last sync time and paging parameters for central.vipmember.getvipmembercardtypes,
 * using the same three keys as the other sync-style requests.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class GetVipCardTypesRequest : BaseWelreraRequest<CentralApiSdk.Response.GetVipCardTypesResponse>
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
            // lastsynctime is added first, then pageno and pagesize. With LastSyncTime 0 and
            // PageNo 1, the map holds 0 and 1 for those keys.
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
            return "central.vipmember.getvipmembercardtypes";
        }
    }
}
