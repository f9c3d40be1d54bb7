/*
 * Collects six query values into the parameter map for central.promo.geterppromos: a last sync
 * time, a local number, a store id, a local version and paging values.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class ErpPromosRequest : BaseWelreraRequest<CentralApiSdk.Response.ErpPromosResponse>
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
            // LastSyncTime is a long passed straight through. This class does no date conversion,
            // and an unset value goes out as 0.
            dictionary.Add("lastsynctime", this.LastSyncTime);
            // LocalNumber is the only string field. A null value is handed to
            // WelreraDictionary.Add unchanged, and that class decides how it is stored.
            dictionary.Add("localnumber", this.LocalNumber);
            dictionary.Add("storeid", this.StoreId);
            dictionary.Add("localversion", this.LocalVersion);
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
            return "central.promo.geterppromos";
        }
    }
}
