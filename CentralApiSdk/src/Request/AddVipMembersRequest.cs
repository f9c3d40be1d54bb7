/*
 * Sends a list of Customer records to central.vipmember.addvipmembers. The whole list is packed
 * into one JSON "body" parameter, and any extra caller parameters are merged after it.
 */
namespace CentralApiSdk.Request
{
    using CentralApiSdk.Domain;
    using CentralApiSdk.Util;
    using System.Collections.Generic;

    public class AddVipMembersRequest: BaseWelreraRequest<CentralApiSdk.Response.AddVipMembersResponse>
    {
        public List<Customer> Body { get; set; }

        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary dictionary = new WelreraDictionary();
            // ToJson serializes Body as a JSON array. The request has no other fixed keys.
            dictionary.Add("body", this.Body.ToJson<List<Customer>>());
            if (this.otherParams != null)
            {
                dictionary.AddAll(this.otherParams);
            }
            return dictionary;
        }

        public override string GetApiName()
        {
            return "central.vipmember.addvipmembers";
        }
    }
}
