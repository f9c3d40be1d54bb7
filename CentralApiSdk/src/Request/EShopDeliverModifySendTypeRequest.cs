/*
 * Carries a single Vchcode to central.eshop.eshopdelivermodifysendtype, with
 * EShopDeliverModifySendTypetResponse as the result type.
 */
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using CentralApiSdk.Util;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    public class EShopDeliverModifySendTypeRequest : BaseWelreraRequest<EShopDeliverModifySendTypetResponse>
    {

        public ulong Vchcode { get; set; }


        public override void Validate()
        {

        }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();
            // A ulong cannot be null, so a Vchcode that was never set is passed to Add as 0.
            textParams.Add("vchcode", this.Vchcode);
            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.eshop.eshopdelivermodifysendtype";
        }
    }
}
