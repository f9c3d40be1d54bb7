/*
 * Asks central.erpcentral.rebuildsystem to act on a CentralProfileId, with IsRebuildPtype as a
 * flag; both are added under lowercase keys.
 */
using CentralApiSdk.Response;

namespace CentralApiSdk.Request
{
    public class RebuildSystemRequest : BaseWelreraRequest<RebuildSystemResponse>
    {
        public bool IsRebuildPtype { get; set; }

        public ulong CentralProfileId { get; set; }

        public override void Validate()
        {

        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();

            // A bool defaults to false, so leaving IsRebuildPtype unset passes false to Add; its
            // text form is chosen by WelreraDictionary.
            textParams.Add("isrebuildptype", this.IsRebuildPtype);
            textParams.Add("centralprofileid", this.CentralProfileId);

            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.erpcentral.rebuildsystem";
        }
    }
}
