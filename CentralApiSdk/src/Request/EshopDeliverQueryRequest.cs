/*
 * Sends a JSON-encoded EshopDeliverQueryParam plus PageNo and PageSize to
 * central.eshop.eshopdeliverquery, typed to EshopDeliverQueryResponse. The filters live inside the
 * param object, while the paging values sit beside it as separate keys.
 */
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using CentralApiSdk.Util;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    public class EshopDeliverQueryRequest : BaseWelreraRequest<EshopDeliverQueryResponse>
    {

        public EshopDeliverQueryParam QueryParam { get; set; }

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {

        }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();
            // The query filters are serialized into one string, but pageno and pagesize stay
            // top-level keys, so paging can change without touching the JSON.
            textParams.Add("queryparam", QueryParam.ToJson<EshopDeliverQueryParam>());
            textParams.Add("pageno", this.PageNo);
            textParams.Add("pagesize", this.PageSize);
            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.eshop.eshopdeliverquery";
        }
    }
}
