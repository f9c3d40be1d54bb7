/*
 * Requests VIP cards through central.vipmember.getvipcards with the same three keys as
 * GetVipCardTypesRequest: lastsynctime, pageno and pagesize.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class GetVipCardsRequest : BaseWelreraRequest<CentralApiSdk.Response.GetVipCardsResponse>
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
            // None of the three values is checked. LastSyncTime, PageNo and PageSize are passed
            // through exactly as set, including zero or negative values.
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
            return "central.vipmember.getvipcards";
        }
    }
}
