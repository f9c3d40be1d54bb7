/*
 * Sends ProductId, adminPassword and CentralProfileId to central.erpcentral.modifyadminpass.
 * GetParameters places each under a lowercase key and then adds any extra parameters from the base
 * class.
 */
using CentralApiSdk.Response;

namespace CentralApiSdk.Request
{
    public class ModifyAdminPassRequest : BaseWelreraRequest<ModifyAdminPassResponse>
    {
        public ulong ProductId { get; set; }

        public string adminPassword { get; set; }

        public ulong CentralProfileId { get; set; }

        public override void Validate()
        {

        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();

            textParams.Add("productid", this.ProductId);
            // The password string is passed to Add as given, with no hashing or encoding in this
            // class.
            textParams.Add("adminpassword", this.adminPassword);
            textParams.Add("centralprofileid", this.CentralProfileId);

            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.erpcentral.modifyadminpass";
        }
    }
}
