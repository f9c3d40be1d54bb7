/*
 * Builds the product list query for central.ptype.getptypes from a last sync time, a store id and
 * a page position, followed by any extra entries from otherParams.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class GetPTypesRequest: BaseWelreraRequest<CentralApiSdk.Response.GetPTypesResponse>
    {
        public long LastSyncTime { get; set; }

        public ulong StoreId { get; set; }

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {   
            WelreraDictionary dictionary = new WelreraDictionary();
            // Each fixed key is the lowercase form of its property name. If a caller adds the same
            // key through otherParams, how WelreraDictionary.AddAll handles the repeated key
            // decides the result.
            dictionary.Add("lastsynctime", this.LastSyncTime);
            // The store id is sent as a number converted by WelreraDictionary.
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
            return "central.ptype.getptypes";
        }
    }
}
