/*
 * Gathers a login user id, the ptypeStr and propStr filter strings, a store id and paging values
 * for central.storegoodsstockfromdms.getgoodsstock. Unlike several sibling requests, storeId here
 * is a string, not a ulong.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class GetGoodsStockRequest: BaseWelreraRequest<CentralApiSdk.Response.GetGoodsStockResponse>
    {
        public ulong loginUserId { get; set; }

        public string ptypeStr { get; set; }

        public string propStr { get; set; }

        public string storeId { get; set; }

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary dictionary = new WelreraDictionary();
            dictionary.Add("loginuserid", this.loginUserId);
            // ptypeStr and propStr are passed through as given. This class does not split, join or
            // check their contents, so any format inside them is up to the caller.
            dictionary.Add("ptypestr", this.ptypeStr);
            dictionary.Add("propstr", this.propStr);
            dictionary.Add("storeid", this.storeId);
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
            return "central.storegoodsstockfromdms.getgoodsstock";
        }
    }
}
