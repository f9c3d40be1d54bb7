/*
 * Wraps one EshopDeliverSendParam object for central.eshop.eshopdeliversend; the whole object is
 * added as a JSON string under the sendparam key.
 */
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using CentralApiSdk.Util;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    public class EShopDeliverSendRequest : BaseWelreraRequest<EShopDeliverSendResponse>
    {
        public EshopDeliverSendParam SendParam { get; set; }

        public override void Validate()
        {

        }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();
            // Changes to EshopDeliverSendParam show up only inside this JSON value; the key list
            // built here stays the same.
            textParams.Add("sendparam", SendParam.ToJson<EshopDeliverSendParam>());
            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.eshop.eshopdeliversend";
        }
    }
}
