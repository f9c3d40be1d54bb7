/*
 * Sends a list of VipMemberRechargeRequestEntity items to central.vipmember.vipmemberrecharge,
 * packed into one JSON "body" parameter.
 */
namespace CentralApiSdk.Request
{
    using CentralApiSdk.Domain;
    using CentralApiSdk.Util;
    using System.Collections.Generic;

    public class VipMemberRechargeRequest : BaseWelreraRequest<CentralApiSdk.Response.VipMemberRechargeResponse>
    {
        public IList<VipMemberRechargeRequestEntity> Body { get; set; }

        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary dictionary = new WelreraDictionary();
            // Unlike VipMemberRechargeNumberRequest, all recharge details travel inside the
            // serialized entities rather than as separate keys.
            dictionary.Add("body", this.Body.ToJson<IList<VipMemberRechargeRequestEntity>>());
            if (this.otherParams != null)
            {
                dictionary.AddAll(this.otherParams);
            }
            return dictionary;
        }

        public override string GetApiName()
        {
            return "central.vipmember.vipmemberrecharge";
        }
    }
}
