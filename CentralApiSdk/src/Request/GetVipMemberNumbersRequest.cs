/*
 * Builds the lookup for central.vipcard.getvipmembernumbers from a VipCardId, a Ptypeid, a Skuid
 * and a Unit. It has no paging values.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class GetVipMemberNumbersRequest: BaseWelreraRequest<CentralApiSdk.Response.GetVipMemberNumbersResponse>
    {
        public ulong VipCardId { get; set; }

        public ulong Ptypeid { get; set; }

        public ulong Skuid { get; set; }

        public int Unit { get; set; }

        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary dictionary = new WelreraDictionary();
            // The three ids are ulongs and default to 0. Unit is an int, so a negative value is
            // possible and passes through unchecked.
            dictionary.Add("vipcardid", this.VipCardId);
            dictionary.Add("ptypeid", this.Ptypeid);
            dictionary.Add("skuid", this.Skuid);
            dictionary.Add("unit", this.Unit);
            if (this.otherParams != null)
            {
                dictionary.AddAll(this.otherParams);
            }
            return dictionary;
        }

        public override string GetApiName()
        {
            return "central.vipcard.getvipmembernumbers";
        }
    }
}
