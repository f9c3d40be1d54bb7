/*
 * Gathers the fields for central.erpcentral.register: accessKey, ProductId, name, code, adminName,
 * adminCode, adminPassword and CentralProfileId. GetParameters copies all eight into a
 * WelreraDictionary under lowercase keys and then merges otherParams.
 */
using CentralApiSdk.Response;

namespace CentralApiSdk.Request
{
    public class RegisterRequest : BaseWelreraRequest<RegisterResponse>
    {
        public string accessKey { get; set; }

        public ulong ProductId { get; set; }

        public string name { get; set; }

        public string code { get; set; }

        public string adminName { get; set; }

        public string adminCode { get; set; }

        public string adminPassword { get; set; }

        public ulong CentralProfileId { get; set; }

        public override void Validate()
        {

        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();

            // The property names mix their casing (accessKey, ProductId, adminName), but each key
            // is an all-lowercase literal, so a property's casing has no effect on its key.
            textParams.Add("accesskey", this.accessKey);
            textParams.Add("productid", this.ProductId);
            textParams.Add("name", this.name);
            textParams.Add("code", this.code);
            textParams.Add("adminname", this.adminName);
            textParams.Add("admincode", this.adminCode);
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
            return "central.erpcentral.register";
        }
    }
}
