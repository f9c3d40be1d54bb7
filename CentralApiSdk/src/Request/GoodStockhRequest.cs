/*
 * Builds the stock query for central.ptype.getgoodstock from a StoreId, a PtypeId and a Skuid,
 * with paging values. The class is named GoodStockhRequest, while its response type is
 * GoodStockResponse.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class GoodStockhRequest: BaseWelreraRequest<CentralApiSdk.Response.GoodStockResponse>
    {
        public ulong StoreId { get; set; }

        public ulong PtypeId { get; set; }

        public ulong Skuid { get; set; }

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary dictionary = new WelreraDictionary();
            // All three ids are ulongs that default to 0 when unset. Nothing here skips a zero id,
            // so each one still appears in the map.
            dictionary.Add("storeid", this.StoreId);
            dictionary.Add("ptypeid", this.PtypeId);
            dictionary.Add("skuid", this.Skuid);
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
            return "central.ptype.getgoodstock";
        }
    }
}
