/*
 * Queries central.erpcentral.getstorestocklist with a searchName and a storeId, both of them
 * strings.
 */
using CentralApiSdk.Response;

namespace CentralApiSdk.Request
{
    public class StoreStockListRequest : BaseWelreraRequest<StoreStockListResponse>
    {
        public string searchName { get; set; }

        public string storeId { get; set; }

        public override void Validate()
        {

        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();
            textParams.Add("searchname", this.searchName);
            // storeId is a string here, while GetOrdersRequest holds StoreId as a ulong, so
            // whatever text the caller sets is passed to Add as it is.
            textParams.Add("storeid", this.storeId);
            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.erpcentral.getstorestocklist";
        }
    }
}
