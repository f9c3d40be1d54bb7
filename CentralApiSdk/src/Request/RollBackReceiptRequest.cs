/*
 * Sends a single vchcode to central.vipmember.rollbackreceipt, plus any otherParams entries.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class RollBackReceiptRequest : BaseWelreraRequest<CentralApiSdk.Response.RollBackReceiptResponse>
    {
        public ulong VchCode { get; set; }

        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary dictionary = new WelreraDictionary();
            // VchCode is a ulong that defaults to 0. Validate is empty, so an unset code is still
            // added as vchcode 0.
            dictionary.Add("vchcode", this.VchCode);
            if (this.otherParams != null)
            {
                dictionary.AddAll(this.otherParams);
            }
            return dictionary;
        }

        public override string GetApiName()
        {
            return "central.vipmember.rollbackreceipt";
        }
    }
}
