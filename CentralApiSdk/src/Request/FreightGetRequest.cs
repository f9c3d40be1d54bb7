/*
 * Calls central.eshop.freightget with no fixed parameters of its own; GetParameters returns an
 * empty WelreraDictionary unless otherParams holds entries, which are then copied in.
 */
using CentralApiSdk.Response;

namespace CentralApiSdk.Request
{
    public class FreightGetRequest : BaseWelreraRequest<FreightGetResponse>
    {

        public override void Validate()
        {

        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();
            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.eshop.freightget";
        }
    }
}
