/*
 * Calls central.triggereshop.triggereshoptodms with no fixed parameters. The returned map holds
 * only otherParams entries.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class TriggerEShopToDmsRequest : BaseWelreraRequest<CentralApiSdk.Response.TriggerEShopToDmsResponse>
    {
        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary dictionary = new WelreraDictionary();
            // When otherParams is null, the method returns an empty WelreraDictionary rather than
            // null.
            if (this.otherParams != null)
            {
                dictionary.AddAll(this.otherParams);
            }
            return dictionary;
        }

        public override string GetApiName()
        {
            return "central.triggereshop.triggereshoptodms";
        }
    }
}
