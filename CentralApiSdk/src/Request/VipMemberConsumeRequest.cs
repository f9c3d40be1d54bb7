/*
 * Sends a list of VipMemberConsumeRequestEntity items to central.vipmember.vipmemberconsume as one
 * JSON "body" parameter.
 */
namespace CentralApiSdk.Request
{
    using CentralApiSdk.Domain;
    using CentralApiSdk.Util;
    using System.Collections.Generic;

    public class VipMemberConsumeRequest : BaseWelreraRequest<CentralApiSdk.Response.VipMemberConsumeResponse>
    {
        public IList<VipMemberConsumeRequestEntity> Body { get; set; }

        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary dictionary = new WelreraDictionary();
            // ToJson is typed with IList<VipMemberConsumeRequestEntity>, matching the declared
            // property type. Body is serialized on every call, with no null or empty check here.
            dictionary.Add("body", this.Body.ToJson<IList<VipMemberConsumeRequestEntity>>());
            if (this.otherParams != null)
            {
                dictionary.AddAll(this.otherParams);
            }
            return dictionary;
        }

        public override string GetApiName()
        {
            return "central.vipmember.vipmemberconsume";
        }
    }
}
