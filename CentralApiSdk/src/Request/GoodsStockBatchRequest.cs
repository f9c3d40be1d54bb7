/*
 * Builds the batch stock request for central.ptype.getgoodsstockbatch from a last sync time and
 * paging values only. Unlike GoodStockhRequest, it has no store or product ids.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class GoodsStockBatchRequest : BaseWelreraRequest<CentralApiSdk.Response.GoodsStockBatchResponse>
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
            // With PageNo 1 and PageSize 200, the result holds lastsynctime, pageno 1 and pagesize
            // 200, plus the otherParams entries when that field is set.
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
            return "central.ptype.getgoodsstockbatch";
        }
    }
}
