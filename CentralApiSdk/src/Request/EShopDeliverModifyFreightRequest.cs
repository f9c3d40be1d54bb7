/*
 * Collects Vchcode, TradeId, FreightId, FreightBillNo and EtypeName for
 * central.eshop.eshopdelivermodifyfreight. GetParameters copies each property under a lowercase
 * key and then merges any extra parameters from the base class.
 */
using CentralApiSdk.Response;

namespace CentralApiSdk.Request
{
    public class EShopDeliverModifyFreightRequest : BaseWelreraRequest<EShopDeliverModifyFreightResponse>
    {
        public ulong Vchcode { get; set; }

        public string TradeId { get; set; }

        public ulong FreightId { get; set; }

        public string FreightBillNo { get; set; }

        public string EtypeName { get; set; }

        public override void Validate()
        {

        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();
            textParams.Add("vchcode", this.Vchcode);
            textParams.Add("tradeid", this.TradeId);
            textParams.Add("freightid", this.FreightId);
            // String properties left null are still passed to Add; whether such a key is kept or
            // dropped is up to WelreraDictionary.
            textParams.Add("freightbillno", this.FreightBillNo);
            textParams.Add("etypename", this.EtypeName);


            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.eshop.eshopdelivermodifyfreight";
        }
    }
}
