/*
 * Builds the recharge rollback parameters for central.vipmember.rollbackrecharge from a ClientId,
 * a ClientOrderCode and a CardExtId.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class RollBackRechargeRequest: BaseWelreraRequest<CentralApiSdk.Response.RollBackRechargeResponse>
    {
        public string ClientId { get; set; }

        public string ClientOrderCode { get; set; }

        public ulong CardExtId { get; set; }

        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary dictionary = new WelreraDictionary();
            // The two string fields are added without null checks. CardExtId is a ulong that
            // defaults to 0, so an unset card id still appears in the map.
            dictionary.Add("clientid", this.ClientId);
            dictionary.Add("clientordercode", this.ClientOrderCode);
            dictionary.Add("cardextid", this.CardExtId);
            if (this.otherParams != null)
            {
                dictionary.AddAll(this.otherParams);
            }
            return dictionary;
        }

        public override string GetApiName()
        {
            return "central.vipmember.rollbackrecharge";
        }
    }
}
