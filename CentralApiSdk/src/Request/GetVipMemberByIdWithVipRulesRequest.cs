/*
 * Sends a VipMemberId and a UserCardId, both strings, to
 * central.vipmember.getvipmemberbyidwithviprules. This request has no paging fields.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class GetVipMemberByIdWithVipRulesRequest: BaseWelreraRequest<CentralApiSdk.Response.GetVipMemberByIdWithVipRulesResponse>
    {
        public string VipMemberId { get; set; }

        public string UserCardId { get; set; }

        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary dictionary = new WelreraDictionary();
            // Both ids are added even when null or empty, because no condition guards either Add
            // call. WelreraDictionary decides what happens to a null value.
            dictionary.Add("vipmemberid", this.VipMemberId);
            dictionary.Add("usercardid", this.UserCardId);
            if (this.otherParams != null)
            {
                dictionary.AddAll(this.otherParams);
            }
            return dictionary;
        }

        public override string GetApiName()
        {
            return "central.vipmember.getvipmemberbyidwithviprules";
        }
    }
}
