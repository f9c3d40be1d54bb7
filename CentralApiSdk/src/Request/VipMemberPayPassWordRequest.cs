/*
 * Sends a PayPassWord string and a VipCardID to central.vipmember.getvipmemberpaypassword.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class VipMemberPayPassWordRequest: BaseWelreraRequest<CentralApiSdk.Response.VipMemberPayPassWordResponse>
    {
        public string PayPassWord { get; set; }

        public ulong VipCardID { get; set; }

        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary dictionary = new WelreraDictionary();
            // PayPassWord is added exactly as set, with no change in this class. VipCardID is a
            // ulong, so an unset value is added as 0.
            dictionary.Add("paypassword", this.PayPassWord);
            dictionary.Add("vipcardid", this.VipCardID);
            if (this.otherParams != null)
            {
                dictionary.AddAll(this.otherParams);
            }
            return dictionary;
        }

        public override string GetApiName()
        {
            return "central.vipmember.getvipmemberpaypassword";
        }
    }
}
