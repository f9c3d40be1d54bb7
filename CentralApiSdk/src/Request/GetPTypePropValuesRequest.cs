/*
 * Packs a last sync time and a page position into the parameter map for
 * central.ptype.getptypepropvalues. Extra caller entries from otherParams follow the three fixed
 * keys.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class GetPTypePropValuesRequest: BaseWelreraRequest<CentralApiSdk.Response.GetPTypePropValuesResponse>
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
            // LastSyncTime is a long sent without conversion, so a value of 0 is passed on as 0
            // rather than treated as missing.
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
            return "central.ptype.getptypepropvalues";
        }
    }
}
