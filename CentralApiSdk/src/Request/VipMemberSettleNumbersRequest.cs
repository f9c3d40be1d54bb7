/*
 * Builds the settlement call for central.vipcard.vipmembersettlenumbers by mixing flat keys with
 * one JSON field. The card, bill, AType, store, operator, member and client values are added one
 * by one, and the SettlePtypeInfo list is serialized into "body".
 */
namespace CentralApiSdk.Request
{
    using CentralApiSdk.Domain;
    using CentralApiSdk.Util;
    using System.Collections.Generic;

    public class VipMemberSettleNumbersRequest: BaseWelreraRequest<CentralApiSdk.Response.VipMemberSettleNumbersResponse>
    {
        public ulong VipCardId { get; set; }

        public string BillNumber { get; set; }

        public ulong ATypeId { get; set; }

        public ulong StoreId { get; set; }

        public string OpName { get; set; }

        public List<SettlePtypeInfo> Body { get; set; }

        public ulong VipMemberId { get; set; }

        public string ClientId { get; set; }

        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary dictionary = new WelreraDictionary();
            dictionary.Add("vipcardid", this.VipCardId);
            dictionary.Add("billnumber", this.BillNumber);
            dictionary.Add("atypeid", this.ATypeId);
            dictionary.Add("storeid", this.StoreId);
            dictionary.Add("opname", this.OpName);
            // Body is serialized in the middle of the key sequence, after opname and before
            // vipmemberid. ToJson is called here with no null check.
            dictionary.Add("body", this.Body.ToJson<List<SettlePtypeInfo>>());
            dictionary.Add("vipmemberid", this.VipMemberId);
            // ClientId, BillNumber and OpName are strings and are added without checks. The four
            // id fields are ulongs and appear as 0 when unset.
            dictionary.Add("clientid", this.ClientId);
            if (this.otherParams != null)
            {
                dictionary.AddAll(this.otherParams);
            }
            return dictionary;
        }

        public override string GetApiName()
        {
            return "central.vipcard.vipmembersettlenumbers";
        }
    }
}
