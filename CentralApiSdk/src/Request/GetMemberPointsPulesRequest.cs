/*
 * Calls central.vipmember.getmemberpointspules with no fixed parameters of its own.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class GetMemberPointsPulesRequest : BaseWelreraRequest<CentralApiSdk.Response.GetMemberPointsPulesResponse>
    {
        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary dictionary = new WelreraDictionary();
            // The map stays empty unless otherParams is set. When it is set, its entries make up
            // the entire returned parameter set.
            if (this.otherParams != null)
            {
                dictionary.AddAll(this.otherParams);
            }
            return dictionary;
        }

        public override string GetApiName()
        {
            return "central.vipmember.getmemberpointspules";
        }
    }
}
