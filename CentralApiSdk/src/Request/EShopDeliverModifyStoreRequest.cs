/*
 * Pairs a Vchcode with a StoreCode string for central.eshop.eshopdelivermodifystore. GetParameters
 * adds the two keys and then any extra parameters from the base class.
 */
using CentralApiSdk.Response;

namespace CentralApiSdk.Request
{
    public class EShopDeliverModifyStoreRequest : BaseWelreraRequest<EShopDeliverModifyStoreResponse>
    {
        public ulong Vchcode { get; set; }

        public string StoreCode { get; set; }

        public override void Validate()
        {

        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();
            // The order of the Add calls sets the order in which keys are inserted, and
            // otherParams always comes last.
            textParams.Add("vchcode", this.Vchcode);
            textParams.Add("storecode", this.StoreCode);
            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.eshop.eshopdelivermodifystore";
        }
    }
}
